using UnityEngine;
using Rewired;

/// <summary>
/// Copies key states into a Rewired CustomController tagged "AndroidRemote" on the system player,
/// once before each input poll.
/// </summary>
public class AndroidRemoteCustomController : MonoBehaviour
{
    //------------------------------------------------------------------------------------------------------------------------
    //  Android Remote controller buttons
    //------------------------------------------------------------------------------------------------------------------------
    public int playerId = 0;

    // This value matches the tag on the controller asset
    const string controllerTag = "AndroidRemote";

    // Controller constants
    const int buttonCount = 8;
    /// <summary>
    /// Initialize rejects the controller unless its element counts equal these, so editing the
    /// controller asset's buttons or axes needs these updated too.
    /// </summary>
    const int axisCount = 0;

    // Reference to the controller instance. (!!!THIS IS THE IMPORTANT PART!!!)
    Rewired.CustomController controller;

    [System.NonSerialized]
    private bool initialized;

    void Awake()
    {
        // If the lookup or the count check fails, no subscription is made, so
        // GetSourceButtonValues never runs against a null or mismatched controller.
        Initialize();
    }

    void Initialize()
    {
        // Get the Rewired Player object
        Rewired.Player player = ReInput.players.SystemPlayer;

        // Get the Controller with the matching tag
        controller = player.controllers.GetControllerWithTag<CustomController>(controllerTag);

        // Check for a match
        if (controller == null)
        {
            Debug.LogError("A matching controller was not found for tag \"" + controllerTag + "\"");
            return;
        }

        // The controller was found
        Debug.Log("Found CustomController " + controllerTag);

        // Verify that the expected ID values match the expected values in case the controller map changes
        if (controller.buttonCount != buttonCount || controller.axisCount != axisCount)
        {
            // The number of elements does not match what was expected. Either the controller map is incorrect or a different controller has the matching tag
            Debug.LogError("Controller has wrong number of elements!");
            return;
        }

        // Subscribe to get input updates
        ReInput.InputSourceUpdateEvent += OnInputSourceUpdate;//This method will get called just before controller input is polled.

        // This script has successfully initialized and the event subscription is set up
        initialized = true;
    }

    /// <summary>
    /// Runs even when Initialize failed; removing a handler that was never added leaves the event
    /// unchanged.
    /// </summary>
    void OnDestroy()
    {
        // The event is static: unsubscribe so a destroyed remote stops setting the buttons.
        ReInput.InputSourceUpdateEvent -= OnInputSourceUpdate;
    }





    //This method will get called just before controller input is polled.
    void OnInputSourceUpdate()
    {
        GetSourceButtonValues();        
    }



    /// <summary>
    /// Button indices must stay below buttonCount and follow the element order of the controller
    /// asset.
    /// </summary>
    void GetSourceButtonValues()
    {
        // here, external inputs must set the button values on the Rewired.CustomController
        controller.SetButtonValue(0, UnityEngine.Input.GetKey(KeyCode.UpArrow));        // UP DPAD
        controller.SetButtonValue(1, UnityEngine.Input.GetKey(KeyCode.DownArrow));      // DOWN DPAD
        controller.SetButtonValue(2, UnityEngine.Input.GetKey(KeyCode.LeftArrow));      // LEFT DPAD
        controller.SetButtonValue(3, UnityEngine.Input.GetKey(KeyCode.RightArrow));     // RIGHT DPAD
        controller.SetButtonValue(4, UnityEngine.Input.GetKey(KeyCode.JoystickButton0));
        controller.SetButtonValue(5, UnityEngine.Input.GetKey(KeyCode.Escape));
        controller.SetButtonValue(6, UnityEngine.Input.GetKey(KeyCode.Menu));
        controller.SetButtonValue(7, UnityEngine.Input.GetKey(KeyCode.KeypadEnter));
    }
}
