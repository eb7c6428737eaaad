/*
 * Animates a screen in, out or at startup through a Timeline on the same object. Play stores the
 * screen and starts a coroutine that registers with UIScreenController, waits until the permission
 * callback agrees and, for an ON transition, until no OFF transition that asks to queue is active.
 * It then plays the timeline and unregisters once it stops.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Timeline))]
public class UIScreenTransition : MonoBehaviour
{
	public delegate bool CanPlayCallback();

	public enum Type
	{
		ON,
		OFF,
		STARTUP
	}

	public Type _Type;

	public bool _UseRawString;

	[Resource("Prefabs/Resources/UIScreens", "", typeof(GameObject), null, true, true)]
	public string _context = string.Empty;

	public CanPlayCallback _CanPlayCallback;

	public bool _QueueOnOff;

	private bool _skipQueue;

	private UIScreen _screen;

	private Timeline _timeline;

	public bool QueueOnOff
	{
		get
		{
			if (_skipQueue)
			{
				return false;
			}
			return _QueueOnOff;
		}
	}

	public bool Active
	{
		get
		{
			return Timeline.isPlaying;
		}
	}

	public void SkipQueue()
	{
		_skipQueue = true;
	}

	public UIScreen Screen
	{
		get
		{
			return _screen;
		}
	}

	private Timeline Timeline
	{
		get
		{
			if (_timeline == null)
			{
				_timeline = GetComponent<Timeline>();
			}
			return _timeline;
		}
	}

	public void Play(UIScreen screen)
	{
		// Skipping lasts for one play only; each Play clears it.
		_skipQueue = false;
		_screen = screen;
		Debug.Log("Screen playing " + _screen + " " + base.gameObject);
		StartCoroutine(PlayCo());
	}

	private bool WaitingForPreviousTransition()
	{
		if (_Type == Type.ON)
		{
			UIScreenTransition offTransition = UIScreenController.Instance.ActiveTransition(Type.OFF);
			// An ON transition waits if it or the active OFF transition asks to queue; SkipQueue
			// on the OFF one withdraws that request.
			if (offTransition != null && offTransition.QueueOnOff || _QueueOnOff)
			{
				return UIScreenController.Instance.TransitionActive(Type.OFF);
			}
		}
		return false;
	}

	private IEnumerator PlayCo()
	{
		UIScreenController.Instance.TransitionActivated(this);
		while (_CanPlayCallback != null && !_CanPlayCallback() || WaitingForPreviousTransition())
		{
			yield return 0;
		}
		Timeline.Play(true);
		while (Timeline.isPlaying)
		{
			yield return 0;
		}
		UIScreenController.Instance.TransitionDeactivated(this);
	}
}
