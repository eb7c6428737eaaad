using System;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void Scratch()
	{
		PlayerPrefs.SetInt("SeenHelp", 2);
		Boot(60);
		Log.WriteLine("---- RETURN (Play)");
		Press(KeyCode.Return);
		Log.WriteLine("---- ESC");
		Press(KeyCode.Escape);
		Log.WriteLine("---- ESC");
		Press(KeyCode.Escape);
		Log.WriteLine("---- RETURN (No)");
		Press(KeyCode.Return);
		Log.WriteLine("---- ESC");
		Press(KeyCode.Escape);
		Log.WriteLine("---- DOWN");
		Press(KeyCode.DownArrow);
		Log.WriteLine("---- RETURN (Yes)");
		Press(KeyCode.Return);
		Log.WriteLine("---- BACK on empty");
		BackButton.Instance.Back();
		UIScreenController.Instance.Back();
		System.IO.File.WriteAllText("/tmp/menu/log.txt", Log.ToString());
	}
}
