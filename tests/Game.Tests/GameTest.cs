using System;
using System.IO;
using System.Linq;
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
	protected readonly StringWriter Log = new LogWriter();
	readonly TextWriter _console = Console.Out;

	// Other threads (the REST client's) log too: reading takes the lock that the synchronized writer holds while writing.
	sealed class LogWriter : StringWriter
	{
		internal TextWriter Synced;
		public override string ToString() { lock (Synced) return base.ToString(); }
	}

	protected GameTest()
	{
		StandIn.PlayerPrefsFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Restart(0);
		Console.SetOut(((LogWriter)Log).Synced = TextWriter.Synchronized(Log));
	}

	/// <summary>
	/// The program started again on the same PlayerPrefs: a fresh engine, and the saved games
	/// (plain singletons that live as long as the program) read again; then Boot(frames).
	/// </summary>
	protected void Restart(int frames = 400)
	{
		StandIn.Reset();
		foreach (Type saved in new[] { typeof(SelfInstantiatingSingleton<GameStats>), typeof(SelfInstantiatingSingleton<AchievementsSaveGame>) })
			saved.GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		EventConfig._Testing = true;
		EventConfig._Track = null;
		EventConfig._Reverse = false;
		if (frames > 0) Boot(frames);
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

	// Boots to the main menu, closes the first-run help and joins Keyboard1 ("/") and Keyboard2 (Space).
	protected void BootAndJoinTwoKeyboards()
	{
		Boot(120);
		Press(KeyCode.Escape);
		Press(KeyCode.Slash, 5);
		Press(KeyCode.Space, 5);
	}

	// Opens track select with the mode and laps set as the lobby sets them; the first track is selected.
	protected void OpenTrackSelect(GameMode mode, int laps)
	{
		EventConfig._GameMode = mode;
		EventConfig._NumberOfLaps = laps;
		UIScreenController.Instance.DoTransition("TrackSelect");
		StandIn.Step(30);
	}

	protected static Car[] PlayerCars { get { return PlayerManager.Instance.ConnectedPlayers.Select(p => p._Car).ToArray(); } }

	// The track scene opened on its own (testing mode), its helper set as a scene's inspector sets it;
	// later loads of the scene build it the same way.
	protected void BootTrackScene(Action<TrackSceneHelper> inspector, int frames)
	{
		TrackScene.Register();
		StandIn.RegisterScene(TrackScene.FirstScene, () =>
		{
			TrackScene.Build();
			inspector(UnityEngine.Object.FindObjectOfType<TrackSceneHelper>());
		});
		SceneManager.LoadScene(TrackScene.FirstScene);
		StandIn.Step(frames);
	}

	// The track scene opened on its own as a two-lap race of the debug players.
	protected void BootRace(int debugPlayers, int frames)
	{
		EventConfig._NumberOfLaps = 2;
		BootTrackScene(helper =>
		{
			helper._DebugGameMode._Value = (int)GameMode.Race;
			helper._DebugNumberOfPlayers = new IntDebugVariable { _Value = debugPlayers };
		}, frames);
	}

	// What the physics would do on a real track: puts the car s metres along the active spline,
	// facing along it.
	protected static void Place(Car car, float s)
	{
		TrackSpline spline = Track.Instance.ActiveTrackSpline;
		s = Mathf.Repeat(s, spline.lapLength);
		TrackSplineNode node = spline.trackNodes.Last(n => n.distance <= s);
		car.transform.position = Vector3.Lerp(node.nodePos, node.nextNode.nodePos, (s - node.distance) / node.length);
		car.transform.rotation = Quaternion.LookRotation(node.tangent);
		car.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	// Moves each car along the spline by its own metres per frame until done says stop.
	protected static void Drive(Car[] cars, float[] perFrame, int maxFrames, Func<bool> done)
	{
		float[] s = cars.Select(c => c.TotalRaceDistance).ToArray();
		for (int f = 0; f < maxFrames && !done(); f++)
		{
			for (int i = 0; i < cars.Length; i++) { s[i] += perFrame[i]; Place(cars[i], s[i]); }
			StandIn.Step();
		}
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		StandIn.Reset();
	}
}
