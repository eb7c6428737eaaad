// Stand-in for GameAnalyticsSDK.Events.GA_Design (GameAnalytics SDK): logs the design events it is sent.
using UnityEngine;

namespace GameAnalyticsSDK.Events
{
	public static class GA_Design
	{
		public static void NewEvent(string eventName) { Debug.Log("GameAnalytics: " + eventName); }
		public static void NewEvent(string eventName, float eventValue) { Debug.Log("GameAnalytics: " + eventName + " " + eventValue); }
	}
}
