/*
 * Scene singleton that collects materials in a set and destroys every collected material when it
 * is destroyed, in play mode or in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class TimelineMaterialManager : LazilyCreatedSceneSingleton<TimelineMaterialManager>
{
	void Awake()
	{
		gameObject.hideFlags = HideFlags.NotEditable;
		
		_materials = new HashSet<Material>();
	}
	
	public void AddMaterial(Material zMat)
	{
		// The set is null before Awake and after OnDestroy, so it is created here when missing.
		if(_materials == null)
		{
			_materials = new HashSet<Material>();
		}
		_materials.Add(zMat);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
				
		if(_materials == null)
		{
			return;
		}
		
		// Edit mode allows only DestroyImmediate.
		foreach(Material mat in _materials)
		{
			if (Application.isPlaying)
			{
				Destroy(mat);
			}
			else
			{
				DestroyImmediate(mat);
			}
		}
		
		// Dropping the set keeps a later AddMaterial from holding destroyed materials.
		_materials = null;
	}
	
	private HashSet<Material> _materials;
}
