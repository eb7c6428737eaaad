/*
 * Describes a selectable track. It derives and caches an asset name from the scene name plus
 * "_Reverse" for reversed tracks, and a leaderboard key with a "BL_" prefix. For example, scene
 * "Canyon" reversed gives "BL_Canyon_Reverse".
 */
using UnityEngine;

public class TrackData : ScriptableObject 
{
	public string _Name;
	public string _Description;
	public Texture2D _Graphic;
	public string _Scene;
	public bool	_Reverse;


	public float _DefaultBestLap = 20.15f;

	string _assetName = string.Empty;

	string _leaderboardKey;

	public string AssetName
	{
		get
		{
			// Both names are built on the first read and reused while non-empty.
			if(string.IsNullOrEmpty(_assetName))
			{
				_assetName = _Scene; 
				if(_Reverse)
				{
					_assetName += "_Reverse";
				}
			}
			return _assetName;
		}
	}

	public string LeaderboardKey
	{
		get
		{
			if(string.IsNullOrEmpty(_leaderboardKey))
			{
				_leaderboardKey = "BL_" + AssetName;
			}
			return _leaderboardKey;
		}
	}
}
