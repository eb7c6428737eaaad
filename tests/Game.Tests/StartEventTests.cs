using UnityEngine;
using Xunit;

public class StartEventTests : GameTest
{
	[Fact]
	public void Explore()
	{
		var sw = System.Diagnostics.Stopwatch.StartNew();
		string t = "";
		Boot(); t += "boot " + sw.ElapsedMilliseconds + "\n";
		Press(KeyCode.Escape, 60);
		Press(KeyCode.Slash);
		Press(KeyCode.Space); t += "join " + sw.ElapsedMilliseconds + "\n";
		EventConfig._GameMode = GameMode.Race;
		EventConfig._NumberOfLaps = 3;
		UIScreenController.Instance.DoTransition("TrackSelect");
		StandIn.Step(60);
		Press(KeyCode.UpArrow);
		Press(KeyCode.UpArrow);
		Press(KeyCode.Return);
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.DownArrow);
		Press(KeyCode.Return); t += "select " + sw.ElapsedMilliseconds + "\n";
		StandIn.Step(100); t += "load " + sw.ElapsedMilliseconds + "\n";
		StandIn.Step(200); t += "race " + sw.ElapsedMilliseconds + "\n";
		System.IO.File.WriteAllText("/tmp/explore.txt", t + Log.ToString());
	}
}
