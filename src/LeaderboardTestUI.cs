/*
 * Draws immediate-mode test buttons for platform sign-in, the leaderboard view and submitting
 * _Score under a fixed leaderboard id.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardTestUI : MonoBehaviour 
{
    public int _Score;

	void Start () 
    {

	}
	
	void Update () 
    {

	}

    void OnGUI()
    {
        if (GUILayout.Button("Connect"))
        {
            PlatformServiceConnection.Instance.SignIn(null);
        }

        if (GUILayout.Button("Show Leaderboard"))
        {
            PlatformServiceConnection.Instance.ViewLeaderboardsOnPlatform();
        }

        // The field is redrawn from _Score each frame; text that does not parse sets _Score to 0.
        int.TryParse(GUILayout.TextField(_Score.ToString()), out _Score);

        if (GUILayout.Button("Submit Score"))
        {
            PlatformServiceConnection.Instance.SubmitScore(_Score,"MainScore1");
        }

        if (GUILayout.Button("Share"))
        {
        }
    }
}
