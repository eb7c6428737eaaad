/*
 * A UI screen that owns the transitions found beneath it. Awake gives each transition a permission
 * callback by type, which subclasses can override, and adds a CanvasGroup that SetTouchesEnabled
 * uses to switch input on and off. GetTransition picks the transition of a type whose context
 * matches a screen key, falling back to one without a context.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
	private UIScreenTransition[] _transitions;

	public bool _TransitionOverExisting;

	public bool _IncludeInBreadcrumbTrail = true;

	public bool _DisallowBackButton;

	private CanvasGroup _canvasGroup;

	public UIScreenTransition[] Transitions
	{
		get
		{
			// Found on first use, inactive children included, and cached, so transitions added
			// later are not seen.
			if (this._transitions == null)
			{
				this._transitions = base.GetComponentsInChildren<UIScreenTransition>(true);
			}
			return this._transitions;
		}
	}

	public string ScreenName { get; set; }

	private void Awake()
	{
		foreach (UIScreenTransition transition in this.Transitions)
		{
			switch (transition._Type)
			{
			case UIScreenTransition.Type.OFF:
				transition._CanPlayCallback = CanPlayTransitionOff;
				break;
			case UIScreenTransition.Type.ON:
				transition._CanPlayCallback = CanPlayTransitionOn;
				break;
			case UIScreenTransition.Type.STARTUP:
				transition._CanPlayCallback = CanPlayTransitionStartup;
				break;
			}
		}
		this._canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
	}

	protected virtual bool CanPlayTransitionOn()
	{
		return true;
	}

	protected virtual bool CanPlayTransitionOff()
	{
		return true;
	}

	protected virtual bool CanPlayTransitionStartup()
	{
		return true;
	}

	public UIScreenTransition GetTransition(UIScreenTransition.Type type, string contextKey)
	{
		UIScreenTransition defaultTransition = null;
		for (int i = 0; i < Transitions.Length; i++)
		{
			UIScreenTransition transition = Transitions[i];
			if (transition._Type != type)
			{
				continue;
			}
			// The first transition with an empty context is kept as fallback, but a later one
			// whose context equals contextKey still wins; e.g. ON transitions with contexts "" and
			// "Pause" return the second for "Pause" and the first for "Event".
			if (string.IsNullOrEmpty(transition._context))
			{
				if (defaultTransition == null)
				{
					defaultTransition = transition;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(transition._context) && transition._context != contextKey)
				{
					continue;
				}
				return transition;
			}
		}
		return defaultTransition;
	}

	public void SetTouchesEnabled(bool zEnable)
	{
		Debug.Log(base.name + " set touches enabled: " + zEnable);
		this._canvasGroup.interactable = zEnable;
	}
}
