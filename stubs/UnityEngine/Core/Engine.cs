// Stand-in for Unity's Time, Debug, Application, Screen, SystemInfo and QualitySettings (UnityEngine).
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Time
	{
		internal static double clock, unscaledClock, fixedClock, delta;
		internal static bool inFixed;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : (float)delta; } }
		public static float time { get { return (float)(inFixed ? fixedClock : clock); } }
		public static float unscaledTime { get { return (float)unscaledClock; } }
		/// <summary>
		/// This only advances when a frame advances, so it stays fixed within a frame; Unity's
		/// keeps counting real time.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledClock; } }

		internal static void Advance(double dt)
		{
			frameCount++;
			delta = dt * timeScale;
			unscaledClock += dt;
			clock += delta;
		}
		internal static void Reset()
		{
			clock = unscaledClock = fixedClock = delta = 0;
			frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; inFixed = false;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		/// <summary>
		/// This draws nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform
		{
			get
			{
				return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
					: RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}
		public static NetworkReachability internetReachability
		{
			get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		/// <summary>
		/// This only logs, sends OnApplicationQuit once and sets the flag, and the process keeps
		/// running; Unity's player exits.
		/// </summary>
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (StandIn.QuitRequested) return;
			StandIn.QuitRequested = true;
			foreach (var o in Object.FindObjectsOfType<MonoBehaviour>()) Messages.Call(o, "OnApplicationQuit");
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		/// <summary>
		/// The fullscreen flag is ignored here.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width; Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return StandIn.DeviceModel; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public static class QualitySettings
	{
		static int level = 3;
		// Unity's default levels, then the game's own two that QualityManager looks up by name.
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra", "FireStick", "NVIDIA" };
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
