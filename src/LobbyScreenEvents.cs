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
                SceneSingleton<LobbyScreen>.Instance.InitScreen();
                break;
        }
    }
}
