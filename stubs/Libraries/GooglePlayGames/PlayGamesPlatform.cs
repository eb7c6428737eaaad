// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): the local Social platform, made active by Activate.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : Local
	{
		public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
		static PlayGamesPlatform() { StandIn.Resetting += () => Instance = new PlayGamesPlatform(); }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void SignOut() { ((LocalUser)localUser).SetAuthenticated(false); }
	}
}
