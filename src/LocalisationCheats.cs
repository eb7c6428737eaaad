/*
 * Registers with the cheat system under the key "Localisation" and draws a debug panel showing the
 * current language file name and one button per supported locale. Pressing a button sets
 * CurrentLocale to that locale's identifier, which reloads the language data and refreshes active
 * translators only when the locale actually changes.
 */
using UnityEngine;

/// <summary>
/// Debug cheats for switching the localisation language.
/// </summary>
public class LocalisationCheats : Cheater
{
    public LocalisationCheats()
    {

    }
    #region Cheater
    /// <summary>
    /// Always reports awake, and values assigned to it are ignored.
    /// </summary>
    public override bool IsAwake
    {
        get { return true; }
        set { }
    }

    public override void RegisterCheater()
    {
        CheatSystem.Instance.RegisterCheater("Localisation", this);
    }

    public override void UnRegisterCheater()
    {
        CheatSystem.Instance.UnRegisterCheater("Localisation", this);
    }
    #endregion

    public override void OnDrawCheats()
    {
        GUILayout.Label(string.Format("Current language : {0}", Localisation.Instance.LanguageFilename));

        foreach (Localisation.LocaleInfo localeInfo in Localisation.Instance._SupportedLocales)
        {
            if (GUILayout.Button(localeInfo._LanguageFileName))
            {
                Localisation.Instance.CurrentLocale = localeInfo._LocaleIdentifier;
            }
        }
    }
    
    
}
