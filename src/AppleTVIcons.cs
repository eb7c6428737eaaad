/*
 * Asset data: one dashboard texture plus, per leaderboard, a name, an id and a stack of layered
 * textures.
 */
using UnityEngine;

public class AppleTVIcons : ScriptableObject
{
	[System.Serializable]
	public class LeaderboardIcon
	{
		public string _Name;
		public string _LeaderboardId;
		public Texture2D[] _ImageStack;
	}

	public Texture2D 	_GameCenterDashboard;
	public LeaderboardIcon[] _LeaderboardIcons;
}
