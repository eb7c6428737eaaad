using UnityEngine;

public class AnimationIgnoreTimescale : MonoBehaviour
{
    private Animation _animation;

    private float _lastTime;

    private void Start()
    {
        _animation = GetComponent<Animation>();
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
