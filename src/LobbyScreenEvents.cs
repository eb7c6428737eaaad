/*
 * Lets an event trigger start lobby setup; Init, the only type, calls LobbyScreen.InitScreen.
 */
using UnityEngine;
public class LobbyScreenEvents : EventReceiver
{
    public enum EventType
    {
        Init
    }
    

    public EventType _Type;
    public override void Trigger()
    {
        switch( _Type ){
            case EventType.Init:
                LobbyScreen.Instance.InitScreen();
                break;
        }
    }
}
