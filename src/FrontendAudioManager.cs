/*
 * Static access point for front-end and race-start sounds. The last instance to run Awake becomes
 * the target of TriggerSoundEvent, which maps each FrontendSoundType to a Play call or a
 * volume-fade coroutine. Awake records the music and cheer volumes as the full level for each
 * fade, and the fades lerp between zero and those levels over their configured times, stepped by
 * Time.deltaTime each frame.
 */
using UnityEngine;
using System.Collections;

public class FrontendAudioManager : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; TriggerSoundEvent dereferences it directly, so an instance must have awoken
    /// before any event is sent.
    /// </summary>
    private static FrontendAudioManager instance = null;

	public AudioSource music;

	public AudioSource confirm;
	public AudioSource finalConfirm;
	public AudioSource back;
	public AudioSource changeValueUp;
	public AudioSource changeValueDown;

	public AudioSource countdown321;
	public AudioSource countdownGo;

	public AudioSource cheer;

	public float musicFadeTime = 1;
	private bool fadingMusicDown = false;
	/// <summary>
	/// Captured in Awake; the fade-down always starts from this level, not from the current volume.
	/// </summary>
	private float startVolume;

	public float cheerFadeInTime = 0.25f;
	public float cheerHoldTime = 1;
	public float cheerFadeOutTime = 1;
	private float cheerStartVolume;

	void Awake()
	{
        fadingMusicDown = false;
		instance = this;
		if (music != null)
		{
			startVolume = music.volume;
		}

		if (cheer != null)
		{
			cheerStartVolume = cheer.volume;
		}
	}

    public static void TriggerSoundEvent(FrontendSoundType eventType)
    {
        switch(eventType)
        {
			case FrontendSoundType.Back:
				instance.back.Play();
				break;

			case FrontendSoundType.Confirm:
				instance.confirm.Play();
				break;

			case FrontendSoundType.ChangeValueUp:
				instance.changeValueUp.Play();
				break;

			case FrontendSoundType.ChangeValueDown:
				instance.changeValueDown.Play();
				break;

			case FrontendSoundType.Countdown321:
				instance.countdown321.Play();
				break;

			case FrontendSoundType.CountdownGo:
				instance.countdownGo.Play();
				break;

			case FrontendSoundType.FadeMusicDown:
				// The coroutines run on the instance, so its GameObject must be active when the
				// event fires.
				instance.StartCoroutine(instance.FadeDownMusic());
				break;

			case FrontendSoundType.CheerFadeIn:
				instance.StartCoroutine(instance.CheerFadeIn());
				break;

			case FrontendSoundType.CheerFadeOut:
				instance.StartCoroutine(instance.CheerFadeOut());
				break;

			case FrontendSoundType.CheerOneShot:
				instance.StartCoroutine(instance.CheerOneShot());
				break;

			case FrontendSoundType.ConfirmFinal:
				instance.finalConfirm.Play();
				break;
        }
    }

	IEnumerator FadeDownMusic()
	{
		// Each fade coroutine keeps its own timer, so fades running at once don't cut each other short.
		float fadeTimer = musicFadeTime;

		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;

			// E.g. musicFadeTime 1 and 0.25 s elapsed gives fadeTimer 0.75 and volume 0.75 ×
			// startVolume; on the last frame fadeTimer goes negative and Lerp clamps t, so the
			// volume lands at 0.
			music.volume = Mathf.Max(0, Mathf.Lerp(0, startVolume, fadeTimer / musicFadeTime));

			yield return null;
		}
	}

	IEnumerator CheerFadeOut()
	{
		float fadeTimer = cheerFadeOutTime;

		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;

			cheer.volume = Mathf.Max(0, Mathf.Lerp(0, cheerStartVolume, fadeTimer / cheerFadeOutTime));

			yield return null;
		}

		// Stops only once the volume reaches zero, so the next fade-in raises it again from zero.
		cheer.Stop();
	}

	IEnumerator CheerFadeIn()
	{
		cheer.Play();

		float fadeTimer = cheerFadeInTime;

		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;

			// One minus the ratio turns the countdown into a rise; e.g. cheerFadeInTime 0.25 and
			// 0.1 s elapsed gives t 0.4, volume 0.4 × cheerStartVolume.
			cheer.volume = Mathf.Max(0, Mathf.Lerp(0, cheerStartVolume, 1 - (fadeTimer / cheerFadeInTime)));

			yield return null;
		}
	}

	/// <summary>
	/// Runs fade-in, hold and fade-out of the cheer in one coroutine, then stops it.
	/// </summary>
	IEnumerator CheerOneShot()
	{
		cheer.Play();

		float fadeTimer = cheerFadeInTime;

		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;

			cheer.volume = Mathf.Max(0, Mathf.Lerp(0, cheerStartVolume, 1 - (fadeTimer / cheerFadeInTime)));

			yield return null;
		}

		fadeTimer = cheerHoldTime;

		// The hold phase only waits and leaves the volume at its fade-in level.
		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;
			yield return null;
		}

		fadeTimer = cheerFadeOutTime;

		while (fadeTimer > 0)
		{
			fadeTimer -= Time.deltaTime;

			cheer.volume = Mathf.Max(0, Mathf.Lerp(0, cheerStartVolume, fadeTimer / cheerFadeOutTime));

			yield return null;
		}

		cheer.Stop();
	}
}
