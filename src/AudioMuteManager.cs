/*
 * Keeps two mute flags, one for music and one for sound effects. The static constructor loads them
 * from PlayerPrefs, and SetMutedState writes each change back. StateChangedCallback fires only
 * when the combined "both muted" state flips, not on every single toggle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AudioMuteManager
{
    #region Types

    public enum MuteType
    {
        Music,
        SFX
    }

    public class MuteStates
    {
        public MuteType _Type;
        public bool _Value;
    }

    #endregion

    #region Members

    /// <summary>
    /// Holds two entries, Music at index 0 and SFX at index 1. GetMutedState and SetMutedState
    /// index by that order, and any type other than Music maps to 1.
    /// </summary>
    static List<MuteStates> _mutedStates;

    #endregion

    #region Propertis

    public static Action StateChangedCallback { get; set; }

    public static bool CompletelyMuted
    {
        get
        {
            return GetMutedState(MuteType.Music) && GetMutedState(MuteType.SFX);
        }
    }

    #endregion

    #region Initialization

    static AudioMuteManager()
    {
        _mutedStates = new List<MuteStates>();

        var stateMusic = new MuteStates();
        stateMusic._Type = MuteType.Music;
        // The key is the enum name, and a missing key reads as 0, meaning unmuted.
        stateMusic._Value = PlayerPrefs.GetInt(MuteType.Music.ToString(), 0) == 1;        
        _mutedStates.Add(stateMusic);

        var stateSFX = new MuteStates();
        stateSFX._Type = MuteType.SFX;
        stateSFX._Value = PlayerPrefs.GetInt(MuteType.SFX.ToString(), 0) == 1;        
        _mutedStates.Add(stateSFX);        
    }

    #endregion

    public static bool GetMutedState(MuteType key)
    {                
        var index = (key == MuteType.Music) ? 0 : 1;
        return _mutedStates[index]._Value;        
    }

    public static void SetMutedState(MuteType key, bool value)
    {        
        if (value != GetMutedState(key))
        {
            PlayerPrefs.SetInt(key.ToString(), value ? 1 : 0);

            // This is read before the list changes so the check below can see a flip. For example,
            // with both muted, unmuting SFX turns true into false and fires the callback.
            var wasCompletelyMuted = CompletelyMuted;

            var index = (key == MuteType.Music) ? 0 : 1;
            _mutedStates[index]._Value = value;

            if (wasCompletelyMuted != CompletelyMuted && (StateChangedCallback != null))
            {
                StateChangedCallback();                
            }
        }        
    }

}
