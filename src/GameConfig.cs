using UnityEngine;

/// <summary>
/// Static settings read lazily from text files in Resources. Each missing or empty file falls back
/// to its default below.
/// </summary>
public class GameConfig 
{
    /* 
     * Properties which are pulled in from resources at runtime via config files.
     */
    private static string _versionString;
    private static string _buildTimeString;
    private static string _teamCityBuildNumberString;
    private static string _gameServerUrl;
    private static string _eventingUrl;
    private static string _aBConfigURL;
    private static string _tapjoyAppID;
    private static string _tapjoyAppSecretKey;
    private static string _tapjoySocialCurrencyID;
    private static string _tapjoyHardCurrencyID;
    /*
     * Default values which are used when the configurable data is not present.
     */
    private static readonly string DEFAULT_VERSION = "1.7.0";
    private static readonly string DEFAULT_BUILD_TIME = "???";
    private static readonly string DEFAULT_TEAMCITY_BUILD_NUMBER = "???";
    private static readonly string DEFAULT_GAMESERVER_URL = "http://gameserver.example/";
    private static readonly string DEFAULT_EVENTING_URL = "http://eventing.example/";
    private static readonly string DEFAULT_ABCONFIG_URL = "http://abconfig.example/";
    private static readonly string DEFAULT_TAPJOY_ANDROID_APP_ID = "TAPJOY_ANDROID_APP_ID";
    private static readonly string DEFAULT_TAPJOY_ANDROID_APP_SECRET_KEY = "TAPJOY_ANDROID_APP_SECRET_KEY";
    private static readonly string DEFAULT_TAPJOY_ANDROID_SOCIAL_CURRENCY_ID = "TAPJOY_ANDROID_CURRENCY_ID";
    /// <summary>
    /// The Android social and hard currency defaults are the same string.
    /// </summary>
    private static readonly string DEFAULT_TAPJOY_ANDROID_HARD_CURRENCY_ID = "TAPJOY_ANDROID_CURRENCY_ID";
    private static readonly string DEFAULT_TAPJOY_IOS_APP_ID = "TAPJOY_IOS_APP_ID";
    private static readonly string DEFAULT_TAPJOY_IOS_APP_SECRET_KEY = "TAPJOY_IOS_APP_SECRET_KEY";
    private static readonly string DEFAULT_TAPJOY_IOS_SOCIAL_CURRENCY_ID = "TAPJOY_IOS_SOCIAL_CURRENCY_ID";
    private static readonly string DEFAULT_TAPJOY_IOS_HARD_CURRENCY_ID = "TAPJOY_IOS_HARD_CURRENCY_ID";    

