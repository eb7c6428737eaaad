/*
 * Material keyframe target that saves its object as a TL_VirtualTargetList key and resolves it on
 * first read of Target, then fetches its renderer.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TL_VirtualMaterialKeyframeTarget : TL_MaterialKeyframeTarget
{
	public TL_VirtualMaterialKeyframeTarget(GameObject obj) : base(null)
	{
		_targetObjectKey = SceneSingleton<TL_VirtualTargetList>.Instance.GetKey(obj);
	}
	
	public override GameObject Target
	{
		get
		{
			if(!_resolvedTarget)
				ResolveTarget();
			
			return _resolvedTarget;
		}
		set
		{
			// Null is ignored; a new key drops the cached object so the next read resolves and
			// fetches the renderer again.
			if(value != null)
			{
				_targetObjectKey = SceneSingleton<TL_VirtualTargetList>.Instance.GetKey(value);
				_resolvedTarget = null;
			}
		}
	}
	
	private void ResolveTarget()
	{
		_resolvedTarget = SceneSingleton<TL_VirtualTargetList>.Instance.GetObject(_targetObjectKey);
		
		if(_resolvedTarget)
		{
			// The renderer is fetched only once an object was found for the key.
			GetRenderer();
		}
	}
	
	[SerializeField] public string _targetObjectKey = "Warrior";
	private GameObject _resolvedTarget;
}
