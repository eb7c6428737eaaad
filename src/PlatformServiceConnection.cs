/*
 * Keeps one Google Play Games connection across scene loads. The first Awake activates the
 * platform and signs in automatically unless the user refused before; any later copy destroys
 * itself. Connect starts Social authentication, waits for its callback to clear isConnecting, then
 * runs the given action. The user's choice is kept in PlayerPrefs: a failed sign-in or Signout
 * marks it as refused. Opening achievements or leaderboards connects first when needed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class PlatformServiceConnection :LazilyCreatedSceneSingleton<PlatformServiceConnection>
{
	bool isAutoConnect = true;
	bool isPlatformSetUp = false;
	
	const string _UserConnectionChoice = "UserConnectionChoice";
	
	public void Awake()
	{
		if( !IsInitialised() || !_instance.isPlatformSetUp )
		{
			_instance = this;

			isPlatformSetUp = true;
			
			DontDestroyOnLoad( gameObject );
			
			GooglePlayGames.PlayGamesPlatform.Activate();
			
			if( !ConnectionRefusedByUser )
			{
				StartCoroutine( Connect( AchievementController.Instance.SyncAchievements ) );
			}
		}else{
			Destroy( gameObject );
		}
	}

	public bool isConnecting
	{
		get;set;
	}

	public bool isConnected 
	{
		get {  return Social.localUser.authenticated; }
	}

	bool ConnectionRefusedByUser
	{
		get{
			// The default of 1 means no choice is stored yet, which counts as not refused.
			return PlayerPrefs.GetInt( _UserConnectionChoice, 1 ) == 0;
		}
		set{
			PlayerPrefs.SetInt( _UserConnectionChoice, value ? 0 : 1 );
		}
	}

	IEnumerator Connect( System.Action connectionResult = null )
	{
		Debug.Log( "Attempting to connect" );
		// When already connecting or connected, the action runs straight away without waiting for
		// any sign-in.
		if( isConnecting || isConnected )
		{
			if( connectionResult != null )
				connectionResult();
			
			yield return true;
			yield break;
		}
		
		isConnecting = true;

		Social.localUser.Authenticate ((bool result) => {
			isConnecting = false;
			
			Debug.Log ("Finished auth: " + result);
			
			// Any failed or cancelled sign-in is stored as a refusal, which stops auto-connect at
			// the next start.
			ConnectionRefusedByUser = !result;
		});
		
		while( isConnecting )
		{
			yield return null;
		}

		if( connectionResult != null )
			connectionResult();
		
		yield return true;
	}

	public void Signout()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		
		ConnectionRefusedByUser = true;
	}

	public void SignIn( System.Action connectionResult )
	{
		StartCoroutine( Connect( connectionResult ) );
	}
	
	public void ViewAchievementsOnPlatform ()
	{
		if( !isConnected )
		{
			// The connect path shows the UI once the sign-in attempt ends, whatever its result;
			// the check below handles being signed in already.
			StartCoroutine( Connect( () => { Social.ShowAchievementsUI(); } ) );
		}
		
		if( isConnected )
		{
			Social.ShowAchievementsUI();
		}
	}


	//
	// Leaderboards
	//

	public void ViewLeaderboardsOnPlatform ()
	{		
		if( !isConnected )
		{
			StartCoroutine( Connect( () => { Social.ShowLeaderboardUI(); } ) );
		}
		
		if( isConnected )
		{
			Social.ShowLeaderboardUI();
		}
	}



	public void SubmitScore(long score, string leaderboardID)
	{
		Debug.Log ("Submitting score " + score + " to leaderboard id :" + leaderboardID);
		// report score
		Social.ReportScore(score, leaderboardID, (bool result) =>
		{
			Debug.Log("Submitted: " + result);
	    });

	}
	
	public void ReportProgress(string id, double progress)
	{
		// Progress is only reported while signed in; otherwise it is dropped.
		if( isConnected )
		{
	        Social.ReportProgress(id, progress, (bool result) =>
		    {
	            if (result)
	            {
	            }
		    });	
		}
	}
	
	public void ResetAllAchievements()
	{
		Debug.Log( "Not implemented" );
	}
}
