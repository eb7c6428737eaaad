/*
 * Sets up a track scene in Awake. It enables core services, applies debug settings when
 * EventConfig._Testing is set, spawns the camera and audio, and starts the logic for the current
 * game mode. Update shows the Help screen the first time the main menu is idle. It also mirrors
 * the recording frame counter. CarCreated attaches a CarRecorder to each new car whose grid slot
 * records or has frames to play back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Performs all setup required for a track to work.
/// This should be put in the scene for any track that is to work.
/// </summary>
public class TrackSceneHelper : SceneSingleton<TrackSceneHelper>
{
	#region Creation Variables

	public IntDebugVariable _DebugNumberOfPlayers;

	[EnumDebugVariable(typeof(GameMode))]
	public EnumDebugVariable _DebugGameMode;

	public BoolDebugVariable _DisableAI;

	public BoolDebugVariable _ForceShowHelp;

	public BoolDebugVariable _ShowPerformanceInformation;

	public BoolDebugVariable _DebugReverse;

	public bool _RecordFromPlayer;
	public int _PlayerStartIndex;

	public BoolDebugVariable _UseRecordings;
	public bool _Loop;
	public int _StartFrame = 0;
	public int _EndFrame = 120;
	[ReadOnly]
	public int _CurrentFrame;

	/// <summary>
	/// True once the Help screen has been shown. A PlayerPrefs value of 2 under "SeenHelp" means it
	/// was shown in an earlier run.
	/// </summary>
	private bool _seenHelp;

	private List<CarRecorder> _carRecorders = new List<CarRecorder>();

	#endregion

	#region Instance Methods

	#region Unity Methods

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		_seenHelp = PlayerPrefs.GetInt("SeenHelp") == 2;
		if (_ForceShowHelp.Value)
		{
			_seenHelp = false;
		}

		// Enable required services.
		EventSystemPrefab.Instance.enabled = true;
		PlayerManager.Instance.enabled = true;
		Notifications.Instance.enabled = true;

		#region GameAnalytics tracking

		// Runs before the testing block picks a track, so it fires only when a track was chosen
		// earlier. An example event name is "EventStarted:Race:" plus the track's asset name, sent
		// with the connected player count.
		if(EventConfig._Track)
		{
			GameAnalyticsSDK.Events.GA_Design.NewEvent("EventStarted:" + EventConfig._GameMode + ":" + EventConfig._Track.AssetName, PlayerManager.Instance.ConnectedPlayers.Count);
			GameAnalyticsSDK.Events.GA_Design.NewEvent("ReplaceRemote:" + RemoteToggle.ReplaceRemote);
		}

		#endregion

		// Automatically initialise
		if (EventConfig._Testing)
		{
			// Testing uses the debug mode and direction instead of those chosen in menus.
			EventConfig._GameMode = _DebugGameMode.Value<GameMode>();
			// This only turns reverse on. A false debug value keeps the direction already in
			// EventConfig.
			if (_DebugReverse.Value)
			{
				EventConfig._Reverse = true;
			}
			// Comes after the reverse flag is set so the track uses the chosen direction.
			Track.Instance.UpdateTrackDirection();

			PlayerManager.Instance.DebugAddPlayers(_DebugNumberOfPlayers.Value);
		
			// Finds the track whose scene is the active one, in the chosen direction.
			for (int i = 0; i < Tracks.Instance.AllTrack.Count; i++)
			{
				if (Tracks.Instance.AllTrack[i] != null)
				{
					// The match also needs the direction, so the forward and reverse entries for
					// the same scene are told apart. If several match, the last one wins.
					if (Tracks.Instance.AllTrack[i]._Scene == UnityEngine.SceneManagement.SceneManager.GetActiveScene().name && Tracks.Instance.AllTrack[i]._Reverse == EventConfig._Reverse)
					{
						EventConfig._Track = Tracks.Instance.AllTrack[i];
					}
				}
			}

			if (EventConfig._GameMode == GameMode.Practice)
			{
				PracticeEventLogic.Instance.SetPlayerStartPosition(_PlayerStartIndex);
			}

			// AI starts a frame later through TurnOnAI, after the debug players have been added.
			if (!_DisableAI.Value)
			{
				StartCoroutine(TurnOnAI());
			}
		}

		GameObjectUtils.Instantiate(Resources.Load("CameraManager") as GameObject);

		UIScreenController.Instance.enabled = true;
		LeaderboardController.Instance.enabled = true;


		// The mode chosen for this scene is frozen here. Later menu changes to _GameMode do not
		// alter _ActiveGameMode.
		EventConfig._ActiveGameMode = EventConfig._GameMode;

		switch (EventConfig._GameMode)
		{
		case GameMode.Practice:
			PracticeEventLogic.Instance.enabled = true;
			EventConfig._GameState = GameState.InEvent;
			break;
		case GameMode.Race:
			RaceEventLogic.Instance.enabled = true;
			RaceResults.Instance.enabled = true;
			EventConfig._GameState = GameState.InEvent;
			break;
		case GameMode.Boot:
			// Boot mode starts in PreEvent and opens the main menu instead of an event.
			UIScreenController.Instance.LoadScreen("MainMenu");
			UIScreenController.Instance.SetStartScreen("MainMenu");
			EventConfig._GameState = GameState.PreEvent;
			break;
		}


		Debug.Log("Number of player: " + Rewired.ReInput.players.playerCount);

		if (NetworkControllerServer.IsInitialised)
		{
			NetworkControllerServer.Instance.UpdateGameState();		
		}
			
		// Audio is loaded only when no audio manager exists yet, so a manager kept from an earlier
		// scene is not duplicated.
		if (Fabric.GetFabricManager.Instance() == null)
		{
			Debug.Log("Load Audio Prefab");
			Instantiate(Resources.Load("Audio"));
		}

		this.gameObject.AddComponent<AudioListener>();
	}

	private void Update()
	{
		// Help opens only on the main menu, with no transition running and a UI element selected.
		// That element is stored in SetSelectedUI._PreviousSelected first.
		if (UIScreenController.Instance.CurrentScreenKey == "MainMenu" && _seenHelp == false && UIScreenController.Instance.AnyTransitionActive() == false && EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject)
		{
			Debug.Log("Setting Previous Selected: " + EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject);
			SetSelectedUI._PreviousSelected = EventSystemPrefab.Instance._EventSystem.currentSelectedGameObject;

			UIScreenController.Instance.DoTransition("Help");
			// Storing 2 makes later runs start with _seenHelp true, unless _ForceShowHelp is set.
			PlayerPrefs.SetInt("SeenHelp", 2);
			_seenHelp = true;
		}

		// Mirrors the first recorder's frame into the read-only _CurrentFrame for display.
		if (_UseRecordings.Value && _carRecorders.Count > 0)
		{
			_CurrentFrame = _carRecorders[0].CurrentFrame;
		}
}

	#endregion

	/// <summary>
	/// The car has been created before the game starts.
	/// </summary>
	/// <param name="car">Car.</param>
	/// <param name="gridSlot">Grid slot.</param>
	public void CarCreated(Car car, int gridSlot)
	{
		if (_UseRecordings.Value == false)
		{
			return;
		}

		// One entry per grid slot: the player's slot records, the others play back what they hold.
		CarRecorderData recordings = Resources.Load("CarRecorderData") as CarRecorderData;
		// Only the player's grid slot records, and only when _RecordFromPlayer is set. Every other
		// slot plays back.
		bool record = _RecordFromPlayer && gridSlot == _PlayerStartIndex;
		// Playback slots with no stored frames get no recorder.
		if (!record && recordings._CarFrames[gridSlot]._Frames.Count == 0)
		{
			return;
		}
		if (record)
		{
			// Recording starts from an empty frame set for that slot.
			recordings._CarFrames[gridSlot] = new CarRecorderData.CarFrames();
		}
		CarRecorder recorder = car.gameObject.AddComponent<CarRecorder>();
		recorder._LeftWheel = car._CarController.rearLeftWheel;
		recorder._RightWheel = car._CarController.rearRightWheel;
		recorder._PlayBack = !record;
		recorder._Loop = _Loop;
		recorder._StartFrame = _StartFrame;
		recorder._EndFrame = _EndFrame;
		// Each slot's recorder uses its own entry in the loaded recorder data, indexed by grid
		// slot.
		recorder.Frames = recordings._CarFrames[gridSlot];
		_carRecorders.Add(recorder);
	}

	#endregion

	#region Coroutine Methods

	/// <summary>
	/// Waits then turns on AI.
	/// </summary>
	/// <returns>The on AI.</returns>
	private IEnumerator TurnOnAI()
	{
		// Wait until the end of the frame to start up the AI.
		yield return new WaitForEndOfFrame();

		foreach (Player player in PlayerManager.Instance.ConnectedPlayers)
		{
			// Player number 0 is left without AI, along with any player who has no car.
			if (player.HasCar && player._PlayerNumber != 0)
			{
				player._Car.GetComponent<CarAI>().enabled = true;
			}
		}
	}

	#endregion
}
