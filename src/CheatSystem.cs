using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug cheat menu: on Awake it creates and registers every Cheater subclass; _ToggleKey shows or
/// hides the menu, which draws each awake registered cheater under its name.
/// </summary>
public class CheatSystem : LazilyCreatedSceneSingleton<CheatSystem>
{
	public KeyCode _ToggleKey = KeyCode.F1;
	public bool _ShowCheats;

	private Dictionary<string, Cheater> _cheaters = new Dictionary<string, Cheater>();

	void Awake()
	{
		_instance = this;

		foreach (Type type in typeof(Cheater).Assembly.GetTypes())
		{
			if (type.IsSubclassOf(typeof(Cheater)) && !type.IsAbstract)
			{
				((Cheater)Activator.CreateInstance(type)).RegisterCheater();
			}
		}
	}

	public void RegisterCheater(string name, Cheater cheater)
	{
		_cheaters[name] = cheater;
	}

	public void UnRegisterCheater(string name, Cheater cheater)
	{
		Cheater registered;
		if (_cheaters.TryGetValue(name, out registered) && registered == cheater)
		{
			_cheaters.Remove(name);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(_ToggleKey))
		{
			_ShowCheats = !_ShowCheats;
		}
	}

	void OnGUI()
	{
		if (!_ShowCheats)
		{
			return;
		}

		foreach (KeyValuePair<string, Cheater> pair in _cheaters)
		{
			if (pair.Value.IsAwake)
			{
				GUILayout.Label(pair.Key);
				pair.Value.OnDrawCheats();
			}
		}
	}
}
