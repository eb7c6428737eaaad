// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn; a button reports a click queued with GUI.StandInClick.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly List<string> _clicks = new List<string>();

		// Queues a click on the button with this label, reported once by the next GUILayout.Button so labelled.
		public static void StandInClick(string label) { _clicks.Add(label); }

		internal static bool TakeClick(string label) { return _clicks.Remove(label); }
	}

	public static class GUILayout
	{
		public static bool Button(string text) { return GUI.TakeClick(text); }

		public static void Label(string text) { }

		public static string TextField(string text) { return text; }
	}

	public sealed class Event
	{
		public bool control;

		public static Event current
		{
			get { return new Event { control = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) }; }
		}
	}
}
