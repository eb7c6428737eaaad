using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// gets translation from the Localisation class
/// </summary>
public class Translator : MonoBehaviour
{
    [Localisation]
    public int _ID;
    private bool _isValid = false;

    public Translator()
    {

    }

    public void Awake()
    {
    }

    /// <summary>
    /// does the initial translation
    /// </summary>
    void Start()
    {
        // Set before the first translation so OnTranslate calls arriving before Start are ignored.
        _isValid = true;
        DoTranslation();
    }

    /// <summary>
    /// a screen shown again shows the language in use
    /// </summary>
    void OnEnable()
    {
        OnTranslate();
    }

    /// <summary>
    /// called when the translation needs refreshing
    /// </summary>
    void OnTranslate()
    {
        // Skips refresh requests until Start has run.
        if(!_isValid)
            return;

        DoTranslation();
    }

    /// <summary>
    /// does the main work.
    /// </summary>
    public void DoTranslation(bool force = false)
    {
        Text text = GetComponent<Text>();
        if (text != null)
            text.text = Localisation.Instance.Localise(_ID);
    }

}
