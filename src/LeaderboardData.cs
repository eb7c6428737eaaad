using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaderboard data.
/// </summary>
public class LeaderboardData : SingletonAsset<LeaderboardData> {
	#region Inner classes

	/// <summary>
	/// Built-in leaderboard record defining leaderboard's identifiers.
	/// </summary>
	[Serializable]
	public class Leaderboard {
		/// <summary>
		/// The leaderboard name.
		/// This identifier will be probably used by
		/// developers in their code.
		/// </summary>
		public string _LeaderboardName;

		/// <summary>
		/// The game center leadeboard ID. Not used.
		/// </summary>
		public string _GameCenterID;

		/// <summary>
		/// The play services leaderboard identifier.
		/// Used when submitting scores.
		/// </summary>
		public string _PlayServicesID;
	}

	#endregion

	#region Public api fields

	public Leaderboard[] _Leaderboards;

	#endregion

	#region Private fields

	private Dictionary<string, Leaderboard> _leaderboardLookup;

	#endregion

	#region Getters

	private Dictionary<string, Leaderboard> LeaderboardLookup {
		get {
			// Built once on first access, so later edits to _Leaderboards are not seen by the
			// lookup.
			if (_leaderboardLookup == null) {
				_leaderboardLookup = new Dictionary<string, Leaderboard>();
				for (int i = 0; i < _Leaderboards.Length; i++) {
					// Indexer assignment, not Add, so a duplicate name keeps the later entry
					// instead of throwing; a null name throws.
					_leaderboardLookup[_Leaderboards[i]._LeaderboardName] = _Leaderboards[i];
				}
			}
			return _leaderboardLookup;
		}
	}

	#endregion
		
	#region Public methods
	
	/// <summary>
	/// An unknown leaderboard name throws KeyNotFoundException; only the play services ID is
	/// submitted.
	/// </summary>
	public void SubmitScoreToLeaderboard(long score, string leaderboard) {
		string leaderboardID = string.Empty;

		//Currently only play services supported
		leaderboardID = LeaderboardLookup[leaderboard]._PlayServicesID;

		PlatformServiceConnection.Instance.SubmitScore(score, leaderboardID);
	}
    #endregion
}
