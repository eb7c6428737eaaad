// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): keeps the selection; Return, keypad Enter and joystick button 0 submit, arrows move the selection.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public interface IEventSystemHandler { }

	public interface ISubmitHandler : IEventSystemHandler
	{
		void OnSubmit(BaseEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		GameObject _selected;

		public GameObject currentSelectedGameObject { get { return _selected; } }

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == _selected) return;
			_selected = selected;
			if (selected != null) Debug.Log("Selected: " + selected.name);
		}

		void Update()
		{
			if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0)) Submit();
			if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.LeftArrow)) Move(-1);
			else if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightArrow)) Move(1);
		}

		void Submit()
		{
			if (_selected == null) return;
			BaseEventData data = new BaseEventData(this);
			foreach (ISubmitHandler handler in _selected.GetComponents<ISubmitHandler>())
			{
				if (handler is Behaviour b && b.enabled) handler.OnSubmit(data);
			}
		}

		// Interactable selectables of active objects in hierarchy order (depth first); no wrap. With nothing
		// selected (or the selection gone), any arrow picks the first one.
		void Move(int step)
		{
			List<Selectable> all = new List<Selectable>();
			foreach (Selectable s in FindObjectsOfType<Selectable>())
			{
				if (s.IsActive() && s.IsInteractable()) all.Add(s);
			}
			if (all.Count == 0) return;
			all.Sort((a, b) => ComparePaths(HierarchyPath(a.transform), HierarchyPath(b.transform)));
			int i = _selected == null ? -1 : all.FindIndex(s => s.gameObject == _selected);
			int j = i < 0 ? 0 : Mathf.Clamp(i + step, 0, all.Count - 1);
			SetSelectedGameObject(all[j].gameObject);
		}

		static List<int> HierarchyPath(Transform t)
		{
			List<int> path = new List<int>();
			for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
			return path;
		}

		static int ComparePaths(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			}
			return a.Count.CompareTo(b.Count);
		}
	}
}
