/*
 * Marks an object with the active state GameObjectStateController applies at startup.
 */
using UnityEngine;

public class GameObjectStateEnforcer : MonoBehaviour {

    public enum State { ENABLED, DISABLED };
    public State _RuntimeStartState;
    public bool _DisableAtSave = true;
}
