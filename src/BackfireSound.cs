/*
 * Plays bursts of backfire pops. Fire randomly starts a burst that repeats one clip a random
 * number of times at random intervals, also playing a child particle system if one exists. After
 * the burst a cooldown blocks the next one. Start builds one child AudioSource per clip, Update
 * advances the burst and the cooldown, and VolumeEffect gives -antiVolume while a burst plays.
 */
using UnityEngine;

public class BackfireSound : MonoBehaviour
{
	public enum eBackfirePlayState
	{
		PLAYING,
		NOT_PLAYING
	}

	public AudioClip[] backfireSounds;

	private AudioSource[] sounds;

	public float antiVolume;

	public float volume;

	public float periodMax;

	public float periodMin;

	private float period;

	public int maxNum;

	public float chanceToFire;

	public float cooldown;

	private float wait;

	private float age;

	private int chosenSource;

	private int howMany;

	public int soundChoiceOverride = -1;

	public int numPlayOverride = -1;

	private ParticleSystem particles;

	private eBackfirePlayState state = eBackfirePlayState.NOT_PLAYING;

	private void Start()
	{
		// sounds[i] plays backfireSounds[i]; sounds stays null until this runs, and Fire indexes
		// it.
		System.Array.Resize(ref sounds, backfireSounds.Length);
		for (int i = 0; i < backfireSounds.Length; i++)
		{
			CreateSound(backfireSounds[i], out sounds[i]);
		}
		particles = base.gameObject.GetComponentInChildren(typeof(ParticleSystem)) as ParticleSystem;
	}

	private void CreateSound(AudioClip clip, out AudioSource source)
	{
		GameObject soundObject = new GameObject();
		soundObject.transform.parent = base.gameObject.transform;
		soundObject.AddComponent(typeof(AudioSource));
		soundObject.GetComponent<AudioSource>().clip = clip;
		soundObject.GetComponent<AudioSource>().playOnAwake = false;
		soundObject.GetComponent<AudioSource>().minDistance = 70f;
		soundObject.GetComponent<AudioSource>().volume = volume;
		soundObject.GetComponent<AudioSource>().loop = false;
		source = soundObject.GetComponent<AudioSource>();
	}

	public void Fire()
	{
		// Proceeds only when a roll in [0,1] is at most chanceToFire, no burst is playing and the
		// cooldown has run out; e.g. chanceToFire 0.25 lets about a quarter of calls through.
		if (!(Random.value > chanceToFire) && state != eBackfirePlayState.PLAYING && !(wait > 0f))
		{
			if (soundChoiceOverride < 0)
			{
				chosenSource = Random.Range(0, sounds.Length);
			}
			else
			{
				chosenSource = soundChoiceOverride;
			}
			if (numPlayOverride < 0)
			{
				// Integer Random.Range excludes maxNum, so howMany is 0 to maxNum-1 before the
				// first pop is counted.
				howMany = Random.Range(0, maxNum);
			}
			else
			{
				howMany = numPlayOverride;
			}
			state = eBackfirePlayState.PLAYING;
			MakeSound();
			howMany--;
			// age restarts the interval timer, but period is not reset, so the first repeat uses
			// whatever period was last drawn.
			age = 0f;
			wait = 0f;
		}
	}

	private void Update()
	{
		switch (state)
		{
		case eBackfirePlayState.PLAYING:
			age += Time.deltaTime;
			if (age > period)
			{
				MakeSound();
				howMany--;
				// Subtracting period rather than zeroing keeps the leftover time, so a long frame
				// does not delay the following pop.
				age -= period;
				period = RandomPeriod();
			}
			if (howMany <= 0)
			{
				state = eBackfirePlayState.NOT_PLAYING;
				// Ending a burst starts the cooldown that Fire checks; while idle, wait keeps
				// counting down past zero.
				wait = cooldown;
			}
			break;
		case eBackfirePlayState.NOT_PLAYING:
			wait -= Time.deltaTime;
			break;
		}
	}

	public float VolumeEffect()
	{
		switch (state)
		{
		case eBackfirePlayState.PLAYING:
			return -antiVolume;
		case eBackfirePlayState.NOT_PLAYING:
			return 0f;
		default:
			return 0f;
		}
	}

	private void MakeSound()
	{
		// Volume is reapplied on every pop, so changes made after Start still take effect.
		sounds[chosenSource].volume = volume;
		sounds[chosenSource].Play();
		if (particles)
		{
			particles.Play();
		}
	}

	private float RandomPeriod()
	{
		// Uniform value between periodMin and periodMax; e.g. 0.1 and 0.3 with Random.value 0.5
		// gives 0.2.
		float offset = periodMax - periodMin;
		offset *= Random.value;
		return periodMin + offset;
	}
}
