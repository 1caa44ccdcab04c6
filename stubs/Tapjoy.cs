// Stand-in for the Tapjoy ad network plugin: connects at once, records each ad call, shows no ad and never spends points.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TapjoyHelpers : MonoBehaviour
{
	public static List<string> calls = new List<string>();

	public bool InitTapjoy() { calls.Add("InitTapjoy"); return true; }
	public void LoadFullPageAd() { calls.Add("LoadFullPageAd"); }
	public void LoadBannerAds(int x, int y, bool b) { calls.Add("LoadBannerAds " + x + " " + y + " " + b); }
	public void HideAllAds() { calls.Add("HideAllAds"); }
}

public class SpentArgs : EventArgs
{
	public int numPoints;
}

public class TapjoyPluginHelper : MonoBehaviour
{
	public bool IsFeatureAppLoaded;
	public static event EventHandler SpentTapjoyPoints;

	// Connects; the featured-app request is answered at once, so it counts as loaded.
	public void BeginTapjoy(bool isGoogleBuild)
	{
		TapjoyPlugin.tapjoyConnectInstance = this;
		IsFeatureAppLoaded = true;
	}

	// Test only: reports that the user spent n points in the offerwall.
	public static void ReportSpentPoints(int n)
	{
		if (SpentTapjoyPoints != null) SpentTapjoyPoints(null, new SpentArgs { numPoints = n });
	}
}

public static class TapjoyPlugin
{
	public static object tapjoyConnectInstance;
	public static List<string> calls = new List<string>();

	public static void ShowFeaturedAppFullScreenAd() { calls.Add("ShowFeaturedAppFullScreenAd"); }
	public static void ShowOffers() { calls.Add("ShowOffers"); }
	public static void GetTapPoints() { calls.Add("GetTapPoints"); }
}
