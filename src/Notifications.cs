/*
 * Keeps a fixed pool of Notification objects and stacks the visible ones. Awake fills the inactive
 * queue, reusing the template itself as the first entry. Each show request moves one notification
 * from the inactive queue to the active one. Update lays the active ones out in order and returns
 * finished ones to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Notifications : PrefabSingleton<Notifications> 
{
	public Notification _NotificationTemplate;
	public int _MaxNumberOfNotifications;

	public enum Type
	{
		Join,
		Disconnect,
		FreeText,
	}



	private Queue<Notification> _activeNotifications = new Queue<Notification>();
	private Queue<Notification> _inactiveNotifications = new Queue<Notification>();

	void Awake()
	{
		for(int i = 0; i < _MaxNumberOfNotifications; i++)
		{
			GameObject notificationObject = _NotificationTemplate.gameObject;
			if(i > 0)
			{
				notificationObject = GameObjectUtils.InstantiateAndAttach(_NotificationTemplate.gameObject,_NotificationTemplate.transform.parent.gameObject,false);
			}

			Notification notification = notificationObject.GetComponent<Notification>();
			notification.Reset();
			_inactiveNotifications.Enqueue(notification);

		}
	}

	public void ShowNotification(Player player, Type type)
	{

		// When every pooled notification is in use, the request is dropped, not queued.
		if(_inactiveNotifications.Count > 0)
		{
			Notification notification = _inactiveNotifications.Dequeue();
			notification.ShowNotification(player,type);
			_activeNotifications.Enqueue(notification);
		}

	}

	public void ShowNotification(string text)
	{
		if(_inactiveNotifications.Count > 0)
		{
			Notification notification = _inactiveNotifications.Dequeue();
			notification.ShowNotification(text);
			_activeNotifications.Enqueue(notification);
		}
	}

	void Update()
	{
		Notification prev = null;

		foreach(Notification notification in _activeNotifications)
		{
			if(prev != null)
			{
				// Each notification is placed at the previous one's child reference, so they chain
				// off the first, which sits at its parent's origin.
				notification.transform.position = prev._ChildReference.transform.position;
			}
			else
			{
				notification.transform.localPosition = Vector3.zero;
			}

			prev = notification;
		}


		// Only the front of the queue is recycled, so a finished notification behind a
		// still-active one waits until those ahead of it finish.
		while(_activeNotifications.Count > 0 && _activeNotifications.Peek().IsActive == false)
		{
			_inactiveNotifications.Enqueue(_activeNotifications.Dequeue());
		}
	}

}
