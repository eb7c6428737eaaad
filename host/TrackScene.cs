// Builds a track scene as its Unity scene file would hold it, with only the objects the code looks
// for: the scene singletons, the TV remote's AndroidRemoteCustomController, the FabricSpringBoard
// (loads the audio prefab), the CheatSystem debug menu (F1), TrackSceneHelper (debug
// game mode Boot) and a Track with a small closed spline, 8 grid slots, ground and a camera for
// each direction.
using UnityEngine;

public static class TrackScene
{
	public static string FirstScene { get { return Tracks.Instance._Tracks[0]._Scene; } }

	public static void Register()
	{
		foreach (TrackData track in Tracks.Instance.AllTrack)
		{
			if (track) StandIn.RegisterScene(track._Scene, Build);
		}
	}

	public static void Build()
	{
		new GameObject("ControllerManager", typeof(ControllerManager));
		new GameObject("NetworkControllerServer", typeof(NetworkControllerServer));
		new GameObject("BackButton", typeof(BackButton));
		new GameObject("PauseScreenController", typeof(PauseScreenController));
		// Kept across scene loads (DontDestroyOnLoad), so only the first scene makes it.
		if (!AchievementController.IsInitialised) new GameObject("AchievementController", typeof(AchievementController));
		new GameObject("SelectionChangeTrigger", typeof(SelectionChangeTrigger));
		new GameObject("TrackColourMap", typeof(TrackColourMap));
		new GameObject("AndroidRemoteCustomController", typeof(AndroidRemoteCustomController));
		new GameObject("FabricSpringBoard", typeof(FabricSpringBoard));
		new GameObject("CheatSystem", typeof(CheatSystem));

		Track track = new GameObject("Track").AddComponent<Track>();
		track._Forward = Direction(track.transform, false);
		track._Reverse = Direction(track.transform, true);
		track._GameCamera = track._Forward._GameCamera;
		track._MainMenuCameras = new GameObject("MainMenuCameras").AddComponent<Timeline>();
		track._MainMenuCameras.transform.SetParent(track.transform, false);
		// In an event Track parks the menu sweep at its "Safe" label.
		track._MainMenuCameras._Labels = new System.Collections.Generic.List<Timeline.Label> { new Timeline.Label("Safe", 0f) };
		track._ImageBackground = new GameObject("ImageBackground");
		track._ImageBackground.transform.SetParent(track.transform, false);

		TrackSceneHelper helper = new GameObject("TrackSceneHelper").AddComponent<TrackSceneHelper>();
		helper._DebugGameMode = new EnumDebugVariable { _Value = (int)GameMode.Boot };
		// GAME_RECORDINGS=1: car recordings on, recorded from the player's car, as the scene's inspector would set them.
		if (System.Environment.GetEnvironmentVariable("GAME_RECORDINGS") == "1")
		{
			helper._UseRecordings = new BoolDebugVariable { _Value = true };
			helper._RecordFromPlayer = true;
		}
	}

	// A ring of nodes (radius 40, 12 nodes) with the start line at node 0; the reverse direction
	// runs the other way round.
	static Track.TrackInfo Direction(Transform parent, bool reverse)
	{
		const int nodeCount = 12;
		const float radius = 40f;
		Track.TrackInfo info = new Track.TrackInfo();
		info._TrackSpline = Child(parent, reverse ? "ReverseSpline" : "ForwardSpline").AddComponent<TrackSpline>();
		for (int i = 0; i < nodeCount; i++)
		{
			float angle = (reverse ? -i : i) * Mathf.PI * 2f / nodeCount;
			TrackSplineNode node = Child(info._TrackSpline.transform, "TrackNode" + i.ToString("d3")).AddComponent<TrackSplineNode>();
			node.index = i;
			node.transform.position = new Vector3(Mathf.Sin(angle) * radius, 0f, Mathf.Cos(angle) * radius);
			node.transform.localScale = new Vector3(6f, 2f, 1f);
			info._TrackSpline.trackNodes.Add(node);
		}
		for (int i = 0; i < nodeCount; i++)
		{
			info._TrackSpline.trackNodes[i].previousNode = info._TrackSpline.trackNodes[(i + nodeCount - 1) % nodeCount];
			info._TrackSpline.trackNodes[i].nextNode = info._TrackSpline.trackNodes[(i + 1) % nodeCount];
		}
		foreach (TrackSplineNode node in info._TrackSpline.trackNodes) node.UpdateNodePositions();
		info._TrackSpline.CalculateLapLength();

		// Grid slots in pairs behind the start line, facing along the track.
		info._Grid = Child(parent, reverse ? "ReverseGrid" : "ForwardGrid");
		TrackSplineNode start = info._TrackSpline.trackNodes[0];
		for (int i = 0; i < 8; i++)
		{
			GridSlot slot = Child(info._Grid.transform, "GridSlot" + i).AddComponent<GridSlot>();
			slot.gridSlotIndex = i;
			slot.reverse = reverse;
			slot.transform.position = start.nodePos - start.tangent * (2f + 3f * (i / 2)) + Vector3.Cross(start.tangent, Vector3.up) * (i % 2 == 0 ? 1.5f : -1.5f);
			slot.transform.rotation = Quaternion.LookRotation(start.tangent);
		}

		info._Collision = Child(parent, reverse ? "ReverseCollision" : "ForwardCollision");
		BoxCollider ground = info._Collision.AddComponent<BoxCollider>();
		ground.center = new Vector3(0f, -0.5f, 0f);
		ground.size = new Vector3(2f * radius + 20f, 1f, 2f * radius + 20f);

		info._GameCamera = Child(parent, reverse ? "ReverseCamera" : "ForwardCamera").AddComponent<WholeTrackCameraV3>();
		info._Timelines = new Timeline[0];
		return info;
	}

	static GameObject Child(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go;
	}
}
