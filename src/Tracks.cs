using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asset holding the forward and reverse track lists. It offers a combined list and lookup by asset
/// name.
/// </summary>
public class Tracks : SingletonAsset<Tracks>
{
	public TrackData[] _Tracks;
	public TrackData[] _ReverseTracks;

	private List<TrackData> _allTracks;

	public List<TrackData> AllTrack
	{
		get
		{
			// The cache is rebuilt when its size differs from the two arrays combined: forward
			// entries first, then reverse. 5 forward and 5 reverse tracks give 10 entries.
			if (_allTracks == null || _allTracks.Count != _Tracks.Length + _ReverseTracks.Length)
			{
				_allTracks = new List<TrackData>();
				_allTracks.AddRange(_Tracks);
				_allTracks.AddRange(_ReverseTracks);
			}

			return _allTracks;
		}
	}

	public TrackData GetTrack(string track)
	{
		for (int i = 0; i < AllTrack.Count; i++)
		{
			// Null entries are skipped. The first match by AssetName wins, and null is returned
			// when nothing matches.
			if (AllTrack[i] && AllTrack[i].AssetName == track)
			{
				return AllTrack[i];
			}
		}
		return null;
	}
}
