/*
 * Tests RemoteInput, which accepts a device on TCP port 7654, reads tagged messages on its own
 * thread and publishes them on Update: a camera texture, gyroscope values and acceleration events.
 * The device side writes each tag as a BinaryWriter string followed by floats, or for CAM by
 * width, height, byte count and RGB bytes, and Update is called each frame until the expected
 * values appear. The file also tests the Android TV remote's buttons on the Rewired system player.
 * It also tests asset references whose loads last until each holder disposes them, and
 * CarRecorder, which records a player's car into a data asset and plays it back in a later
 * practice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Rewired;
using UnityEngine;
using Xunit;

/// <summary>
/// The remote device stream (RemoteInput), the TV remote (AndroidRemoteCustomController),
/// asset references (AssetRef, InstantiatedAsset, ManagedAssets) and car record/replay (CarRecorder).
/// </summary>
public class RemoteTests : GameTest
{
	// The device side of RemoteInput: connects to the listen address and writes the tagged messages.
	static TcpClient Device(string ip)
	{
		// The listener comes up asynchronously, so connecting is retried every 20 ms, and the last
		// SocketException is rethrown on the 101st attempt.
		for (int i = 0; ; i++)
		{
			try { return new TcpClient(ip, 7654); }
			catch (SocketException) { if (i == 100) throw; Thread.Sleep(20); }
		}
	}

	static void Send(BinaryWriter w, string tag, params float[] values)
	{
		w.Write(tag);
		foreach (float v in values) w.Write(v);
		w.Flush();
	}

	// Runs frames with the owner's Update until the condition holds (the stream is read on a thread).
	static void UpdateUntil(RemoteInput remote, List<RemoteInput.AccelerationEvent> events, Func<bool> done)
	{
		for (int i = 0; i < 200 && !done(); i++)
		{
			Thread.Sleep(10);
			StandIn.Step();
			remote.Update();
			events.AddRange(remote.AccelerationEvents);
		}
	}

	[Fact]
	public void RemoteInputTurnsDeviceMessagesIntoTextureGyroAndAccelerationAndDisposeEndsIt()
	{
		var events = new List<RemoteInput.AccelerationEvent>();
		RemoteInput remote = new RemoteInput();
		using (TcpClient device = Device("127.0.0.1"))
		{
			BinaryWriter w = new BinaryWriter(device.GetStream());
			// A CAM message gives a 2 by 1 image of 6 bytes, one red and one blue RGB pixel, which
			// read back with alpha 255.
			w.Write("CAM"); w.Write(2); w.Write(1); w.Write(6); w.Write(new byte[] { 255, 0, 0, 0, 0, 255 });
			// The 13 floats are the attitude quaternion, the rotation rate, the unbiased rotation
			// rate and gravity, in that order.
			Send(w, "GYRO", 0f, 0.7071f, 0f, 0.7071f, 1f, 2f, 3f, 4f, 5f, 6f, 0f, -1f, 0f);
			// Each ACCEL message is a delta time followed by x, y and z.
			Send(w, "ACCEL", 0.02f, 0.1f, 0.2f, -1f);
			Send(w, "ACCEL", 0.03f, 0f, 0f, -2f);
			// Polling stops once the texture index has advanced and both acceleration events have
			// come out of Update, or after 200 frames.
			UpdateUntil(remote, events, () => remote.CurrentIndex > 0 && events.Count == 2);

			Assert.True(remote.IsConnected);
			Texture2D texture = (Texture2D)remote.Texture;
			Assert.Equal(new Vector2(2, 1), new Vector2(texture.width, texture.height));
			Assert.Equal(new Color32(255, 0, 0, 255), remote._RawWebCamTextureData[0]);
			Assert.Equal(Color.blue, texture.GetPixel(1, 0));
			Assert.Equal(new Quaternion(0f, 0.7071f, 0f, 0.7071f), remote.GyroscopeAttitude);
			Assert.Equal(new Vector3(1, 2, 3), remote.GyroscopeRotationRate);
			Assert.Equal(new Vector3(4, 5, 6), remote.GyroscopeRotationRateUnbiased);
			Assert.Equal(new Vector3(0, -1, 0), remote.GyroscopeGravity);
			Assert.Equal(new Vector3(0.1f, 0.2f, -1f), events[0].acceleration);
			Assert.Equal(0.03f, events[1].deltaTime);

			// Dispose closes the device's connection (the reading thread ends) without an error line.
			remote.Dispose();
			device.GetStream().ReadTimeout = 2000;
			// A read returning 0 bytes means the remote side closed the connection.
			Assert.Equal(0, device.GetStream().Read(new byte[1], 0, 1));
		}
		// The short sleep lets the reading thread finish logging before the log is checked.
		Thread.Sleep(50);
		Assert.Contains("Remote input connected", Log.ToString());
		Assert.DoesNotContain("Remote input stopped", Log.ToString());
	}

	[Fact]
	public void RemoteInputListensOnTheSetAddressAndADeviceLeavingMidFrameLetsTheNextOneConnect()
	{
		Environment.SetEnvironmentVariable("REMOTE_INPUT_IP", "127.0.0.2");
		try
		{
			RemoteInput remote = new RemoteInput();
			var events = new List<RemoteInput.AccelerationEvent>();
			using (TcpClient device = Device("127.0.0.2"))
			{
				BinaryWriter w = new BinaryWriter(device.GetStream());
				Send(w, "GYRO", 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, -1f);
				UpdateUntil(remote, events, () => remote.GyroscopeGravity.z == -1f);
				Assert.Equal(new Vector3(0, 0, -1), remote.GyroscopeGravity);
				// The CAM header announces 6 bytes but only 3 are sent before the device closes,
				// so the connection ends in the middle of a message.
				w.Write("CAM"); w.Write(2); w.Write(1); w.Write(6); w.Write(new byte[] { 255, 0, 0 });
				w.Flush();
			}
			for (int i = 0; i < 100 && remote.IsConnected; i++) Thread.Sleep(20);
			Assert.False(remote.IsConnected);
			// After the broken device, a new device on the same address is accepted and its
			// gravity arrives.
			using (TcpClient device = Device("127.0.0.2"))
			{
				Send(new BinaryWriter(device.GetStream()), "GYRO", 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 1f);
				UpdateUntil(remote, events, () => remote.GyroscopeGravity.z == 1f);
				Assert.True(remote.IsConnected);
				Assert.Equal(new Vector3(0, 0, 1), remote.GyroscopeGravity);
			}
			remote.Dispose();
		}
		finally { Environment.SetEnvironmentVariable("REMOTE_INPUT_IP", null); }
	}

	[Fact]
	public void TvRemoteKeysDriveTheAndroidRemoteButtonsOfTheSystemPlayerAndItsCentreKeyClicks()
	{
		Boot(60);
		Assert.Contains("Found CustomController AndroidRemote", Log.ToString());
		Press(KeyCode.JoystickButton0); // closes the first-run help
		Press(KeyCode.JoystickButton0);
		Assert.Equal("Lobby", UIScreenController.Instance.CurrentScreenKey);
		Rewired.Player system = ReInput.players.SystemPlayer;
		CustomController remote = system.controllers.GetControllerWithTag<CustomController>("AndroidRemote");
		// The eight keys map in order to the remote's buttons 0 to 7.
		KeyCode[] keys = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
			KeyCode.JoystickButton0, KeyCode.Escape, KeyCode.Menu, KeyCode.KeypadEnter };
		for (int i = 0; i < keys.Length; i++)
		{
			StandIn.PressKey(keys[i]);
			StandIn.Step(1);
			// In the frame of each key press only its own button reads as held; the 10 frames
			// after release the key before the next one.
			for (int b = 0; b < keys.Length; b++) Assert.Equal(b == i, remote.GetButton(b));
			// The remote's menu key is the system player's Pause (the game's Rewired data).
			Assert.Equal(i == 6, system.GetButtonDown("Pause"));
			StandIn.Step(10);
		}
	}

	[Fact]
	public void AssetRefLoadsByLoadMethodAndInstantiatedAssetReleasesIt()
	{
		var text = new AssetRef<TextAsset>("Rewired/InputData", LoadMethod.Sync, "input");
		TextAsset loaded = null;
		// With LoadMethod.Sync the callback runs before WhenLoaded returns, so loaded is set at
		// once.
		text.WhenLoaded(a => loaded = a);
		Assert.Contains("AndroidRemote", loaded.text);
		text.Dispose();
		Assert.Null(ManagedAssets.GetLoadedAsset(text.ManagedAsset));
		// After Dispose the asset is unloaded and the reference throws on any further WhenLoaded.
		Assert.Throws<InvalidOperationException>(() => text.WhenLoaded(a => { }));

		// A texture is a single asset; a prefab, made of objects and components, is not.
		Assert.Throws<InvalidOperationException>(() => new AssetRef<GameObject>("CameraManager", LoadMethod.Async, "camera"));
		var texture = new AssetRef<Texture>("Art/Flag", LoadMethod.Async, "flag", "art");
		var second = new AssetRef<Texture>("Art/Flag", LoadMethod.Async, "flag");
		GameObject flag = null;
		int calls = 0;
		texture.WhenLoaded(t => { flag = new GameObject(t.name); calls++; });
		second.WhenLoaded(t => calls++);
		// Two references to one texture load asynchronously: neither callback runs at first, and
		// both have run within 3 frames.
		Assert.True(texture.IsLoading);
		Assert.Null(flag);
		StandIn.Step(3);
		Assert.Equal(2, calls);
		Assert.Equal("Flag", flag.name);

		// Setup ties the texture reference to the flag object, so destroying the flag disposes
		// that reference.
		flag.AddComponent<InstantiatedAsset>().Setup(texture);
		UnityEngine.Object.Destroy(flag);
		StandIn.Step();
		Assert.Throws<InvalidOperationException>(() => texture.WhenLoaded(t => { }));
		// The texture stays loaded while the second reference holds it and is unloaded only when
		// that one is disposed.
		Assert.NotNull(ManagedAssets.GetLoadedAsset(second.ManagedAsset));
		second.Dispose();
		Assert.Null(ManagedAssets.GetLoadedAsset(second.ManagedAsset));
	}

	[Fact]
	public void RecordingsRecordThePlayersCarAndAFollowingPracticePlaysThemBackInALoop()
	{
		// Practices whose helper uses recordings from the player's grid slot 1, as a scene's inspector sets it.
		bool recordFromPlayer = true;
		// The lambda reads recordFromPlayer when the helper is set up, so changing the variable
		// later affects the next scene load.
		BootTrackScene(helper =>
		{
			helper._DebugGameMode._Value = (int)GameMode.Practice;
			helper._UseRecordings = new BoolDebugVariable { _Value = true };
			helper._RecordFromPlayer = recordFromPlayer;
			helper._PlayerStartIndex = 1;
			helper._Loop = true;
			helper._StartFrame = 10;
			helper._EndFrame = 20;
		}, 5);
		Press(KeyCode.Slash, 250);
		CarRecorder recorder = PlayerCars[0].GetComponent<CarRecorder>();
		List<CarFrame> frames = recorder.Frames._Frames;
		// The recorder writes straight into the data asset's list for grid slot 1, the same list
		// object.
		Assert.Same(frames, ((CarRecorderData)Resources.Load("CarRecorderData"))._CarFrames[1]._Frames);
		int recorded = frames.Count;
		for (int i = 0; i < 4; i++) { StandIn.PressKey(KeyCode.UpArrow); StandIn.PressKey(KeyCode.LeftArrow); StandIn.Step(5); }
		StandIn.Step(30);
		// 20 frames of Up and Left plus 30 more add between 30 and 50 frames to the recording.
		Assert.InRange(frames.Count - recorded, 30, 50);
		Assert.Contains(frames, f => f._Accel && f._Left && !f._Right && !f._Brake);
		Assert.True(frames[frames.Count - 1]._Position.x > frames[0]._Position.x + 0.5f);

		// The next practice records nothing: the car on slot 1 takes the recorded state in a loop
		// over frames 10..20, and the recorded buttons reach its inputs.
		recordFromPlayer = false;
		UnityEngine.SceneManagement.SceneManager.LoadScene(TrackScene.FirstScene);
		StandIn.Step(1);
		int count = frames.Count;
		StandIn.Step(60);
		Car car = PlayerCars[0];
		recorder = car.GetComponent<CarRecorder>();
		Assert.True(recorder._PlayBack);
		Assert.Same(frames, recorder.Frames._Frames);
		Assert.Equal(count, frames.Count);
		Assert.InRange(recorder.CurrentFrame, 10, 20);
		Assert.Equal(recorder.CurrentFrame, TrackSceneHelper.Instance._CurrentFrame);
		// The frame last applied is the one before CurrentFrame, or frame 20 when playback has
		// just wrapped back to 10.
		CarFrame last = frames[recorder.CurrentFrame == 10 ? 20 : recorder.CurrentFrame - 1];
		Assert.True(Vector3.Distance(last._Position, car.transform.position) < 0.5f);
		CarInputs2D inputs = car.GetComponent<CarInputs2D>();
		// The played-back frame's accelerate and left buttons reach the car's inputs.
		Assert.Equal(last._Accel, inputs._NetworkThrottle);
		Assert.Equal(last._Left, inputs._NetworkLeft);
		Assert.True(recorder._LeftWheel._OverrideDrift);
	}
}
