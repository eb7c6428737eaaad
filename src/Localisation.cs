using System;
using System.Collections.Generic;
using UnityEngine;

public class Localisation
{
    /// <summary>
    /// used to switch between normal game translations and debug menu translations
    /// </summary>
    public enum eTranslationMode
    {
        NORMAL, // normal in game translating
        DEBUG, // debug menu translating
    }

    /// <summary>
    /// plural categories
    /// </summary>
    public enum ePluralCategory
    {
        /// <summary>
        /// Declaration order is the key offset LocalisePlural adds (zero = 0 ... other = 5), so
        /// reordering shifts every plural lookup.
        /// </summary>
        zero,
        one,
        two,
        few,
        many,
        other
    }

    public class LocaleInfo
    {
        public LocaleInfo(string zLocalePattern, bool zAllRegions, string zLocaleIdentifier, string zFilename)
        {
            _LocalePattern = zLocalePattern;
            _AllRegions = zAllRegions;
            _LocaleIdentifier = zLocaleIdentifier;
            _LanguageFileName = zFilename;
        }

        public string _LocalePattern;
        public bool _AllRegions;
        public string _LocaleIdentifier;
        public string _LanguageFileName;
    }

    /// <summary>
    /// GetLanguage takes the first entry that matches, either on the exact identifier or, when
    /// _AllRegions is set, on the part before the first underscore.
    /// </summary>
    public LocaleInfo[] _SupportedLocales = new LocaleInfo[]
    {
        new LocaleInfo("en", true, "en_US", "English_US"),
        new LocaleInfo("fr", true, "fr_FR", "French"),
        new LocaleInfo("de", true, "de_DE", "German"),
        new LocaleInfo("it", true, "it_IT", "Italian"),
        new LocaleInfo("es", true, "es_ES", "Spanish"),
        new LocaleInfo("pt_BR", true, "pt_BR", "Portuguese")
    };

    // the translation mode. default is normal, i.e. in game
    private eTranslationMode _translationMode;
    public eTranslationMode TranslationMode
    {
        get
        {
            return _translationMode;
        }
        set
        {
            // Translators are refreshed only on a real change, so assigning the same mode costs
            // nothing.
            bool changed = _translationMode != value;
            _translationMode = value;
            if (changed)
            {
                RefreshTranslators();
            }
        }
    }

    // the data for the currently loaded language.
    // Data accessed via the property refetches the data if it has gone.
    private LocalisationData _data;
    public LocalisationData Data
    {
        get
        {
            // Lazily reloads using the current _deviceLocale when no table is held.
            if (_data == null)
            {
                LoadLanguage();
            }
            return _data;
        }
    }

    // dictionary for fast lookup of text chunks based on ID
    private Dictionary<int, LocalisationData.Translatable> _translationDictByID;

    /// <summary>
    /// Defaults that stay in force on non-Android platforms, where SetupLocaleAndLanguage does not
    /// query the device.
    /// </summary>
    private string _deviceLocale = "en_US";
    /// <summary>
    /// The supported locale actually chosen; GetLanguage overwrites it on every call.
    /// </summary>
    private string _warriorsLocale = "en_US";
    private string _deviceLanguage = "en";
    private string _languageFilename = "English_US";

    /// <summary>
    /// the current locale
    /// <remarks>Settings this reloads the language file and also refreshes all localisation translators</remarks>
    /// </summary>
    public string CurrentLocale
    {
        get
        {
            return _deviceLocale;
        }

        set
        {
            // Same value is a no-op, so re-selecting the current language does not reload.
            if (_deviceLocale == value)
                return;
            _deviceLocale = value;
            // Load before refreshing, so translators read the new table.
            LoadLanguage();
            RefreshTranslators();
        }
    }

    #region Singleton
    /// <summary>
    /// Created on first access to Instance; the setter can replace it.
    /// </summary>
    private static Localisation _instance = null;
    public static Localisation Instance
    {
        get
        {
            InitialiseNow();
            return _instance;
        }
        set { _instance = value; }
    }

    public static void InitialiseNow()
    {
        if (_instance == null)
            _instance = new Localisation();
    }

    private Localisation()
    {
        // Must run before LoadLanguage, which reads _deviceLocale.
        SetupLocaleAndLanguage();
        LoadLanguage();
    }
    #endregion

    /// <summary>
    /// refreshes all  Localisation Translators that are active in the scene
    /// </summary>
    void RefreshTranslators()
    {
        foreach (Translator translator in GameObject.FindObjectsOfType<Translator>())
            translator.SendMessage("OnTranslate");
    }

    public string DeviceLocale
    {
        get { return _deviceLocale; }
    }

    public string WarriorsLocale
    {
        get { return _warriorsLocale; }
    }

    public string DeviceLanguage
    {
        get { return _deviceLanguage; }
    }

    public string LanguageFilename
    {
        get { return _languageFilename; }
    }

    private void SetupLocaleAndLanguage()
    {
        _deviceLocale = "en_US";
        _warriorsLocale = "en_US";
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass bridge = new AndroidJavaClass("com.zensarex.androidbridge.Bridge");
            _deviceLocale = bridge.CallStatic<string>("GetLocale");
            // Language is the part before the first underscore, e.g. "fr_CA" gives "fr".
            _deviceLanguage = _deviceLocale.Split('_')[0];
        }

