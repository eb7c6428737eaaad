/*
 * Runs one on-screen notification through a small state machine. A ShowNotification overload
 * activates the object, picks the state label, plays the show timeline and arms a timer. Update
 * counts the timer down, then plays the hide timeline and waits for it to stop before IsActive
 * reports false.
 */
using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour 
{
	public Transform _ChildReference;
	public Timeline _Show;
	public Timeline _Hide;
	public Timeline _StateTimeline;

	public float _Duration;

	public PlayerUIGroup _DisplayItem;

	public Text _FreeText;

	private enum State
	{
		Inactive,
		Active,
		Hiding,
	}

	private State _state;
	private float _timer;

	public bool IsActive
	{
		get
		{
			return _state != State.Inactive;
		}

	}

	public void ShowNotification(Player player, Notifications.Type type)
	{
		gameObject.SetActive(true);
		// The countdown includes the show timeline's length, so the time before hiding is
		// _Duration on top of the show animation.
		_timer = _Duration + _Show.length;
		_DisplayItem.Initialise(player, player != null? player._Controller : null);
		_StateTimeline.GotoLabel(type.ToString());
		_state = State.Active;
		_Show.Play(true);
	}

	public void ShowNotification(string text)
	{
		gameObject.SetActive(true);
		_timer = _Duration + _Show.length;
		_StateTimeline.GotoLabel(Notifications.Type.FreeText.ToString());

		_FreeText.text = text;
		_state = State.Active;
		_Show.Play(true);
	}

	public void Reset()
	{
		
		_Show.GotoTime(0);
		gameObject.SetActive(false);
	}

	void Hide()
	{
		_Hide.Play();
	}

	void Update()
	{
		if(_state == State.Active)
		{
			_timer -= Time.deltaTime;

			if(_timer <= 0)
			{
				_state = State.Hiding;
				_Hide.Play();
			}
		}
		else if(_state == State.Hiding)
		{
			if(_Hide.isPlaying == false)
			{
				_state = State.Inactive;
			}
		}

	}

}
