/*
 * On Awake, sends each track's stored best lap to LeaderboardData in milliseconds. GetBestLap
 * returns the stored time, or the track's default when none is stored. SetBestLap saves a time and
 * submits it.
 */
using UnityEngine;

public class LeaderboardController : LazilyCreatedSceneSingleton<LeaderboardController>
{
	protected void Awake()
	{
		for( int i = 0; i < Tracks.Instance.AllTrack.Count; i++ )
		{
			// Null entries in the track list are skipped.
			if( !Tracks.Instance.AllTrack[i] )
				continue;
			
			string track = Tracks.Instance.AllTrack[i].AssetName;

			// GetFloat returns 0 for a missing key, so tracks with no stored lap are not
			// submitted.
			float bestLapTime = PlayerPrefs.GetFloat( Tracks.Instance.AllTrack[i].LeaderboardKey );
			
			if( bestLapTime > 0.0f )
			{
				// For example, 62.3456 s becomes 62345 ms; the cast truncates.
				long millisecondTime = (long)(bestLapTime * 1000); //convert seconds to ms
				
				LeaderboardData.Instance.SubmitScoreToLeaderboard( millisecondTime, track );
			}    
		}
	}
	
	string GetTrackKey( string track )
	{
		return "BL_" + track;
	}

	public float GetBestLap( string trackName )
	{
		TrackData track = Tracks.Instance.GetTrack( trackName );
		
		if( PlayerPrefs.HasKey( track.LeaderboardKey ) )
		{
			return PlayerPrefs.GetFloat( track.LeaderboardKey ); 
		}

		return track._DefaultBestLap;
	}
	
	public void SetBestLap( string track, float time )
	{
		PlayerPrefs.SetFloat( GetTrackKey( track ), time );
		
		long millisecondTime = (long)(time * 1000); //convert seconds to ms
		
		LeaderboardData.Instance.SubmitScoreToLeaderboard( millisecondTime, track );
	}
	
	public void UpdateLeaderboardScores()
	{
	}
}
