/*
 * Holds the object at its Awake world rotation, reapplying it each LateUpdate whatever its parent
 * does.
 */
using UnityEngine;

public class maintainLocalRotation : MonoBehaviour
{
	private Vector3 currentLocalRotation;

	private void Awake()
	{
		this.currentLocalRotation = base.transform.eulerAngles;
		this.DoIt();
	}

	private void DoIt()
	{
		base.transform.eulerAngles = this.currentLocalRotation;
	}

	private void LateUpdate()
	{
		this.DoIt();
	}
}
