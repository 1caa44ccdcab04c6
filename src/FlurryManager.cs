/*
 * Static front end for the Flurry analytics agent, hosted on one object that survives scene loads.
 * Start opens a session outside the editor; a pause ends the session and a resume opens a new one,
 * and quitting ends it. The report methods do nothing in the editor and otherwise call
 * ValidateInstance first, which opens a session if none has been opened yet, except in debug
 * builds. The ad methods return false or do nothing until a session has been started.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryManager : MonoBehaviour
{
    static bool _initialized;

    static private string flurryKey_GooglePlay = "YOUR_FLURRY_KEY_GOOGLEPLAY";
    static private string flurryKey_Kindle = "YOUR_FLURRY_KEY_KINDLE";
    static private string flurryKey_Nook = "YOUR_FLURRY_KEY_NOOK";

    static void StartFlurrySession()
    {
        _initialized = true;
        FlurryAgent.Instance.setContinueSessionMillis(15000L); //15 seconds

        // Kindle is tested first, so if both build flags are set the Kindle key wins; any other
        // build uses the default key.
        if (Globals.isKindleBuild)
        {
            FlurryAgent.Instance.onStartSession(flurryKey_Kindle);
        }
        else if (Globals.isNookBuild)
        {
			FlurryAgent.Instance.onStartSession(flurryKey_Nook);
		}
        else
        {
            FlurryAgent.Instance.onStartSession(flurryKey_GooglePlay);
        }

        // The device's unique identifier is sent as the user ID, so every session from one device
        // shares it.
        FlurryAgent.Instance.setUserID(SystemInfo.deviceUniqueIdentifier);
    }

    static FlurryManager _instance;

    public static FlurryManager getInstance()
    {
        return _instance;
    }

    void Awake()
    {
        // The host object is renamed after this class.
        gameObject.name = GetType().ToString();
        DontDestroyOnLoad(this);

        _instance = this;
    }

    void Start()
    {
        if (Application.isEditor)
        {
            return;
        }

        StartFlurrySession();
    }

    void OnApplicationPause(bool bPause)
    {
        if (Application.isEditor)
        {
            return;
        }

        if (bPause)
        {
            FlurryAgent.Instance.onEndSession();
        }
        else
        {
            StartFlurrySession();
        }
    }

    void OnApplicationQuit()
    {
        if (Application.isEditor)
        {
            return;
        }

        FlurryAgent.Instance.onEndSession();
    }

    static void ValidateInstance()
    {
        if (Application.isEditor)
        {
            return;
        }

        // onEndSession does not reset _initialized, so after a pause this opens nothing; the
        // resume branch of OnApplicationPause starts the next session instead.
        if (!_initialized && !Debug.isDebugBuild)
        {
            StartFlurrySession();
            _initialized = true;
        }
    }

    static public void ReportEvent(string eventItem)
    {
        if (Application.isEditor)
        {
            return;
        }

        ValidateInstance();
        FlurryAgent.Instance.logEvent(eventItem);
    }

    static public void ReportEvent(string eventItem, Dictionary<string, string> eventParams)
    {
        if (Application.isEditor)
        {
            return;
        }

        ValidateInstance();
        FlurryAgent.Instance.logEvent(eventItem, eventParams);
    }

    static public void ReportTimedEvent(string eventItem)
    {
        if (Application.isEditor)
        {
            return;
        }

        ValidateInstance();
        FlurryAgent.Instance.logTimedEvent(eventItem);
    }

    static public void EndTimedEvent(string eventItem)
    {
        if (Application.isEditor)
        {
            return;
        }

        ValidateInstance();
        FlurryAgent.Instance.endTimedEvent(eventItem);
    }

    static public bool ShowFlurryAd(bool fullscreen, int xPos, int yPos)
    {
        if (!_initialized)
        {
            return false;
        }

        return false;
    }


    static public void HideFlurryAd()
    {
        if (!_initialized)
        {
            return;
        }
    }
}
