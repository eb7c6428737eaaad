// Stand-in for Unity's AudioSource, AudioClip and AudioListener (UnityEngine): play state and settings only; no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float minDistance { get; set; } = 1;
		bool playing, paused;
		float startTime, offset;

		float Clock => Time.unscaledTime;
		// The playhead runs on real time times pitch while playing; a clip that is not looped stops at its end.
		public float time
		{
			get
			{
				float t = paused || !playing ? offset : offset + (Clock - startTime) * pitch;
				float len = clip != null ? clip.length : 0;
				return loop && len > 0 ? t % len : Mathf.Min(t, len);
			}
			set { offset = value; startTime = Clock; }
		}
		public bool isPlaying => playing && !paused && clip != null && (loop || offset + (Clock - startTime) * pitch < clip.length);
		public void Play() { playing = true; paused = false; offset = 0; startTime = Clock; }
		public void Stop() { playing = paused = false; offset = 0; }
		public void Pause() { if (!isPlaying) return; offset = time; paused = true; }
	}
}
