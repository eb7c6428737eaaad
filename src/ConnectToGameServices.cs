/*
 * Acts as a sign-in toggle: every frame and on enable, all labels show the sign-out text while
 * connected and the sign-in text otherwise, and Trigger signs out or starts a sign-in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectToGameServices : EventReceiver 
{
    public Text[] _Labels;
    private bool _connecting;

    public string _ConnectedText = "SIGN OUT";
    public string _DisconnectedText = "SIGN IN";

    void Update () 
    {
        UpdateState();
    }

    void UpdateState()
    {
        for( int i = 0; i < _Labels.Length; i++ )
        {
            _Labels[i].text = PlatformServiceConnection.Instance.isConnected ? _ConnectedText : _DisconnectedText;
        }
    }

    void OnEnable()
    {
        UpdateState();
    }

    public override void Trigger()
    {
        // _connecting is set before SignIn and cleared only by the ConnectionResult callback, so
        // taps while a sign-in is pending are ignored.
        if( _connecting )
        {
            return;
        }

		if (PlatformServiceConnection.Instance.isConnected)
        {
			PlatformServiceConnection.Instance.Signout();
        }
        else
        {
            _connecting = true;
            PlatformServiceConnection.Instance.SignIn( ConnectionResult );
        }
    }

    void ConnectionResult()
    {
        _connecting = false;
    }
}
