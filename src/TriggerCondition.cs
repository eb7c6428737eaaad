/*
 * Base condition for effects; this default always allows triggering, and subclasses override
 * ShouldTrigger.
 */
using UnityEngine;

public class TriggerCondition : MonoBehaviour 
{
    public virtual bool ShouldTrigger()
    {
        return true;
    }
}
