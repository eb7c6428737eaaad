using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is unavoidable for the warriors service code because service requests
/// occur off the main thread, therefore the callbacks can't be called at that time
/// because they may adjust Unity objects etc. This class adds callbacks to a list
/// which are then called during the Unity Update cycle, which is safe.
/// </summary>
public class DefferredCallbackManager : LazilyCreatedSceneSingleton<DefferredCallbackManager> {
	/// <summary>
	/// Guards _defferredCallbacks, which any thread may add to.
	/// </summary>
	static object _lockObject = new object();
	
	static List<Action> _defferredCallbacks = new List<Action>();
	/// <summary>
	/// Only the main thread touches this buffer, inside ProcessCallbacks.
	/// </summary>
	static List<Action> _callBackBuffer = new List<Action>();
	
	public DefferredCallbackManager() {
	}

	//Needs to be called on the main thread. Runs all callbacks.
	public static void ProcessCallbacks() {
		//Copy over the callbacks to avoid having to hold lockObject while the callbacks are running.
		_callBackBuffer.Clear();
		lock (_lockObject) {
			// Callbacks added while a batch runs wait for the next frame.
			if(_defferredCallbacks.Count == 0) {
				return;
			}
			
			_callBackBuffer.AddRange(_defferredCallbacks);
			_defferredCallbacks.Clear();
		}
		
		//Run the callbacks.
		foreach(var callback in _callBackBuffer) {
			// A throwing callback is logged, and the rest of the batch still runs.
			try {
				callback();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}

	void Awake() {
		// Kept across scene loads, so deferred callbacks keep running.
		DontDestroyOnLoad(gameObject);
	}
	
	//The update and processing callbacks only works in the scene where the DefferredCallbackManager was created.
	//This is such that we can ensure that we're calling callbacks on the main thread.
	void Update() {
		//Run the callbacks on the main thread
		ProcessCallbacks();
	}

	//The callback will get called during Update, keeping the calls on the main thread.
	public static void AddCallback(Action callback) {
		lock (_lockObject) {
			_defferredCallbacks.Add(callback);
		}
	}

	public static void RunCoroutine(IEnumerator enumerator) {
		//Force instance creation.
		var instance = DefferredCallbackManager.Instance;

		instance.StartCoroutine(enumerator);
	}
}
