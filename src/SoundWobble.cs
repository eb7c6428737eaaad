/*
 * A short, fading pitch and volume offset that SoundController2D fires on gear changes and drifts,
 * and reads through Size and Volume. Fire resets the duration, magnitude, age and volume dip.
 * Update then shapes the wobble each frame until the duration runs out, and reports back once,
 * through WobbleFinished for gear types or DriftWobbleFinished for the others. Init must supply
 * the controller before a fired wobble finishes.
 */
using UnityEngine;

public class SoundWobble : MonoBehaviour {
	
	public float wobbleSize = 1f;
	
	public float wobbleDuration = 0.5f;
	
	public enum eWobbleStyle
	{
		SIN, COS
	}
	
	public float wobbleK = 2f;
	
	public float wobbleDamp = 0.95f;
	
	public enum eWobbleType
	{
		NONE, GEAR_UP, GEAR_DOWN, DRIFT
	}
	
	public eWobbleType type;
	
	private float wobblelength;
	private float age;
	private float wobble;
	private float wobbleMag;
	
	public float volumeDip;
	public float volumeRecovery;
	private float volume;
	
	public bool output;
	
	private SoundController2D controller;
	
	public void Init(SoundController2D zController)
	{
		controller = zController;
	}
	
	public void Fire()
	{
		wobble = 0f;
		wobblelength = wobbleDuration;
		wobbleMag = wobbleSize;
		age = 0f;
		// Volume starts at volumeDip and steps by volumeRecovery each 60th of a second toward zero,
		// stopping there.
		volume = volumeDip;
	}
	
	private void Stop()
	{
		wobble = 0f;
		wobblelength = 0f;
		wobbleMag = 0f;
		age = 0f;
	}
	
	public float Size()
	{
		return wobble;
	}
	
	public float Volume()
	{
		return volume;
	}
	
	private void Update()
	{
		if ( wobblelength > 0f )
		{
			wobblelength -= Time.deltaTime;
			age += Time.deltaTime;
			// Magnitude decays by wobbleDamp each 60th of a second, whatever the frame rate.
			wobbleMag = wobbleMag * Mathf.Pow(wobbleDamp, Time.deltaTime * 60f);
			// The shape is a raised cosine that starts at wobbleMag and reaches 0 at age π /
			// wobbleK. With wobbleK 2 that happens at about 1.57 s, later than the default 0.5 s
			// duration.
			wobble = wobbleMag * 0.5f * ( 1f + Mathf.Cos(age * wobbleK));
			
			// Finished runs only once, because the whole branch is skipped after wobblelength
			// drops below 0. The volume is no longer eased after that and keeps its last value
			// until the next Fire.
			if ( wobblelength < 0f )
				Finished();
				
			if ( volume < 0f )
			{
				volume = Mathf.Min(volume + volumeRecovery * Time.deltaTime * 60f, 0f);
			}
			else if ( volume > 0f )
			{
				volume = Mathf.Max(volume - volumeRecovery * Time.deltaTime * 60f, 0f);
			}
		}
		else
		{
			wobble = 0f;
		}
	}
	
	private void Finished()
	{
		if ( type == eWobbleType.GEAR_DOWN || type == eWobbleType.GEAR_UP )
			controller.WobbleFinished(this);
		else
			controller.DriftWobbleFinished(this);
	}
	
	
	
}
