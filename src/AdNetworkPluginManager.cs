/*
 * Keeps one ad-network controller alive across scenes and decides whether ads may be shown at all.
 * Awake stores the instance, works out the enabled flag and subscribes to level starts. The first
 * level start outside the editor finds or creates the helper object and starts it. After that, the
 * static Show methods check the editor, the instance and the flag, then either call the instance
 * method at once or schedule it by name with Invoke.
 */
using UnityEngine;
using System.Collections;

public class AdNetworkPluginManager : MonoBehaviour
{
    public GameObject tapjoyManagerPrefab;
    public GameObject tapjoyManager;

    private static AdNetworkPluginManager _instance;
    private bool _onLevelInit;
    private bool _adNetworksEnabled = true;
    private static bool bEnableAdNetworks = true;

    // ads will be disabled during the Nook demo build
    public static bool AdsEnabled
    {
        // _instance uses Unity's object-to-bool test, so it is false both when no instance exists
        // and when the instance was destroyed; in that case the static default is reported.
        get { return _instance ? _instance._adNetworksEnabled : bEnableAdNetworks; }
    }

    public static int AdDisplayFreqBetweenLevels = 5;
    public static int AdDisplayFreqBetweenRetries = 5;
    public static float AdDisplayTimeBetweenLevels = 5;

    public static int AdBlockBeforeLevel = 3;

    // OpenFeint Keys
    private static string _OpenFeintAppName			= "Plight of the Zombie";
    private static string _OpenFeintID				= "YOUR_OPENFEINT_ID";
	private static string _OpenFeintSecretKey		= "YOUR_OPENFEINT_SECRET_KEY";
    private static string _OpenFeintAppID			= "YOUR_OPENFEINT_APP_ID";

    public bool GreeEnabled = true;
    private string _appleAppID = "YOUR_APPLE_APP_ID";

    public static AdNetworkPluginManager getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // The flag is worked out only here, once per instance: any build with Globals.isNookBuild
        // set has ads off, whatever bEnableAdNetworks holds.
        _adNetworksEnabled = bEnableAdNetworks && !Globals.isNookBuild;
        // The last instance to wake replaces any earlier one, and every static method reads
        // whichever instance this holds.
        _instance = this;
        DontDestroyOnLoad(this);

        // required for lazy initialization
        SceneManager.LevelStarted += OnLevelStarted;
        AchievementManager.AchievementEarned += OnAchievementEarned;
    }

    void OnDestroy()
    {
        SceneManager.LevelStarted -= OnLevelStarted;
    }

    void OnAchievementEarned(string achievementID)
    {
        Debug.Log("AdNetwork callback: OnAchievementEarned: " + achievementID);
        if (GreeEnabled)
        {
        }        
    }

    void OnLevelStarted(object obj, System.EventArgs args)
    {
        // lazy initialize only
        if (_onLevelInit)
        {
            return;
        }

        if (Application.isEditor)
        {
            return;
        }

        OnLevelStartedAndroid();
        _onLevelInit = true;
    }

    public static bool ShowFeaturedAppDelayed(float delaySeconds)
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (_instance == null || !_instance._adNetworksEnabled)
        {
            return false;
        }

        // With a delay, true only means the call was scheduled. ShowFeaturedApp runs its checks
        // later and its result is dropped, so a delay of 2 returns true even if no ad is loaded. A
        // delay of 0 or less returns ShowFeaturedApp's own result.
        if (delaySeconds > 0)
        {
            // Invoke finds the method by this string, so renaming ShowFeaturedApp stops the
            // delayed call without any compile error.
            _instance.Invoke("ShowFeaturedApp", delaySeconds);
        }
        else
        {
            return _instance.ShowFeaturedApp();
        }

        return true;
    }

    public bool ShowFeaturedApp()
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (!_adNetworksEnabled)
        {
            return false;
        }

        // These checks repeat the static guards because this public method can also be called
        // directly on the instance.
        if (Globals.isNookBuild || tapjoyManager == null)
        {
            return false;
        }

        // The featured ad is shown only when the helper reports it already loaded; otherwise this
        // returns false and requests nothing.
        if (!tapjoyManager.GetComponent<TapjoyPluginHelper>().IsFeatureAppLoaded)
        {
            return false;
        }

        TapjoyPlugin.ShowFeaturedAppFullScreenAd();
        return true;
    }

    public bool ShowOfferwall()
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (!_adNetworksEnabled)
        {
            return false;
        }

        if (Globals.isNookBuild || tapjoyManager == null)
        {
            return false;
        }       

        // Unlike ShowFeaturedApp, this opens offers without first asking the helper whether
        // anything is loaded.
        TapjoyPlugin.ShowOffers();
        return true;
    }

    public static bool ShowOfferwallDelayed(float delaySeconds)
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (_instance == null || !_instance._adNetworksEnabled)
        {
            return false;
        }

        if (delaySeconds > 0)
        {
            _instance.Invoke("ShowOfferwall", delaySeconds);
        }
        else
        {
            return _instance.ShowOfferwall();
        }

        return true;
    }

    public static bool ShowAd(bool fullscreen, int x, int y)
    {
        if (Application.isEditor)
        {
            return false;
        }

        if (_instance == null || !_instance._adNetworksEnabled)
        {
            return false;
        }

        return false;
    }

    // hide ad
    public static void HideAd()
    {
        if (Application.isEditor)
        {
            return;
        }

        if (_instance == null || !_instance._adNetworksEnabled)
        {
            return;
        }
    }

    void OnLevelStartedAndroid()
    {
        if (!_adNetworksEnabled)
        {
            return;
        }

        if (tapjoyManager == null)
        {
            // An existing object with this name is reused first, so only one helper exists per
            // run.
            tapjoyManager = GameObject.Find("TapjoyPluginHelper");

            if (tapjoyManager == null && tapjoyManagerPrefab != null)
            {
                tapjoyManager = (GameObject)GameObject.Instantiate(tapjoyManagerPrefab);
                // The name is set so later Find calls match this object. BeginTapjoy runs only on
                // a copy made here; a helper found by name is not started again.
                tapjoyManager.name = "TapjoyPluginHelper";
                if (tapjoyManager != null)
                {
                    tapjoyManager.GetComponent<TapjoyPluginHelper>().BeginTapjoy(Globals.isGoogleBuild);
                }
            }
        }
    }


    #region GREE
    public void GREEDashboard()
    {
        if (!GreeEnabled)
        {
            return;
        }
    }
    #endregion

    #region HeyZap
    public void OnHeyZapCheckIn()
    {
    }
    #endregion

    #region Android event handlers

    #region AdMob event handlers
    void didFailToLoadInterstitialEvent()
    {
    }

    void didFinishInterstitialEvent(string param)
    {
    }


    void didFailToLoadMoreAppsEvent()
    {
    }

    void didFinishMoreAppsEvent(string param)
    {
    }

    #endregion

    #region Vungle event handlers
    void vungleMoviePlayedEvent(Hashtable data)
    {
    }

    void vungleStatusUpdateEvent(Hashtable data)
    {
    }

    void vungleViewDidDisappearEvent()
    {
    }

    void vungleViewWillAppearEvent()
    {
    }
    #endregion

    #endregion
}
