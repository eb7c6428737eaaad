/*
 * Fills single UI elements from an EventData. The base Initialise does nothing. One subclass shows
 * the event icon, one writes the name or description chosen by _Info, and one shows its GameObject
 * only for one event name.
 */
using UnityEngine;

	public class EventDisplayItem : DisplayItem
	{
		public virtual void Initialise(EventData eventData){}
	}

	public class EventImageItem : EventDisplayItem
	{
		public override void Initialise(EventData eventData)
		{
			RawImageWidget.texture = eventData._Icon;
		}
	}

	public class EventTextItem : EventDisplayItem
	{
		public enum Info
		{
			Name,
			Description
		}

		public Info _Info;

		public override void Initialise(EventData eventData)
		{
			switch (_Info)
			{
			case Info.Name:
				TextWidget.text = eventData._Name;
				break;
			case Info.Description:
				TextWidget.text = eventData._Description;
				break;
			}
		}
	}

	public class EventTypeGameObjectToggle : EventDisplayItem
	{
		public string _ShowIfEvent = "Race";

		public override void Initialise(EventData eventData)
		{
			// This is an exact string match on the event name. Any other name, including a null
			// one, deactivates the GameObject.
			gameObject.SetActive(eventData._Name == _ShowIfEvent);
		}
	}
