/*
 * Unity component whose Start and Update do nothing, with no state of its own.
 */
using UnityEngine;

public class ImportantPrefab : MonoBehaviour
{
	void Start()
	{		
		
	}
	
	void Update()
	{			
		
	}
}
