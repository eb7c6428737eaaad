/*
 * Picks a graphics quality level once at startup from the device model, and keeps this object
 * alive across scene loads. Devices whose model contains "NVIDIA" get the level named "NVIDIA".
 * "Amazon AFTM" models, or any device where the debug flag is set, get the "FireStick" level, a
 * lower fullscreen resolution and LowQualityEnabled. That flag cuts MaxNumberOfPlayers from 8 to
 * _LowQualityMaxPlayers. If no level name matches, the current level is left as it is.
 */
using UnityEngine;

public class QualityManager : PrefabSingleton<QualityManager>
{
	public BoolDebugVariable _DebugLowQuality;
	public int _LowResX = 1280;
	public int _LowResY = 720;
	public int _LowQualityMaxPlayers = 4;
	
	public bool LowQualityEnabled
	{
		get; private set;
	}
	
	/// <summary>
	/// LowQualityEnabled is set true only in Awake, so this value is fixed after startup.
	/// </summary>
	public int MaxNumberOfPlayers
	{
		get
		{
			return LowQualityEnabled ? _LowQualityMaxPlayers : 8;
		}
	}
	
	void Awake()
	{
		Debug.Log("Device Model:" + SystemInfo.deviceModel);
		Debug.Log("Device Name:" + SystemInfo.deviceName);
		Debug.Log("Device Type:" + SystemInfo.deviceType);
		DontDestroyOnLoad(gameObject);
		
		// Find quality level
		if (SystemInfo.deviceModel.Contains("NVIDIA"))
		{
			for (int i = 0; i < QualitySettings.names.Length; ++i)
			{
				if (QualitySettings.names[i] == "NVIDIA")
				{
					Debug.Log("Setting High Quality Level");
					QualitySettings.SetQualityLevel(i, true);
					return;
				}
			}
		}
		else if (SystemInfo.deviceModel.Contains("Amazon AFTM"))
		{
			for (int i = 0; i < QualitySettings.names.Length; ++i)
			{
				if (QualitySettings.names[i] == "FireStick")
				{
					Debug.Log("Setting Low Quality Level");
					Screen.SetResolution(_LowResX, _LowResY, true);
					QualitySettings.SetQualityLevel(i, true);
					LowQualityEnabled = true;
					return;
				}
			}
		}
		// This check is reached only when neither device branch returned. An NVIDIA device that
		// has an "NVIDIA" level therefore ignores the debug flag.
		if ( _DebugLowQuality.Value )
		{
			for (int i = 0; i < QualitySettings.names.Length; ++i)
			{
				if (QualitySettings.names[i] == "FireStick")
				{
					Debug.Log("Setting Low Quality Level");
					Screen.SetResolution(_LowResX, _LowResY, true);
					QualitySettings.SetQualityLevel(i, true);
					LowQualityEnabled = true;
					return;
				}
			}
		}
	}
}
