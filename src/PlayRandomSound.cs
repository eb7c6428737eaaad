/*
 * Plays the given sources one after another in order, wrapping around, waiting a random time
 * between minTimeBetweenPlays and maxTimeBetweenPlays seconds before each play.
 */
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
	public AudioSource[] sources;
	public float minTimeBetweenPlays = 2;
	public float maxTimeBetweenPlays = 5;

	private float timeUntilNextPlay;
	private int sourceIndex;

	// Use this for initialization
	void Start ()
	{
		// The first play also waits a random interval instead of firing at once.
		timeUntilNextPlay = Random.Range(minTimeBetweenPlays, maxTimeBetweenPlays);
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeUntilNextPlay -= Time.deltaTime;

		if (timeUntilNextPlay < 0 )
		{
			sources[sourceIndex].Play();
			sourceIndex++;

			if (sourceIndex >= sources.Length)
			{
				sourceIndex = 0;
			}
			
			timeUntilNextPlay = Random.Range(minTimeBetweenPlays, maxTimeBetweenPlays);
		}
	}
}