    /// <summary>
    /// Loads and parses the the data from the version and build time file if present.
    /// </summary>
    private static void LoadAndParseVersionAndBuildTime()
    {
        // Every getter calls this whole method, so reading any one value reloads and overwrites
        // all of them.
        TextAsset versionAndBuildTimeText = Resources.Load("VersionAndBuildTimestamp",  typeof(TextAsset)) as TextAsset;
        if (versionAndBuildTimeText != null && !string.IsNullOrEmpty(versionAndBuildTimeText.text))
        {
            Debug.LogWarning("Loaded version string from VersionAndBuildTimestamp.txt file as "+versionAndBuildTimeText.text);
            // We have a file so we need to supply the version and build time from it.
            string[] splitVersionString = versionAndBuildTimeText.text.Split("\n"[0]);
            _versionString = splitVersionString[0];
            // A single-line file keeps the default build time.
            _buildTimeString = splitVersionString.Length > 1 ? splitVersionString[1] : DEFAULT_BUILD_TIME;
        }
        else
        {
            _versionString = DEFAULT_VERSION;
            _buildTimeString = DEFAULT_BUILD_TIME;
        }

        TextAsset teamCityBuildNumberText = Resources.Load("CISystemBuildNumber",  typeof(TextAsset)) as TextAsset;
        if (teamCityBuildNumberText != null && !string.IsNullOrEmpty(teamCityBuildNumberText.text))
        {
            Debug.LogWarning("Loaded version string from CISystemBuildNumber.txt file as "+teamCityBuildNumberText.text);
            // We have a file so we need to supply the teamcity version and build time from it.
            _teamCityBuildNumberString = teamCityBuildNumberText.text;
        }
        else
        {
            _teamCityBuildNumberString = DEFAULT_TEAMCITY_BUILD_NUMBER;
        }

        TextAsset gameServerURLText = Resources.Load("GameServerUrl",  typeof(TextAsset)) as TextAsset;
        if (gameServerURLText != null && !string.IsNullOrEmpty(gameServerURLText.text))
        {
            Debug.LogWarning("Loaded version string from GameServerUrl.txt file as "+gameServerURLText.text);
            // We have a file so we need to supply the version and build time from it.
            _gameServerUrl = gameServerURLText.text.TrimEnd("\n"[0]);
        }
        else
        {
            _gameServerUrl = DEFAULT_GAMESERVER_URL;
        }

        TextAsset aBConfigURLText = Resources.Load("ABConfigURL",  typeof(TextAsset)) as TextAsset;
        if (aBConfigURLText != null && !string.IsNullOrEmpty(aBConfigURLText.text))
        {
            Debug.LogWarning("Loaded version string from ABConfigURL.txt file as "+aBConfigURLText.text);
            // We have a file so we need to supply the version and build time from it.
            _aBConfigURL = aBConfigURLText.text.TrimEnd("\n"[0]);
        }
        else
        {
            _aBConfigURL = DEFAULT_ABCONFIG_URL;
        }

        TextAsset eventingURLText = Resources.Load("EventingURL",  typeof(TextAsset)) as TextAsset;
        if (eventingURLText != null && !string.IsNullOrEmpty(eventingURLText.text))
        {
            Debug.LogWarning("Loaded version string from EventingURL.txt file as "+eventingURLText.text);
            // We have a file so we need to supply the version and build time from it.
            _eventingUrl = eventingURLText.text.TrimEnd("\n"[0]);
        }
        else
        {
            _eventingUrl = DEFAULT_EVENTING_URL;
        }

        // The four Tapjoy values each have a per-platform default when their file is absent.
        TextAsset tapJoyAppIDText = Resources.Load("TapjoyAppID",  typeof(TextAsset)) as TextAsset;
        if (tapJoyAppIDText != null && !string.IsNullOrEmpty(tapJoyAppIDText.text))
        {
            Debug.LogWarning("Loaded version string from TapjoyAppID.txt file as "+tapJoyAppIDText.text);
            // We have a file so we need to supply the version and build time from it.
            _tapjoyAppID = tapJoyAppIDText.text.TrimEnd("\n"[0]);
        }
        else
        {
            // Default value depends on platform.
            if(Application.platform == RuntimePlatform.Android)
            {
                _tapjoyAppID = DEFAULT_TAPJOY_ANDROID_APP_ID;
            }
            else
            {
                // Every platform other than Android, the editor included, gets the iOS default.
                _tapjoyAppID = DEFAULT_TAPJOY_IOS_APP_ID;
            }
        }

        TextAsset tapJoyAppSecretKeyText = Resources.Load("TapjoyAppSecretKey",  typeof(TextAsset)) as TextAsset;
        if (tapJoyAppSecretKeyText != null && !string.IsNullOrEmpty(tapJoyAppSecretKeyText.text))
        {
            // This message leaves out the loaded value, so the key is not written to the log.
            Debug.LogWarning("Loaded version string from TapjoyAppSecretKey.txt file");
            // We have a file so we need to supply the version and build time from it.
            _tapjoyAppSecretKey= tapJoyAppSecretKeyText.text.TrimEnd("\n"[0]);
        }
        else
        {
            // Default value depends on platform.
            if(Application.platform == RuntimePlatform.Android)
            {
                _tapjoyAppSecretKey = DEFAULT_TAPJOY_ANDROID_APP_SECRET_KEY;
            }
            else
            {
                _tapjoyAppSecretKey = DEFAULT_TAPJOY_IOS_APP_SECRET_KEY;
            }
        }

        TextAsset tapJoySocialCurrencyIDText = Resources.Load("TapjoySocialCurrencyID",  typeof(TextAsset)) as TextAsset;
        if (tapJoySocialCurrencyIDText != null && !string.IsNullOrEmpty(tapJoySocialCurrencyIDText.text))
        {
            Debug.LogWarning("Loaded version string from TapjoySocialCurrencyID.txt file as "+tapJoySocialCurrencyIDText.text);
            // We have a file so we need to supply the version and build time from it.
            _tapjoySocialCurrencyID = tapJoySocialCurrencyIDText.text.TrimEnd("\n"[0]);
        }
        else
        {
            // Default value depends on platform.
            if(Application.platform == RuntimePlatform.Android)
            {
                _tapjoySocialCurrencyID = DEFAULT_TAPJOY_ANDROID_SOCIAL_CURRENCY_ID;
            }
            else
            {
                _tapjoySocialCurrencyID = DEFAULT_TAPJOY_IOS_SOCIAL_CURRENCY_ID;
            }
        }

        TextAsset tapJoyHardCurrencyIDText = Resources.Load("TapjoyHardCurrencyID",  typeof(TextAsset)) as TextAsset;
        if (tapJoyHardCurrencyIDText != null && !string.IsNullOrEmpty(tapJoyHardCurrencyIDText.text))
        {
            Debug.LogWarning("Loaded version string from TapjoyHardCurrencyID.txt file as "+tapJoyHardCurrencyIDText.text);
            // We have a file so we need to supply the version and build time from it.
            _tapjoyHardCurrencyID = tapJoyHardCurrencyIDText.text.TrimEnd("\n"[0]);
        }
        else
        {
            // Default value depends on platform.
            if(Application.platform == RuntimePlatform.Android)
            {
                _tapjoyHardCurrencyID = DEFAULT_TAPJOY_ANDROID_HARD_CURRENCY_ID;
            }
            else
            {
                _tapjoyHardCurrencyID = DEFAULT_TAPJOY_IOS_HARD_CURRENCY_ID;
            }
        }
    }

