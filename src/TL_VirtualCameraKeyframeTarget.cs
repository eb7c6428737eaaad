/*
 * Camera keyframe target that stores its object as a key in the scene's TL_VirtualTargetList
 * instead of a direct reference, and looks the object up only when Target is read.
 */
using System;
using UnityEngine;


[System.Serializable]
public class TL_VirtualCameraKeyframeTarget : TL_CameraKeyframeTarget
{
	public TL_VirtualCameraKeyframeTarget(GameObject obj) : base(null)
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
			// A null value is ignored, so the previous key stays; a new key clears the cached
			// object so the next read resolves it again.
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
			// The camera is refreshed from each newly resolved object.
			_Camera = _resolvedTarget.GetComponent<Camera>();
		}
	}
	
	[SerializeField] public string _targetObjectKey = "Warrior";
	private GameObject _resolvedTarget;
}
