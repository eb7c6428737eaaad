/*
 * Binds a UI Toggle to one AudioMuteManager flag, with the toggle on meaning that channel is not
 * muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuteToggle : MonoBehaviour 
{
    #region Properties

    public AudioMuteManager.MuteType _Type;

    #endregion

    #region Members

    Toggle _toggle;

    #endregion

    void Awake()
    {
        _toggle = GetComponent<Toggle>();
        _toggle.isOn = !AudioMuteManager.GetMutedState(_Type);
        // Runs before ToggleMute is added, so existing listeners sync to the stored state without
        // writing it back.
        _toggle.onValueChanged.Invoke(_toggle.isOn);
        _toggle.onValueChanged.AddListener(ToggleMute);
    }

    void ToggleMute(bool value)
    {
        AudioMuteManager.SetMutedState(_Type, !value);
    }

}
