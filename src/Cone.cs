/*
 * Adds one road-cone hit to the saved stats the first time a Car-tagged collider touches it.
 */
using UnityEngine;

public class Cone : MonoBehaviour 
{
	private bool _collided;
	void OnCollisionEnter(Collision collision) 
	{
		if(!_collided)
		{
			if(collision.collider.tag == "Car")
			{
				_collided = true;
				GameStats.Instance._NumberOfRoadCones++;
				GameStats.Instance.Save();
			}
		}
	}
}
