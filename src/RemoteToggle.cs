/*
 * Binds a UI toggle to a ReplaceRemote setting saved in PlayerPrefs. The toggle shows the opposite
 * of the setting, so it is on when ReplaceRemote is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class RemoteToggle : MonoBehaviour
{
    private Toggle _toggle;

    /// <summary>
    /// Null until first read, then caches the PlayerPrefs value; a missing key reads as 0, which is
    /// false.
    /// </summary>
    private static bool? _replaceRemoteValue;
    public static bool ReplaceRemote{
        get{
            if( !_replaceRemoteValue.HasValue ){
                _replaceRemoteValue = PlayerPrefs.GetInt( "ReplaceRemote" ) == 1;
            }

            return _replaceRemoteValue.Value;
        }

        set{
            // PlayerPrefs is written only when the value actually changes.
            if( ReplaceRemote != value ){
                PlayerPrefs.SetInt( "ReplaceRemote", value ? 1 : 0 );
                _replaceRemoteValue = value;
            }
        }
    }



    void Awake()
    {
        _toggle = GetComponent<Toggle>();

        _toggle.isOn = !ReplaceRemote;
        // Invoked by hand so that existing listeners see the loaded state. ToggleRemote is added
        // afterwards, so this call does not write the setting back.
        _toggle.onValueChanged.Invoke( _toggle.isOn );

        _toggle.onValueChanged.AddListener( ToggleRemote );
    }

    private void ToggleRemote( bool value )
    {
        ReplaceRemote = !value;
    }
}
