using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine with its own PlayerPrefs folder, and boots the track
/// scene through the start's own scene builder as the start does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter _console = Console.Out;

	protected GameTest()
	{
		StandIn.Reset();
		StandIn.PlayerPrefsFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		EventConfig._Testing = true;
		EventConfig._Track = null;
		EventConfig._Reverse = false;
		Console.SetOut(TextWriter.Synchronized(Log));
	}

	protected void Boot(int frames = 400)
	{
		TrackScene.Register();
		SceneManager.LoadScene(TrackScene.FirstScene);
		StandIn.Step(frames);
	}

	protected void Press(KeyCode key, int frames = 30)
	{
		StandIn.PressKey(key);
		StandIn.Step(frames);
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		StandIn.Reset();
	}
}
