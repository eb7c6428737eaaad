using System.Linq;
using UnityEngine;
using Xunit;

public class PracticeScratch : GameTest
{
	[Theory]
	[InlineData(60)][InlineData(90)][InlineData(120)]
	public void Circle(int n)
	{
		Boot(120);
		Press(KeyCode.Escape);
		Press(KeyCode.Slash, 5);
		EventConfig._GameMode = GameMode.Practice;
		UIScreenController.Instance.DoTransition("TrackSelect");
		StandIn.Step(30);
		Press(KeyCode.Return, 300);
		Car car = PlayerManager.Instance.ConnectedPlayers[0]._Car;
		var t = new System.Text.StringBuilder();
		{
			for (int f = 0; f < 3600; f++)
			{
				if (f % 4 == 0 && f % n < n - 10) StandIn.PressKey(KeyCode.UpArrow);
				if (f % n == n - 5) StandIn.PressKey(KeyCode.Period);
				StandIn.Step();
				if (f % n == n - 6) t.Append(f + " " + car.transform.position + " lap " + car._LapLogic.LapIndex + " seg " + car._LapLogic.currentSegmentIndex + " best " + car._LapLogic.bestLapTime + " v " + car.GetComponent<Rigidbody>().velocity.magnitude + "\n");
			}
		}
		System.IO.File.WriteAllText("/tmp/practice/circle" + n + ".txt", t.ToString());
	}
}
