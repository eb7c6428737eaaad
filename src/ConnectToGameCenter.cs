/*
 * Starts a platform sign-in when triggered, with no completion callback.
 */
using UnityEngine;

public class ConnectToGameCenter : EventReceiver 
{
    public override void Trigger()
    {
        PlatformServiceConnection.Instance.SignIn(null);
    }
}
