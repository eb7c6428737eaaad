/*
 * Keeps the registry of UI screens by key, loading a screen's prefab from Resources on first
 * request, and moves between screens by playing OFF and ON transitions. A stack of keys serves as
 * breadcrumb trail: leaving a screen that opts in pushes its key and a Back action on the back
 * button, and Back pops it. Transitions report themselves here when registered and when finished;
 * while any is registered the event system is disabled. Reaching MainMenu clears the trail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIScreenController : PrefabSingleton<UIScreenController>
{
	private UIScreen _currentScreen;

	private UIScreen _previousScreen;

	private Dictionary<string, UIScreen> _screens = new Dictionary<string, UIScreen>();

	private Stack<string> _currentBreadcrumbTrail = new Stack<string>();

	/// <summary>
	/// Holds transitions from TransitionActivated until TransitionDeactivated, including ones still
	/// waiting to start.
	/// </summary>
	private List<UIScreenTransition> _activeTransitions = new List<UIScreenTransition>();

	public event Action<string, string> OnScreenTransition = delegate
	{
	};

	public static string StartupScreen { get; set; }

	public UIScreen CurrentScreen
	{
		get
		{
			return _currentScreen;
		}
	}

	public string CurrentScreenKey
	{
		get
		{
			return (_currentScreen != null) ? _currentScreen.ScreenName : null;
		}
	}

	public string PreviousScreenKey
	{
		get
		{
			return (_previousScreen != null) ? _previousScreen.ScreenName : null;
		}
	}

	public void RemoveScreenFromStack(int numberOfScreensToRemove)
	{
		// Stack.Pop throws if more keys are removed than the trail holds.
		for (int i = 0; i < numberOfScreensToRemove; i++)
		{
			_currentBreadcrumbTrail.Pop();
		}
	}

	public void DoTransition(string toScreenKey, UIScreenTransition requester = null)
	{
		Debug.Log("Transition to screen:" + toScreenKey);
		// An unknown key is loaded from Resources/UIScreens and registered before use.
		if (!_screens.ContainsKey(toScreenKey))
		{
			Debug.Log("Screen no found loading:" + toScreenKey);
			LoadScreen(toScreenKey);
		}
		UIScreen toScreen = _screens[toScreenKey];
		if (_currentScreen != null)
		{
			// OFF plays with the destination key as context and ON below with the departing key,
			// since CurrentScreenKey still names the old screen there.
			PlayTransition(_currentScreen, UIScreenTransition.Type.OFF, toScreenKey);
			if (_currentScreen._IncludeInBreadcrumbTrail)
			{
				_currentBreadcrumbTrail.Push(CurrentScreenKey);
			}
		}
		if (toScreen != null)
		{
			PlayTransition(toScreen, UIScreenTransition.Type.ON, CurrentScreenKey);
		}
		// Listeners get the old and new keys before _currentScreen changes.
		this.OnScreenTransition(CurrentScreenKey, toScreenKey);
		_previousScreen = _currentScreen;
		_currentScreen = toScreen;
		// Uses the same condition as the push above, so each trail entry gets exactly one Back
		// action.
		if (_previousScreen && _previousScreen._IncludeInBreadcrumbTrail)
		{
			BackButton.Instance.PushAction(Back);
		}
	}

	/// <summary>
	/// Adds a key without changing screen, so Back will go there next.
	/// </summary>
	public void PushPhantomScreen(string screen)
	{
		_currentBreadcrumbTrail.Push(screen);
		BackButton.Instance.PushAction(Back);
	}

	public void DoTransition(UIScreen screen)
	{
		DoTransition(screen.ScreenName);
	}

	public bool IsOnScreen(string key)
	{
		return CurrentScreenKey == key;
	}

	public void SetStartScreen(string key)
	{
		// Makes the screen current with no OFF transition, trail push or event, and plays its
		// STARTUP transition.
		_currentScreen = _screens[key];
		PlayTransition(_currentScreen, UIScreenTransition.Type.STARTUP, null);
	}

	public bool CanGoBack()
	{
		return _currentBreadcrumbTrail.Count > 0;
	}

	public void Back()
	{
		if (_currentBreadcrumbTrail.Count == 0)
		{
			Debug.LogError("Cannot go 'back' in frontend screen because the current breadcrumb trail is empty!");
			return;
		}
		string toScreenKey = _currentBreadcrumbTrail.Pop();
		if (_currentScreen != null)
		{
			PlayTransition(_currentScreen, UIScreenTransition.Type.OFF, toScreenKey);
		}
		UIScreen toScreen = _screens[toScreenKey];
		if (toScreen != null)
		{
			PlayTransition(toScreen, UIScreenTransition.Type.ON, (_currentScreen != null) ? CurrentScreenKey : null);
		}
		this.OnScreenTransition(CurrentScreenKey, toScreenKey);
		// Unlike DoTransition, _previousScreen is left as it was and the screen being left is not
		// pushed onto the trail.
		_currentScreen = toScreen;
	}

	public void StopGoingBack()
	{
		_currentBreadcrumbTrail.Clear();
		BackButton.Instance.ClearActionStack();
	}

	public void RewriteBreadcrumbTrail(string[] newBreadcrumbTrail)
	{
		_currentBreadcrumbTrail.Clear();
		BackButton.Instance.ClearActionStack();
		// Keys are pushed in array order, so the last entry is the first Back target.
		for (int i = 0; i < newBreadcrumbTrail.Length; i++)
		{
			_currentBreadcrumbTrail.Push(newBreadcrumbTrail[i]);
			BackButton.Instance.PushAction(Back);
		}
	}

	private void Awake()
	{
		Debug.Log("Awake UIScreenController");
		List<UIScreen> allObjectsOfType = GameObjectUtils.GetAllObjectsOfType<UIScreen>();
		for (int i = 0; i < allObjectsOfType.Count; i++)
		{
			Debug.Log("Found screen: " + allObjectsOfType[i] + " " + allObjectsOfType[i].gameObject.activeSelf + " " + _screens.ContainsKey(allObjectsOfType[i].name));
		}
	}

	private void PlayTransition(UIScreen screen, UIScreenTransition.Type transitionType, string contextKey)
	{
		if (screen == null)
		{
			Debug.LogError("Attempted to play transition on a screen that doesn't exist");
			return;
		}
		UIScreen contextScreen = null;
		if (contextKey != null && _screens.ContainsKey(contextKey))
		{
			contextScreen = _screens[contextKey];
		}
		if (transitionType == UIScreenTransition.Type.OFF)
		{
			// When the destination overlays the current screen, the current one gets no OFF
			// transition and only loses input; when the departing screen was an overlay, the one
			// beneath gets no ON transition and only regains input.
			if (contextScreen != null && contextScreen._TransitionOverExisting)
			{
				Debug.LogWarning("Skipping OFF transition for " + screen.name + " as " + contextKey + " goes on top...");
				screen.SetTouchesEnabled(false);
				contextScreen.SetTouchesEnabled(true);
				return;
			}
		}
		else if (contextScreen != null && contextScreen._TransitionOverExisting)
		{
			Debug.LogWarning("Skipping ON transition for " + screen.name + " as " + contextKey + " was on top...");
			contextScreen.SetTouchesEnabled(false);
			screen.SetTouchesEnabled(true);
			return;
		}
		UIScreenTransition transition = screen.GetTransition(transitionType, contextKey);
		if (transition == null)
		{
			Debug.LogWarning("Screen " + screen.name + " has no transition of type " + transitionType + " (context = '" + contextKey + "')");
		}
		else
		{
			transition.Play(screen);
		}
	}

	public void TransitionActivated(UIScreenTransition transition)
	{
		// ON and STARTUP turn input on as soon as they are registered, even while waiting to play;
		// OFF turns it off only when finished.
		if (transition._Type == UIScreenTransition.Type.ON || transition._Type == UIScreenTransition.Type.STARTUP)
		{
			transition.Screen.SetTouchesEnabled(true);
		}
		_activeTransitions.Add(transition);
	}

	public void TransitionDeactivated(UIScreenTransition transition)
	{
		if (transition._Type == UIScreenTransition.Type.OFF)
		{
			transition.Screen.SetTouchesEnabled(false);
		}
		_activeTransitions.Remove(transition);
	}

	public UIScreenTransition ActiveTransition(UIScreenTransition.Type transistionType)
	{
		for (int i = 0; i < _activeTransitions.Count; i++)
		{
			if (_activeTransitions[i]._Type == transistionType)
			{
				return _activeTransitions[i];
			}
		}
		return null;
	}

	public bool TransitionActive(UIScreenTransition.Type transistionType)
	{
		for (int i = 0; i < _activeTransitions.Count; i++)
		{
			if (_activeTransitions[i]._Type == transistionType)
			{
				return true;
			}
		}
		return false;
	}

	public bool AnyTransitionActive()
	{
		return _activeTransitions.Count > 0;
	}

	public void LoadScreen(string screenName)
	{
		if (!_screens.ContainsKey(screenName))
		{
			GameObject prefab = Resources.Load("UIScreens/" + screenName) as GameObject;
			GameObject screenObject = GameObjectUtils.Instantiate(prefab);
			UIScreen screen = screenObject.GetComponent<UIScreen>();
			screenObject.SetActive(true);
			RegisterScreen(screen, screenName);
		}
	}

	public void RegisterScreen(UIScreen screen, string name)
	{
		screen.ScreenName = name;
		_screens[name] = screen;
	}

	public int NumberOfScreensInBreadcrumbTrail
	{
		get
		{
			return _currentBreadcrumbTrail.Count;
		}
	}

	private void LogBreadcrumbTrail()
	{
		string trail = string.Empty;
		// Stack enumeration runs from the newest key to the oldest.
		foreach (string screenKey in _currentBreadcrumbTrail)
		{
			trail = trail + " -> " + screenKey;
		}
		Debug.Log("<color=cyan>CURRENT BREADCRUMB TRAIL: " + trail + "</color>");
	}

	private void Update()
	{
		// Reaching MainMenu discards any history, leaving back nothing to go to.
		if (CurrentScreenKey == "MainMenu" && (_currentBreadcrumbTrail.Count > 0 || BackButton.Instance.StackCount > 0))
		{
			_currentBreadcrumbTrail.Clear();
			BackButton.Instance.ClearActionStack();
		}
		// Blocks UI input while any transition, waiting or playing, is registered.
		if (AnyTransitionActive())
		{
			EventSystemPrefab._instance._EventSystem.enabled = false;
		}
		else
		{
			EventSystemPrefab._instance._EventSystem.enabled = true;
		}
	}
}
