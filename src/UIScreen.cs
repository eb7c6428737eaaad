using UnityEngine;

/// <summary>
/// A screen prefab root. Its transitions ask it for permission through callbacks that subclasses
/// can override.
/// </summary>
public class UIScreen : MonoBehaviour
{
	private UIScreenTransition[] _transitions;

	public bool _TransitionOverExisting;

	public bool _IncludeInBreadcrumbTrail = true;

	public bool _DisallowBackButton;

	private CanvasGroup _canvasGroup;

	/// <summary>
	/// Includes inactive children and is cached on first read, so transitions added later are not
	/// seen.
	/// </summary>
	public UIScreenTransition[] Transitions
	{
		get
		{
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
		UIScreenTransition[] transitions = this.Transitions;
		foreach (UIScreenTransition uIScreenTransition in transitions)
		{
			switch (uIScreenTransition._Type)
			{
			case UIScreenTransition.Type.OFF:
				uIScreenTransition._CanPlayCallback = CanPlayTransitionOff;
				break;
			case UIScreenTransition.Type.ON:
				uIScreenTransition._CanPlayCallback = CanPlayTransitionOn;
				break;
			case UIScreenTransition.Type.STARTUP:
				uIScreenTransition._CanPlayCallback = CanPlayTransitionStartup;
				break;
			}
		}
		// The CanvasGroup added here is what SetTouchesEnabled toggles. It is created in Awake, so
		// calling SetTouchesEnabled before Awake fails.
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

	/// <summary>
	/// A transition whose context matches contextKey wins at once. Otherwise the first transition
	/// with no context is returned, or null.
	/// </summary>
	public UIScreenTransition GetTransition(UIScreenTransition.Type type, string contextKey)
	{
		UIScreenTransition uIScreenTransition = null;
		for (int i = 0; i < Transitions.Length; i++)
		{
			UIScreenTransition uIScreenTransition2 = Transitions[i];
			if (uIScreenTransition2._Type != type)
			{
				continue;
			}
			if (string.IsNullOrEmpty(uIScreenTransition2._context))
			{
				if (uIScreenTransition == null)
				{
					uIScreenTransition = uIScreenTransition2;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(uIScreenTransition2._context) && uIScreenTransition2._context != contextKey)
				{
					continue;
				}
				return uIScreenTransition2;
			}
		}
		return uIScreenTransition;
	}

	public void SetTouchesEnabled(bool zEnable)
	{
		Debug.Log(base.name + " set touches enabled: " + zEnable);
		this._canvasGroup.interactable = zEnable;
	}
}
