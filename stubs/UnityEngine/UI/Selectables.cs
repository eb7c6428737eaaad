// Stand-in for Unity's selectable UI controls (UnityEngine.UI): Selectable, Button, Toggle.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		// Off when this is not interactable or a CanvasGroup on it or above turns interaction off.
		public bool IsInteractable()
		{
			if (!interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable) return false;
				}
			}
			return true;
		}
	}

	public class Button : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, ISubmitHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnSubmit(BaseEventData eventData)
		{
			if (IsActive() && IsInteractable()) isOn = !isOn;
		}
	}
}