    /// <summary>
    /// Gets the version string ready to be sent in a stats message or web request.
    /// </summary>
    /// <value>The formatted version string for analytics.</value>
    public static string FormattedForAnalytics
    {
        get {
            // With the default version this gives "and-1.7.0".
            return ClientType + "-" + VersionString;
        }
    }
    /// <summary>
    /// Gets the type of the client.
    /// </summary>
    /// <value>The type of the client.</value>
    public static string ClientType
    {
        get {
            // Fixed; it does not depend on Application.platform.
            return "and";
        }
    }
    /// <summary>
    /// Gets the version string in a human readable format.
    /// </summary>
    /// <value>The version string.</value>
    public static string VersionString
    {
        get {
            // Defaults are non-empty, so normally one load fills every field. A version file
            // starting with a newline gives an empty version, and then every read reloads all
            // files.
            if(string.IsNullOrEmpty(_versionString))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _versionString;
        }
    }

    /// <summary>
    /// Gets the build time in a human readable format.
    /// </summary>
    /// <value>The build time string.</value>
    public static string BuildTime
    {
        get {
            // An empty second line in the version file likewise makes every read reload.
            if(string.IsNullOrEmpty(_buildTimeString))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _buildTimeString;
        }
    }

    /// <summary>
    /// Gets the team city build number if available otherwise returns a default value "???"
    /// </summary>
    /// <value>The team city build number.</value>
    public static string TeamCityBuildNumber
    {
        get {
            if(string.IsNullOrEmpty(_teamCityBuildNumberString))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _teamCityBuildNumberString;
        }
    }

    /// <summary>
    /// Gets the URL of the game server.  If the configurable value is not set a default URL is returned.
    /// </summary>
    /// <value>The game server URL.</value>
    public static string GameServerURL
    {
        get 
        {
            if(string.IsNullOrEmpty(_gameServerUrl))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _gameServerUrl;
        }
    }

    /// <summary>
    /// Gets the URL of the eventing server.
    /// </summary>
    /// <value>The eventing URL.</value>
    public static string EventingURL
    {
        get 
        {
            if(string.IsNullOrEmpty(_eventingUrl))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _eventingUrl;
        }
    }

    /// <summary>
    /// Gets the URL of AB Testing configuration.
    /// </summary>
    /// <value>The AB configuration URL.</value>
    public static string ABConfigURL
    {
        get 
        {
            if(string.IsNullOrEmpty(_aBConfigURL))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _aBConfigURL;
        }
    }

    /// <summary>
    /// Gets the tap joy app ID.
    /// </summary>
    /// <value>The tap joy app I.</value>
    public static string TapjoyAppID
    {
        get 
        {
            if(string.IsNullOrEmpty(_tapjoyAppID))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _tapjoyAppID;
        }
    }

    /// <summary>
    /// Gets the tap joy app secret key.
    /// </summary>
    /// <value>The tap joy app secret key.</value>
    public static string TapjoyAppSecretKey
    {
        get 
        {
            if(string.IsNullOrEmpty(_tapjoyAppSecretKey))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _tapjoyAppSecretKey;
        }
    }

    /// <summary>
    /// Gets the tapjoy social currency ID.
    /// </summary>
    /// <value>The tapjoy social currency ID.</value>
    public static string TapjoySocialCurrencyID
    {
        get 
        {
            if(string.IsNullOrEmpty(_tapjoySocialCurrencyID))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _tapjoySocialCurrencyID;
        }
    }

    /// <summary>
    /// Gets the tapjoy hard currency ID.
    /// </summary>
    /// <value>The tapjoy hard currency ID.</value>
    public static string TapjoyHardCurrencyID
    {
        get 
        {
            if(string.IsNullOrEmpty(_tapjoyHardCurrencyID))
            {
                LoadAndParseVersionAndBuildTime();
            }
            return _tapjoyHardCurrencyID;
        }
    }    
}
