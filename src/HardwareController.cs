/*
 * Controller subclass whose constructor only calls the base one.
 */
using UnityEngine;


using Rewired;

public class HardwareController :  Controller
{
    public HardwareController()
        : base()
    {
        
    }
}
