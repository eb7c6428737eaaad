/*
 * Drives a car's engine, skid and collision sounds from CarController2D every frame. Init runs
 * once, from Start or from an earlier external call. It builds a layer-to-event lookup, creates
 * three looping child AudioSources and sorts child SoundWobble components by type. Each Update
 * smooths the car's rev proportion, and the gear model turns it into `proportion`. Pitch and
 * volume are eased toward that value according to throttle and air time. Engine volume is then
 * split between a plain clip and a load clip by a factor built from loadMixValue. Gear changes and
 * drifts fire wobbles that add pitch and volume offsets, and each wobble reports back when it
 * finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundController2D : MonoBehaviour {
	
	public AudioClip engineThrottle;
	public float _EngineVolumeMultiplier = 1f;
	public AudioClip engineThrottleLoad;
	public float maxPitch = 2f;
	public int highMix = 10;
	public float MixTweak;
	/// <summary>
	/// loadMixValue is rebuilt each frame from throttle magnitude, +1 while skidding, +2 or +1 at
	/// low proportion, and -1 in the air. CalcLoadMix turns it into loadMixFactor.
	/// </summary>
	private float loadMixFactor;
	private float loadMixValue;
	
	public AudioClip skid;
	
	private AudioSource engineThrottleSource;
	
	private AudioSource engineThrottleLoadSource;
	
	private AudioSource skidSource;
	
	private CarController2D carcontroller;
	
	public AudioClip crashHiSpeed;
	public AudioClip crashLowSpeed;
	private float volumeFactor;
	
	public float engineThrottlePitchFactor = 1f;
	public float engineMinPitchFactor = 0.8f;
	public float engineVolumeOverride = 1f;
	
	public float revRampUp;
	public float revVolumeRampUp;
	public float dropVolume;
	public float revFallOff;
	public float noThrottleFalloff;
	/// <summary>
	/// Gear i covers revs from gearCurve[i] to gearCurve[i + 1]; gearBottoms adds a per-gear base
	/// to proportion.
	/// </summary>
	public float[] gearCurve;
	public float[] gearBottoms;
	
	private float revPitch;
	private float revVolume;
	
	private float revs;
	public float minrevs;
	public float minvolume;
	public float driftIncrement;
	public float revResponsiveness;
	public float changeUpFactor;
	private int gear;
	private float proportion;
	private float skidAmount;
	
	public float randomGearPitchChange;
	private float gearBottom;
	
	public bool skidon = true;
	
	public float skidVolume = 1f;
	public float skidLerp;
	public float skidPitchFactor = 1f;
	
	private bool drift;
	public float dropGearInDriftAt;
	
	private List<SoundWobble> gearUpWobbles;
	
	private List<SoundWobble> gearDownWobbles;
	
	private List<SoundWobble> driftWobbles;
	
	private SoundWobble wobble;
	
	private int wobbleIndex;
	
	private SoundWobble driftwobble;
	
	private int driftwobbleindex;
	
	public float collisionRandom;
	
	public float crashHighVolume = 0.75f;
	public float crashLowVolume = 0.7f;
	
	public float launchTime = 0.5f;
	public float launchRevs = 2.5f;
	public float launchVolume = 1.5f;
	
	
	[System.Serializable]
	public class CollisionType
	{
		public string _Layer;
		[FabricEvent]
		public string _Event;
	}
	
	public CollisionType[] _CollisionsEvents;
	private Dictionary<int, CollisionType> _collectionLookup;
	
	private BackfireSound backfire;
	
	private bool initialized;
	
	public int overridewobble = -1;
	
	private bool lastFramePaused;
	
	/// <summary>
	/// Each source sits on its own child object with minDistance 70. Looping sources are set to
	/// volume 0 so they start silent even when played at once.
	/// </summary>
	private AudioSource CreateAudioSource(AudioClip clip, bool loop, bool playImmediately, Vector3 position)
	{
		GameObject go = new GameObject("audio");
		
		go.transform.parent = transform;

		go.transform.localPosition = position;
		go.transform.localRotation = Quaternion.identity;
		
		go.AddComponent( typeof( AudioSource ) );

		go.GetComponent<AudioSource>().clip = clip;
		
		go.GetComponent<AudioSource>().playOnAwake = false;
		
		go.GetComponent<AudioSource>().minDistance = 70.0f;
		
		if ( loop )
		{
			go.GetComponent<AudioSource>().volume = 0.0f;
			
			go.GetComponent<AudioSource>().loop = true;
		}
		else
			go.GetComponent<AudioSource>().loop = false;
			
		if ( playImmediately )
			go.GetComponent<AudioSource>().Play();
			
		return go.GetComponent<AudioSource>();
		
	}
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	/// <summary>
	/// The guard lets another component call Init before Start without creating duplicate sources.
	/// If two entries name the same layer, the later one replaces the earlier.
	/// </summary>
	public void Init()
	{
		if (initialized) return;
		
		initialized = true;
		
		_collectionLookup = new Dictionary<int, CollisionType>();
		for (int i = 0; i < _CollisionsEvents.Length; ++i)
		{
			_collectionLookup[LayerMask.NameToLayer(_CollisionsEvents[i]._Layer)] = _CollisionsEvents[i];
		}
		
		carcontroller = gameObject.GetComponent<CarController2D>();
		
		engineThrottleSource = CreateAudioSource(engineThrottle, true, true, Vector3.zero);
		
		engineThrottleLoadSource = CreateAudioSource(engineThrottleLoad, true, true, Vector3.zero);
		
		engineThrottleSource.volume = 0.0f;
		engineThrottleLoadSource.volume = 0.0f;
		
		skidSource = CreateAudioSource(skid, true, true, Vector3.zero);
		
		revVolume = 0.1f;
		revPitch = 0.1f;
		revs = 0.1f;
		proportion = 0.1f;
		
		gearUpWobbles = new List<SoundWobble>();
		gearDownWobbles = new List<SoundWobble>();
		driftWobbles = new List<SoundWobble>();
		// Wobbles of type NONE are initialised but are not added to any list, so they are never
		// fired.
		foreach (SoundWobble w in gameObject.GetComponentsInChildren<SoundWobble>() )
		{
			w.Init(this);
			
			if ( w.type == SoundWobble.eWobbleType.GEAR_UP )
			{
				gearUpWobbles.Add(w);
				continue;
			}
			
			if ( w.type == SoundWobble.eWobbleType.GEAR_DOWN )
			{
				gearDownWobbles.Add(w);
				continue;
			}
			
			if ( w.type == SoundWobble.eWobbleType.DRIFT )
			{
				driftWobbles.Add(w);
				continue;
			}
		}
		
		backfire = gameObject.GetComponentInChildren<BackfireSound>();
	}
	
	private bool firstHit = true;
	
	// Update is called once per frame
	void Update () {
		
		// While SFX is muted, none of Update runs, including the pause handling below.
		if ( AudioMuteManager.GetMutedState(AudioMuteManager.MuteType.SFX) )
			return;
		
		if (Time.timeScale == 0)
		{
			engineThrottleSource.Pause();
			engineThrottleLoadSource.Pause();
			skidSource.Pause();
			lastFramePaused = true;
			return;
		}
		
		// The first frame after a pause calls Play once on all three sources and clears the flag.
		if (lastFramePaused)
		{
			engineThrottleSource.Play();
			engineThrottleLoadSource.Play();
			skidSource.Play();
			lastFramePaused = false;
		}
		
		loadMixValue = 0f;
		
		float carrevs = carcontroller.RevProp();
		
		float carthrottle = carcontroller.GetThrottle();
		
		loadMixValue += Mathf.Abs( carthrottle );
			
		bool driftbefore = drift;
		
		drift = carcontroller.drift;
		
		WheelSounds(driftbefore, drift);
		
		carrevs = Mathf.Clamp(carrevs, -1f, 1f);
		
		// revs moves 2.5% of the remaining gap each frame; for example, from 0.1 toward 1 it
		// becomes 0.1225.
		revs = Mathf.Lerp(revs, carrevs, 0.025f);
			
		int gearbefore = gear;
		
		Gear(revs, drift);
		
		int gearafter = gear;
		
		if ( gearbefore < gearafter )
		{
			FireWobble(true);
		}
		else if ( gearbefore > gearafter )
		{
			FireWobble(false);
		}
		
		// Low engine proportion pushes the mix toward the load clip: +2 below 0.3, +1 below 0.5.
		if ( proportion < 0.3f ) 
		{
			loadMixValue += 2f;
		}
		else if ( proportion < 0.5f )
		{
			loadMixValue += 1f;
		}
		
		if ( proportion > 0.8f )
		{
			backfire.Fire();
		}
		
		// Gear may set gearBottom with a random offset; this line then eases it toward the gear's
		// base value at 5% per frame.
		gearBottom = Mathf.Lerp(gearBottom, gearBottoms[gear], 0.05f);
		
		// On the ground: this branch runs when inAirTimer is zero or
		// below, and the else branch handles a positive timer.
		bool onTheGround = carcontroller.inAirTimer <= 0f;
			
		if ( onTheGround )
		{
		
			if ( drift && carthrottle > 0f )
			{
				proportion += driftIncrement;
			}
		
			if ( carthrottle != 0f )
			{
				if ( proportion > revPitch )
					revPitch = Mathf.Lerp(revPitch, proportion, revRampUp);
				else
					revPitch = Mathf.Lerp(revPitch, proportion, revFallOff);
				
				if ( proportion > revVolume )
					revVolume = Mathf.Lerp(revVolume, proportion, revVolumeRampUp);
				else
					revVolume = Mathf.Lerp(revVolume, proportion, revFallOff);
			}
			else
			{
				// With no throttle, a fixed step is subtracted each frame while the value is above
				// its minimum, so it can end up to one step below that minimum.
				if ( revPitch > minrevs )
					revPitch -= noThrottleFalloff;
				
				if ( revVolume > minvolume )
					revVolume -= noThrottleFalloff;
				
			}
		}
		else
		{
			// In the air the rates use divis. During the first launchTime seconds, pitch and
			// volume rise toward the launch values at double the ramp rate; after that they fall
			// at half the no-throttle rate.
			float divis = 2f;
			if ( carcontroller.inAirTimer < launchTime )
			{
				revPitch = Mathf.Lerp(revPitch, launchRevs, revRampUp * divis);
				revVolume = Mathf.Lerp(revVolume, launchVolume, revRampUp * divis);
			}
			else
			{
				if ( revPitch > minrevs )
					revPitch -= (noThrottleFalloff/divis);
				
				if ( revVolume > minvolume )
					revVolume -= (noThrottleFalloff/divis);
			}
			
			
			loadMixValue -= 1f;
		}
		
		// An engine that is off fades both sources by 20% per frame. The branch for proportion <=
		// 0, reached when Gear found no band, sets only the plain source to a fixed low volume.
		if ( carcontroller.EngineOff )
		{
			engineThrottleSource.volume = Mathf.Lerp(engineThrottleSource.volume, 0f, 0.2f);
			engineThrottleLoadSource.volume = Mathf.Lerp(engineThrottleLoadSource.volume, 0f, 0.2f);
		}
		else if ( proportion <= 0f )
		{	
			engineThrottleSource.volume = 0.1f * _EngineVolumeMultiplier;
			engineThrottleSource.pitch = 0.5f + engineThrottlePitchFactor * revs;
		}
		else
		{
			float wobblesize = wobble ? wobble.Size() : 0f;
			wobblesize += driftwobble ? driftwobble.Size() : 0f;
			
			float wobblevolume = wobble ? wobble.Volume() : 0f;
			wobblevolume += driftwobble ? driftwobble.Volume() : 0f;
			
			// Example: 0.8 + 1 × 0.5 + wobble 0.1 = 1.4. The result is then clamped between
			// engineMinPitchFactor and maxPitch.
			float pitch = engineMinPitchFactor + engineThrottlePitchFactor * revPitch + wobblesize;
			
			if ( pitch > maxPitch )
				pitch = maxPitch;
			
			if ( pitch < engineMinPitchFactor )
				pitch = engineMinPitchFactor;
			
			float volume = revVolume * engineVolumeOverride + wobblevolume + backfire.VolumeEffect();
				
			
			CalcLoadMix();
			
			// With loadMixFactor 0.25, the plain clip gets 75% of the volume and the load clip
			// gets 25%.
			float lowvol = (1f-loadMixFactor) * volume;
			float highvol = (loadMixFactor) * volume;
			
			float lowpitch = pitch;
			float highpitch = pitch;
			
					
			engineThrottleSource.volume = Mathf.Lerp(engineThrottleSource.volume, lowvol * _EngineVolumeMultiplier, 0.2f);
			
			engineThrottleSource.pitch = Mathf.Lerp(engineThrottleSource.pitch, lowpitch, 0.5f);
			

			engineThrottleLoadSource.volume = Mathf.Lerp(engineThrottleLoadSource.volume, highvol * _EngineVolumeMultiplier, 0.2f);
			
			engineThrottleLoadSource.pitch = Mathf.Lerp(engineThrottleLoadSource.pitch, highpitch, 0.5f);
		}
	}
	
	public void WheelSounds(bool driftbefore, bool drift)
	{
		if ( !driftbefore && drift )
		{
			
			// When a drift starts, the skid clip jumps to a random point so repeated skids do not
			// sound identical. Only the rear left wheel drives the skid sound.
			skidSource.time = Random.Range(0f, skid.length);
			
		}
		
		WheelSkid(carcontroller.rearLeftWheel, drift);
		
	}
	
	public void FireWobble( bool gearup )
	{
		
		// Only one gear wobble plays at a time; a gear change during a wobble fires nothing. A
		// non-negative overridewobble forces the index, and an index out of range fires nothing.
		if ( wobble != null )
			return;
		
		if ( gearup && gearUpWobbles.Count > 0 )
		{
			wobbleIndex = Random.Range(0, gearUpWobbles.Count );
			
			if ( overridewobble > -1 )
			{
				wobbleIndex = overridewobble;
				
				if ( wobbleIndex >= gearUpWobbles.Count)
				{
					return;
				}
			}
			
			gearUpWobbles[wobbleIndex].Fire();
			
			wobble = gearUpWobbles[wobbleIndex];
		}
		else if ( !gearup && gearDownWobbles.Count > 0 )
		{
			wobbleIndex = Random.Range(0, gearDownWobbles.Count );
			
			if ( overridewobble > -1 )
			{
				wobbleIndex = overridewobble;
				
				if ( wobbleIndex >= gearDownWobbles.Count)
				{
					return;
				}
			}
			
			gearDownWobbles[wobbleIndex].Fire();
			wobble = gearDownWobbles[wobbleIndex];
		}
		
	}
	
	public void FireDriftWobble()
	{
		
		if ( driftwobble != null || driftWobbles.Count == 0 )
			return;
		
		driftwobbleindex = Random.Range(0, driftWobbles.Count );
		
		if ( overridewobble > -1 )
		{
			driftwobbleindex = overridewobble;
			
			if ( driftwobbleindex >= driftWobbles.Count)
			{
				return;
			}
		}
		
		driftWobbles[driftwobbleindex].Fire();
		driftwobble = driftWobbles[driftwobbleindex];
	}
	
	
	
	public void WobbleFinished(SoundWobble zwobble)
	{
		// The slot is cleared whichever wobble reports, which allows the next gear change to fire.
		wobble = null;
	}
	
	public void DriftWobbleFinished(SoundWobble zwobble)
	{
		driftwobble = null;
	}
	
	int count;
	int rand;
	
	/// <summary>
	/// rand is added before dividing. count starts at 0, so rand is drawn on the first call and
	/// then again every 61 calls, with values from -2 to 1. Example: loadMixValue 3, rand 0,
	/// highMix 10 and MixTweak 1 give 0.3, and loadMixFactor moves 80% of the way toward it.
	/// </summary>
	public void CalcLoadMix()
	{
		
		loadMixValue += rand;
				
		float mixvalue = loadMixValue / highMix;
		
		mixvalue *= MixTweak;
		
		mixvalue = Mathf.Clamp(mixvalue, 0f, 1f);
		
		count--;
		
		if ( count < 0 )
		{
			count = 60;
			rand = Random.Range(-2, 2);
		}
		
		loadMixFactor = Mathf.Lerp(loadMixFactor, mixvalue, 0.8f);
	}
	
	public void WheelSkid(Wheel2D wheel, bool drift )
	{
		// Slip below 0.1 counts as none. Skid volume is forced to 0 unless the car is drifting and
		// skidon is true, and any slip still adds 1 to the load mix.
		skidAmount = wheel.Slip();
		if ( skidAmount < 0.1f )
		{
			skidAmount = 0f;
		}
		skidSource.pitch = Mathf.Lerp(skidSource.pitch, skidAmount * skidPitchFactor, skidLerp);
		
		skidSource.volume = Mathf.Lerp(skidSource.volume, skidAmount * skidVolume, skidLerp);
		
		if ( ( !drift || !skidon ) )
		{
			skidSource.volume = 0f;
		}
		
		if ( skidAmount > 0.0f )
		{
			loadMixValue += 1f;
		}
		
	}
	
	private void Gear(float revs, bool drift)
	{
		
		
		float top = 0f;
		
		float bottom = 0f;
		
		// While drifting, the gear only goes down, and never below 1. It drops when revs sit below
		// dropGearInDriftAt of the way up the current band, and gearBottom gets a random offset
		// between 0 and randomGearPitchChange. Revs above the band fire a drift wobble instead of
		// shifting up. The band is reread after a drop.
		if ( drift )
		{
			top = gearCurve[gear];
			
			bottom = gearCurve[gear + 1];
			
			float sub = bottom - top;
			
			if ( revs - top < sub * dropGearInDriftAt && gear > 1)
			{
				gear = gear - 1;
				
				gearBottom = gearBottoms[gear] + Random.Range(0, randomGearPitchChange);
			}
			
			if ( revs > bottom )
			{
				FireDriftWobble();
			}
			
			top = gearCurve[gear];
			
			bottom = gearCurve[gear + 1];
			
			float prop = ( revs - top ) / ( bottom - top ) + gearBottom;
			
			proportion = Mathf.Lerp(proportion, prop, revResponsiveness);
			
		}
		else
		{
			
			int prevgear = gear;
			
			// The first band where top <= revs < bottom × changeUpFactor wins, so the upshift is
			// delayed. Example: gearCurve {0, 0.3, 0.6} with changeUpFactor 1.1 keeps gear 0 at
			// revs 0.31, because 0.31 < 0.33.
			for ( int i = 0; i < gearCurve.Length - 1; i++ )
			{		
				top = gearCurve[i];
				
				bottom = gearCurve[i + 1];
				
				if ( top <= revs && revs < bottom * changeUpFactor )
				{
					gear = i;
					
					if ( gear != prevgear )
					{
						gearBottom = gearBottoms[gear];
						gearBottom += Random.Range(-randomGearPitchChange, randomGearPitchChange);
					}
					
					float prop = ( revs - top ) / ( bottom - top ) + gearBottom;
					
					proportion = Mathf.Lerp(proportion, prop, revResponsiveness);
					
					return;
				}
				
			}
			// Revs outside every band give gear 0 and proportion 0, which sends Update to the
			// fixed idle branch.
			gear = 0;
			proportion = 0f;
		}
	}
	
	private void OnCollisionEnter(Collision collInfo)
	{
		if (enabled)
		{
	        // The first collision while enabled makes no sound. Volume starts as speed × 0.08 and
	        // is scaled by 0.3 + |dot|, then mapped into 0.5–1. Example: speed 10 head-on gives
	        // 0.8, then 0.8 × 1, then 0.9.
	        if (!firstHit && collInfo.contacts.Length > 0)
			{
	            int layer = collInfo.contacts[0].otherCollider.gameObject.layer;
	            if (_collectionLookup.ContainsKey(layer))
				{
					string eventName = _collectionLookup[layer]._Event;
	                volumeFactor = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08f);
	                volumeFactor *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
	                volumeFactor = volumeFactor * 0.5f + 0.5f;
					Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.SetVolume, volumeFactor, gameObject);
					Fabric.EventManager.Instance.PostEvent(eventName, Fabric.EventAction.PlaySound, gameObject);
	            }
			}
			firstHit = false;
	    }
	}
	
	void Land()
	{
		
	}

}