        Debug.Log("Locale = " + _deviceLocale);
    }

    /// <summary>
    /// Also sets _warriorsLocale and _languageFilename as side effects. E.g. "fr-CA" has no exact
    /// match, its language "fr" matches, giving "French" and "fr_FR"; "nl_NL" matches nothing and
    /// falls back to "English_US" and "en_US".
    /// </summary>
    public string GetLanguage(string zLocale)
    {
        string language = "English_US";
        _warriorsLocale = "en_US";

        // Accepts hyphenated tags, so "en-GB" is treated as "en_GB".
        zLocale = zLocale.Replace('-', '_');
        string[] split = zLocale.Split('_');
        string localeLanguage = split[0];

        foreach (LocaleInfo li in _SupportedLocales)
        {
            if (zLocale.CompareTo(li._LocaleIdentifier) == 0)
            {
                language = li._LanguageFileName;
                _warriorsLocale = li._LocaleIdentifier;
                break;
            }
            else if (li._AllRegions)
            {
                if (localeLanguage.CompareTo(li._LocalePattern) == 0)
                {
                    language = li._LanguageFileName;
                    _warriorsLocale = li._LocaleIdentifier;
                    break;
                }
            }
        }

        _languageFilename = language;
        return language;
    }

    /// <summary>
    /// loads the current language file into memory
    /// </summary>
    private void LoadLanguage()
    {
        string language = GetLanguage(_deviceLocale);

        // load the language file
        string path = "Localisation/LocalisationData_" + language;
        Debug.Log(path);
        // E.g. "Localisation/LocalisationData_French" under a Resources folder.
        _data = Resources.Load(path, typeof(LocalisationData)) as LocalisationData;

        // add translations to the lookup dicts
        _translationDictByID = new Dictionary<int, LocalisationData.Translatable>();
        foreach (LocalisationData.Translatable translatable in _data._Translatables)
        {
            _translationDictByID[translatable._ID] = translatable;
        }
    }

    /// <summary>
    ///   Checks to see whether a key ID is known to the localisation dictionary.
    /// </summary>
    /// <param name='zKeyID'>
    ///   The Key ID to be looked for.
    /// </param>
    public bool IsKeyIDValid(int zKeyID)
    {
        // False before any table has been loaded.
        if (_translationDictByID == null)
            return false;
        if(_translationDictByID.ContainsKey(zKeyID))
            return true;
        return false;
    }

    /// <summary>
    /// returns the translated text string for key or warning strings if not
    /// </summary>
    /// <param name="zKeyID">translation key</param>
    /// <returns>translation string or warning</returns>
    public string Localise(int zKeyID)
    {
        // Both modes currently use the same lookup.
        switch (_translationMode)
        {
            default:
                // Zero and negative keys mean unset and yield a marker string instead of throwing.
                if (zKeyID <= 0) return "KeyID Not Set";
                string translated = "KeyID Not Valid!";
                LocalisationData.Translatable translatable;
                if (_translationDictByID.TryGetValue(zKeyID, out translatable))
                    translated = translatable._Text;
                return translated;
        }
    }

    public static ePluralCategory PluralCategory(int zAmount, string language)
    {
        ePluralCategory category = ePluralCategory.other;
        // i is the last digit and j the last two digits, e.g. 112 gives i = 2, j = 12. Negative
        // amounts give negative remainders.
        int i = zAmount % 10, j = zAmount % 100;

        switch (language)
        {
            // E.g. 0 is zero, 2 is two, 103 is few (j = 3), 111 is many (j = 11), 100 is other.
            case "ar":
                if (zAmount == 0)
                    category = ePluralCategory.zero;
                else if (zAmount == 1)
                    category = ePluralCategory.one;
                else if (zAmount == 2)
                    category = ePluralCategory.two;
                else if (j >= 3 && j <= 10)
                    category = ePluralCategory.few;
                else if (j >= 11 && j <= 99)
                    category = ePluralCategory.many;
                break;
            // E.g. 21 is one, 11 is many, 22 is few, 12 is many.
            case "ru":
                if (i == 1 && j != 11)
                    category = ePluralCategory.one;
                else if (i >= 2 && i <= 4 && (j < 12 || j > 14))
                    category = ePluralCategory.few;
                else if (i == 0 || i > 4 || (j >= 11 && j <= 14))
                    category = ePluralCategory.many;
                break;
            // These always fall through to other.
            case "ch":
            case "ja":
            case "ko":
            case "tr":
                break;
            // Only exactly 1 is one, so 21 is many while 22 is few.
            case "pl":
                if (zAmount == 1)
                    category = ePluralCategory.one;
                else if (i >= 2 && i <= 4 && (j < 12 || j > 14))
                    category = ePluralCategory.few;
                else if (i < 2 || i > 4 || (j >= 12 && j <= 14))
                    category = ePluralCategory.many;
                break;
            // 0 and 1 are one.
            case "fr":
                if (zAmount == 0 || zAmount == 1)
                    category = ePluralCategory.one;
                break;
            // 1 is one; everything else, including 0, is other.
            default:
                if (zAmount == 1)
                    category = ePluralCategory.one;
                break;
        }

        return category;
    }

    /// <summary>
    /// Retrieves the plural translation for the given key ID and amount
    /// </summary>
    /// <param name="zKeyID">The key ID.</param>
    /// <param name="zAmount">The amount.</param>
    /// <returns></returns>
    public string LocalisePlural(int zKeyID, int zAmount)
    {
        // Unset keys (zero or negative) skip the plural offset and go straight to Localise, which
        // returns the unset marker.
        if (zKeyID <= 0)
            return Localise(zKeyID);
        ePluralCategory category = ePluralCategory.other;
        // Plural rules follow the language in use, the one GetLanguage chose for CurrentLocale.
        // E.g. base key 100 with amount 5 in "en" gives other, so key 105 is read.
        category = PluralCategory(zAmount, _warriorsLocale.Split('_')[0]);
        return Localise(zKeyID + (int)category);
    }
}
