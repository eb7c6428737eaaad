// The start: registers the track scenes, loads the first and runs 60 frames a second with the
// console's keys fed to Input, until Application.Quit. With input from a pipe, each line is a key
// name (KeyCode) to press, "wait <seconds>", or "click <label>" (a mouse click on the IMGUI button
// so labelled, e.g. in the F1 cheat menu).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main()
	{
		TrackScene.Register();
		SceneManager.LoadScene(TrackScene.FirstScene);

		ConcurrentQueue<string> piped = new ConcurrentQueue<string>();
		if (Console.IsInputRedirected)
		{
			new Thread(() => { string line; while ((line = Console.ReadLine()) != null) piped.Enqueue(line.Trim()); piped.Enqueue("quit"); }) { IsBackground = true }.Start();
		}

		Stopwatch clock = Stopwatch.StartNew();
		long frame = 0;
		double waitUntil = 0;
		while (!StandIn.QuitRequested)
		{
			if (Console.IsInputRedirected)
			{
				string line;
				while (clock.Elapsed.TotalSeconds >= waitUntil && piped.TryDequeue(out line))
				{
					if (line.StartsWith("wait ")) waitUntil = clock.Elapsed.TotalSeconds + double.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture);
					else if (line.StartsWith("click ")) GUI.StandInClick(line.Substring(6));
					else if (line == "quit") StandIn.QuitRequested = true;
					else if (line.Length > 0) StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), line, true));
				}
			}
			else
			{
				while (Console.KeyAvailable) StandIn.PressKey(ToKeyCode(Console.ReadKey(true)));
			}
			StandIn.Step();
			frame++;
			int ahead = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
			if (ahead > 0) Thread.Sleep(ahead);
		}
	}

	static KeyCode ToKeyCode(ConsoleKeyInfo key)
	{
		switch (key.Key)
		{
			case ConsoleKey.Enter: return KeyCode.Return;
			case ConsoleKey.Spacebar: return KeyCode.Space;
		}
		if (key.Key >= ConsoleKey.D0 && key.Key <= ConsoleKey.D9) return KeyCode.Alpha0 + (key.Key - ConsoleKey.D0);
		KeyCode code;
		return Enum.TryParse(key.Key.ToString(), out code) ? code : KeyCode.None;
	}
}
