// Stand-in for the Fabric audio middleware (Fabric): the event manager logs the events posted to it; the manager and components keep loaded groups and mute state.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric
{
	public enum EventAction { PlaySound, StopSound, PauseSound, UnpauseSound, SetVolume }

	public class EventManager
	{
		static EventManager _instance;
		public static EventManager Instance => _instance ?? (_instance = new EventManager());

		public bool PostEvent(string eventName) { return PostEvent(eventName, EventAction.PlaySound, null, null); }
		public bool PostEvent(string eventName, EventAction action) { return PostEvent(eventName, action, null, null); }
		public bool PostEvent(string eventName, EventAction action, GameObject parentGameObject) { return PostEvent(eventName, action, null, parentGameObject); }

		/// <summary>
		/// Only logs the event and returns true, so no audio is played, stopped or changed;
		/// Fabric's event manager acts on the event's audio.
		/// </summary>
		public bool PostEvent(string eventName, EventAction action, object parameter, GameObject parentGameObject)
		{
			Debug.Log("Fabric: " + eventName + " " + action + (parameter != null ? " " + parameter : "") + (parentGameObject != null ? " on " + parentGameObject.name : ""));
			return true;
		}
	}

	public class Component : MonoBehaviour
	{
		public bool Mute { get; set; }
	}

	public class GroupComponent : Component
	{
	}

	public class FabricManager : MonoBehaviour
	{
		public static FabricManager Instance { get; private set; }
		readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		void Awake()
		{
			if (Instance != null) return;
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy() { if (Instance == this) Instance = null; }

		// Puts the group under the manager's child at path; it is then known as path_name.
		public bool LoadAsset(GameObject asset, string path)
		{
			Transform parent = transform.Find(path);
			if (parent == null)
			{
				parent = new GameObject(path).transform;
				parent.SetParent(transform, false);
			}
			asset.transform.SetParent(parent, false);
			loaded[path + "_" + asset.name] = asset;
			return true;
		}

		public void UnloadAsset(string path, bool unloadAudio)
		{
			GameObject go;
			if (!loaded.TryGetValue(path, out go)) return;
			loaded.Remove(path);
			if (go != null) Destroy(go);
		}
	}

	public static class GetFabricManager
	{
		public static FabricManager Instance() { return FabricManager.Instance; }
	}
}
