using UnityEngine;

public class AnimationIgnoreTimescale : MonoBehaviour
{
    private Animation _animation;

    private float _lastTime;

    private void Start()
    {
        _animation = GetComponent<Animation>();
    }

    // The gap starts now, so a component shown while paused adds one frame's gap on its first
    // Update, not the time since startup or since it was hidden.
    private void OnEnable()
    {
        _lastTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        // With timeScale 0 animations still advance by real elapsed time times each state's speed.
        if (Time.timeScale == 0)
        {
			foreach(AnimationState state in _animation)
			{
				state.time += (Time.realtimeSinceStartup - _lastTime) * state.speed;
			}
        }

        // Recorded every frame so the first paused frame only adds one frame's gap.
        _lastTime = Time.realtimeSinceStartup;
    }
}
