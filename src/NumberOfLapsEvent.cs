/*
 * Steps the configured lap count up or down by one when triggered, clamping down presses at 2 and
 * up presses at 99.
 */
using UnityEngine;

public class NumberOfLapsEvent : EventReceiver
{
    public enum EventType
    {
        Up,
        Down
    }

    public EventType _Type;

    public override void Trigger()
    {
        if ( _Type == EventType.Down )
        {
            EventConfig._NumberOfLaps--;
            // Any result of 1 or less becomes 2, so pressing down at 2 leaves it at 2.
            if ( EventConfig._NumberOfLaps <= 1 )
            {
                EventConfig._NumberOfLaps = 2;
            }
        }
        else
        {
            EventConfig._NumberOfLaps++;
            if ( EventConfig._NumberOfLaps > 99 )
            {
                EventConfig._NumberOfLaps = 99;
            }
        }
    }
}
