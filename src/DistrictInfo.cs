/*
 * Controls one district tile on the level-select screen. It decides whether the district is
 * locked, from the brains collected in the previous district and from the ownership and cost of
 * its level pack. It also fetches the pack's streamed asset bundle. The static _downloadInProgress
 * lets one instance download at a time. Others set _queuedDownload and wait for the static
 * completion or error events, and every queued instance then retries after a random 1–5 s delay.
 * Awake subscribes to scene, store and download events, and OnDestroy removes them. OnLevelStarted
 * recomputes the lock state, and SelectDistrict handles taps.
 */
using UnityEngine;
using System;
using System.Collections;

public class DistrictInfo : MonoBehaviour
{
    public bool Locked;	
	public LevelLoadManager levelSlots;
	
	public string inAppPurchaseID; //null if a free district	
	public string lastLevelName;
	private int _lastSavedAssetVersion = 0;
	
	public UILabel brainCounter;
	public UILabel districtLabel;
	public UISprite lockChains;
	public UISprite lockIcon;
	public UILabel downloadingLabel;
	
	/// <summary>
	/// Set while this district waits for, or has failed, a download, and cleared only in
	/// OnDistrictDownloadComplete. LocalHandlerDistrictDownloadUpdate retries only while it is set.
	/// </summary>
	private bool _queuedDownload = false;
	private bool _requestedFreeDownload = false;
	public int District = 1;
	/// <summary>
	/// Compared with the sum of brains over the previous district's levels in
	/// CheckDistrictPrerequisites and OnLevelStarted.
	/// </summary>
	private int _minBrainsToUnlock = 20;
	/// <summary>
	/// In limited builds, Awake deactivates any district numbered above this.
	/// </summary>
	private int _lastFreeDistrict = 2;
	/// <summary>
	/// Used both in the bundle file name and as the cache version given to LoadFromCacheOrDownload.
	/// Being static, it is shared by all districts.
	/// </summary>
	private static int _assetVersion = Globals.saveVersion;
	private string _hostedURL = "https://s3.amazonaws.com/potz/";
	private string _DebugHostedURL = "http://www.devhost.example/zombie/levelpacks/";
	/// <summary>
	/// Holds the single district allowed to download. It is set in QueueForDownload and cleared by
	/// the holder on completion or error.
	/// </summary>
	static public DistrictInfo _downloadInProgress = null;

	private static void NETLOG(string log) {
	}
	
	/// <summary>
	/// Both events are static and every active district subscribes in Awake, so one district
	/// finishing or failing notifies all the others.
	/// </summary>
	public static event System.Action<System.Object> districtDownloadComplete;
	public static event System.Action<System.Object> districtDownloadError;
	
	void OnDistrictDownloadComplete()
	{
        _queuedDownload = false;
        _requestedFreeDownload = false;

        int brains;
        // A pack with a positive cost unlocks once its download finishes. A free or unpriced pack
        // still needs the brain threshold of the previous district.
        bool purchased = StoreManager.getInstance().CheckLevelPackCost(inAppPurchaseID) > 0;
        Locked = !purchased && !CheckDistrictPrerequisites(out brains);

        if ((GetComponent<Animation>() != null) && !Locked)
        {
            GetComponent<Animation>().Play("district_unlock");
        }


        if ( !Locked )
        {
            NETLOG("[DISTRICT] District unlocked [OnDistrictDownloadComplete()]: "+District);
        }

		ShowDownloadText(false);
		
		// Releasing the shared slot lets a waiting district claim it when its delayed
		// QueueForDownload runs.
		if(_downloadInProgress == this)
			_downloadInProgress = null;
		
		if (districtDownloadComplete != null)
		{
		    districtDownloadComplete(this);
		}
	}
	
	void OnDistrictDownloadError()
	{
		
		// _queuedDownload is left set here, so this district's own handler on the error event
		// schedules a retry as well.
		if(_downloadInProgress == this)
			_downloadInProgress = null;
			
		if (districtDownloadError != null)
		{
		    districtDownloadError(this);
		}
	}	
	
	protected void Awake()
	{	
		// District -1 only sets its label text. It returns before any subscription, so its lock
		// state and downloads are never updated.
		if (District == -1)
		{
			if (Globals.isLimitedBuild)
			{
				districtLabel.text = "\n" + Language.Get("KEY_MORELEVELSFULL_DISTRICTTAB");
			}
			else
			{
				districtLabel.text = "\n\n" + Language.Get("KEY_MORELEVELSSOON_DISTRICTTAB");
			}
			return;
		}
		
		// An empty ID is turned into null, so later null checks on inAppPurchaseID mean the
		// district has no level pack.
		if (inAppPurchaseID != null && inAppPurchaseID.Length == 0)
			inAppPurchaseID = null;
		
		if (inAppPurchaseID != null)
		{			
			// Districts with a level pack are hidden entirely in these builds.
			if (Globals.isNookBuild || Globals.isLimitedBuild) {
				gameObject.SetActiveRecursively(false);
				return;
			}
		}
		
		if (Globals.isLimitedBuild && District > _lastFreeDistrict)
		{
			gameObject.SetActiveRecursively(false);
			return;
		}
		
		// Both download events go to one handler, which acts only when this district is queued.
		SceneManager.LevelStarted += OnLevelStarted;
		StoreManager.reportLevelPackPurchaseSuccess += OnLevelPackPurchase;
		districtDownloadComplete += LocalHandlerDistrictDownloadUpdate;
		districtDownloadError += LocalHandlerDistrictDownloadUpdate;
		
		// The downloading label is used only by districts with a level pack.
		downloadingLabel.enabled = (inAppPurchaseID != null);
		
		if (_hostedURL.Contains("devhost")) {
			NETLOG("* * * Hosting link still assigned to test domain, needs"
				+" to be changed to AWS for production build * * *");
		}	
	}
	
	private void OnDestroy()
	{
		SceneManager.LevelStarted -= OnLevelStarted;
		StoreManager.reportLevelPackPurchaseSuccess -= OnLevelPackPurchase;
		districtDownloadComplete -= LocalHandlerDistrictDownloadUpdate;
		districtDownloadError -= LocalHandlerDistrictDownloadUpdate;
	}
	
	/// <summary>
	/// Checks to see if minimum brains have been collected in previous district
	/// </summary>
	/// <returns><c>true</c>, if district can be unlocked.</returns>
	private bool CheckDistrictPrerequisites(out int districtBrains)
	{
		// Example: with 10 slots and District 3, the loop adds levelBrainsCollected[10] to [19],
		// the levels of district 2. District 1 passes with 0 brains.
		districtBrains = 0;
		
		if (District == 1) // first district
			return true;
		
		PrefManager pref = SceneManager.getSceneManager().prefManager;
		
		int prevDistrictMin = (District-2)*levelSlots.slots.Length;
		int prevDistrictMax = (District-1)*levelSlots.slots.Length;
		
		for (int il = prevDistrictMin; il < prevDistrictMax; il++)
		{
			districtBrains += pref.levelBrainsCollected[il];
		}
		
		return districtBrains >= _minBrainsToUnlock;
	}
	
	private int GetDistrictBrains()
	{
		PrefManager pref = SceneManager.getSceneManager().prefManager;

		int districtBrains = 0;
		
		// Sums this district's own levels. Example: with 10 slots and District 3, indices 20 to
		// 29.
		int brainsMin = (District-1)*levelSlots.slots.Length;
		int brainsMax = District*levelSlots.slots.Length;
		
		for (int il = brainsMin ; il < brainsMax; il++)
		{
			districtBrains += pref.levelBrainsCollected[il];
		}

		return districtBrains;		
	}
	
	void OnLevelStarted(object obj, System.EventArgs args)
	{		
		int brains;
		StoreManager store = StoreManager.getInstance();
		bool inInventory = store.CheckPlayerOwnsLevelPack(inAppPurchaseID);
		bool prerequisites = CheckDistrictPrerequisites(out brains);

		districtLabel.text = Language.Get ("DISTRICT_0"+District);
		brainCounter.text = GetDistrictBrains() + "/30";
		
		// Every district above 1 starts locked. Only districts with no pack can unlock here, by
		// brains. Pack districts stay locked unless the owned-and-downloaded branch below clears
		// them.
		Locked = District > 1;		
		if (District > 1 && inAppPurchaseID == null)
		{
			Locked = brains < _minBrainsToUnlock;
		}
		
		// inInventory was read before this call. A pack added to the inventory inside it is queued
		// through OnLevelPackPurchase's delayed invoke, not through the branch below.
		CheckPriorAssetBundleFreeVersions();
		
		lockChains.enabled = Locked;
		lockIcon.enabled = Locked;
		
		if (inInventory)
		{
			if (IsDistrictDownloaded())
			{
				// A priced pack that is owned and downloaded is unlocked. A free pack still needs
				// the brains. Example: cost 0 with 15 brains stays locked, because 15 < 20.
				Locked = (store.CheckLevelPackCost(inAppPurchaseID) <= 0)
						 ? brains < _minBrainsToUnlock
						 : false;

				lockChains.enabled = Locked;
				lockIcon.enabled = Locked;
				ShowDownloadText(false);
				NETLOG("[DISTRICT] District unlocked [OnLevelStarted()]: "+District);
			}
			else
			{
				QueueForDownload();
			}
		}
	}
	
	void OnLevelPackPurchase(string purchaseID)
	{
		if (inAppPurchaseID != null && inAppPurchaseID.Length > 0)
		{		
			// Buying the all-levels purchase ID also queues every pack district.
			if (inAppPurchaseID == purchaseID || purchaseID == StoreManager.PurchaseIDAllLevels)
			{
			    // Invoke calls QueueForDownload by name after a random delay of 1 to 5 seconds.
			    Invoke("QueueForDownload", UnityEngine.Random.Range(1f, 5f));
			}
		}
	}
	
	void ShowDownloadText(bool show)
	{
		if (show)
		{
			// Shows 0 progress until VerifyStreamedLevelAssets updates the label each frame.
			downloadingLabel.text = string.Format(Language.Get("KEY_LEVELPACK_DOWNLOADING"), 0f);
			TweenColor stc = downloadingLabel.gameObject.GetComponent<TweenColor>();
			// The pulsing grey tween is created once and kept on the label object.
			if (stc == null)
			{
				stc = downloadingLabel.gameObject.AddComponent<TweenColor>();
				stc.from = Color.gray;
				Color end = Color.gray;
				end.a = 0.15f;
				stc.to = end;
				stc.duration = 0.75f;
				stc.style = UITweener.Style.PingPong;
				stc.Play(true);
			}
		}
		else
		{
			// A district without a pack shows the "available" text, and a pack district shows
			// nothing.
			downloadingLabel.text = (inAppPurchaseID != null)
				? string.Empty
				: Language.Get("KEY_LEVELPACK_AVAILABLE");
				
			TweenColor stc = downloadingLabel.gameObject.GetComponent<TweenColor>();
			if (stc != null)
			{
				// The tween is disabled rather than removed, and the label colour is reset to
				// white.
				stc.enabled = false;
				downloadingLabel.color = Color.white;
			}
		}
	}

	
	bool IsDistrictDownloaded()
	{
		// A pack counts as downloaded once its last level can be loaded as a streamed level. A
		// district without a pack always counts as downloaded.
		if (inAppPurchaseID != null)
		{
			return Application.CanStreamedLevelBeLoaded(lastLevelName);
		}
		
		return true;
	}
	
	IEnumerator VerifyStreamedLevelAssets()
	{
		string streamedFilename = string.Empty;


		
		// Example: ID "pack2" and version 3 on Android give "pack2_v3_Android.unity3d". Other
		// platforms without their own case get no platform suffix.
		if (Application.platform == RuntimePlatform.Android) {
			streamedFilename = inAppPurchaseID + "_v" + _assetVersion + "_Android.unity3d";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			streamedFilename = inAppPurchaseID + "_v" + _assetVersion + "_iOS.unity3d";
		} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
			streamedFilename = inAppPurchaseID + "_v" + _assetVersion + "_Windows.unity3d";
		} else {
			streamedFilename = inAppPurchaseID + "_v" + _assetVersion + ".unity3d";
		}
		
		ShowDownloadText(true);

		string streamedURL = _hostedURL+streamedFilename;

		if (Application.isEditor) {
		    streamedURL = _DebugHostedURL+streamedFilename;
		}

		// If the levels are already loadable, the district finishes at once without a request.
		bool cachedDownload = IsDistrictDownloaded();

		if (cachedDownload)
		{
			NETLOG("[DISTRICT] District "+District+" has been downloaded and cached locally");
			OnDistrictDownloadComplete();
			yield break;        
		}
		NETLOG("Loading from web or local cache: "+streamedURL);
		
		// Passing _assetVersion as the cache version means a bundle cached under a different
		// version is downloaded again.
		WWW download = WWW.LoadFromCacheOrDownload(streamedURL, _assetVersion);

		while(!download.isDone)
		{
			downloadingLabel.text = string.Format(Language.Get("KEY_LEVELPACK_DOWNLOADING"), download.progress);
			yield return new WaitForEndOfFrame();
		}

		// On a web error, the district is marked queued so the error event makes it re-queue
		// itself.
		if (download.error != null)
		{
			NETLOG ("Download of levelpack interrupted, queueing for restart.  Web response = "+download.error);
			_queuedDownload = true;
			
			OnDistrictDownloadError();
			yield break;
		}
	
		AssetBundle levelAsset = download.assetBundle;
		// A finished request with no asset bundle is also treated as an error.
		if (levelAsset == null)
		{
			OnDistrictDownloadError();
			yield break;
		}
		NETLOG( "Download complete for district "+District);
		OnDistrictDownloadComplete();
	}
	
	void AnimateOnClickConditional(System.Object sender)
	{
		((AnimateOnClick)sender).conditionalResponse = !Locked;
	}
	
	/// <summary>
	/// In limited builds, this shows a popup whose confirm calls UpsellToPaidVersion on this
	/// object. Otherwise it does nothing.
	/// </summary>
	void SelectMoreLevelsSoonDistrict()
	{
		if (Globals.isLimitedBuild)
		{
			SceneManager sceneManager = SceneManager.getSceneManager();
			sceneManager.popupDialog.Show(
				"BUTTON_OK", "BUTTON_CANCEL", 
				"KEY_UPSELLFULLVERSION", 
				gameObject, "UpsellToPaidVersion", null
			);
		}
	}
	
	void UpsellToPaidVersion()
	{
		StoreManager.getInstance().HandleUpsell();
	}
	

	void SelectDistrict()
	{
		StoreManager store = StoreManager.getInstance();
		SceneManager sceneManager = SceneManager.getSceneManager();
		
		// For a pack district, an unowned pack opens a buy or download prompt, and an owned pack
		// that is not yet downloaded shows a notice and queues it. Either case returns before the
		// lock check.
		if (inAppPurchaseID != null)
		{
			if (!store.CheckPlayerOwnsLevelPack(inAppPurchaseID))
			{
				sceneManager.popupDialog.Show(
				"BUTTON_OK", "BUTTON_CANCEL", 
				(store.CheckLevelPackCost(inAppPurchaseID) <= 0)
					? "KEY_DOWNLOADFREELEVELPACK"
					: "KEY_PURCHASELEVELPACK",
				SceneManager.getSceneManager().gameObject, "GoToLevelPurchase", null
				);
				return;
			}
			
			if (!IsDistrictDownloaded())
			{
				sceneManager.popupDialog.Show("BUTTON_OK", null, "KEY_DOWNLOADINPROGRESS", null, null, null);
				QueueForDownload();
				return;
			}		
		}
		
		if (Locked)
		{
			sceneManager.popupDialog.Show("BUTTON_OK", null, "KEY_DISTRICT_MINBRAINS", null, null, null);
		} else {
		    levelSlots.SetupStage(District);
		}
	}
	
	void QueueForDownload()
	{
		// The slot holder returns at once, so repeated calls never start a second coroutine for
		// the same district.
		if (_downloadInProgress == this)
			return;				
		
		_queuedDownload = true;
		
		// If the slot is free, this district claims it and starts the download. Otherwise it shows
		// the pulsing label and waits for another district's completion or error event.
		if (_downloadInProgress == null)
		{
			NETLOG("Download queue obtained for district assets "+gameObject.name);
			_downloadInProgress = this;
			StartCoroutine(VerifyStreamedLevelAssets());
		}
		else
		{
			NETLOG("Download queue in holding queue for district assets "+gameObject.name);
			NETLOG("Active download object = "+_downloadInProgress.name);
			ShowDownloadText(true);
		}
	}
	
	void LocalHandlerDistrictDownloadUpdate( object districtObject )
    {
		// Every district receives every completion and error event. Only those still marked queued
		// schedule a retry.
		if (!_queuedDownload)
			return;
			
		NETLOG("Local handler message received, preparing to invoke QueueForDownload "+gameObject.name);
		
		Invoke("QueueForDownload", UnityEngine.Random.Range(1f, 5f));
	}
	
	void VersionCheckOnAssetBundle()
	{
		// Checks again every 5 s while any download is active or this district is queued, and only
		// then writes the asset version to PlayerPrefs.
		if( (_downloadInProgress) || (_queuedDownload) )
		{
			Invoke("VersionCheckOnAssetBundle", 5f);

			NETLOG("Invoking VersionCheckOnAssetBundle");
		}
		else 
		{
			PlayerPrefs.SetInt("lastSavedAssetVersion", _assetVersion);
			
			NETLOG("VersionCheckOnAssetBundle set to version " + _assetVersion);
		}
		
	}
	
	/// <summary>
	/// Check for any free asset bundles that we may have downloaded
	/// </summary>
	void CheckPriorAssetBundleFreeVersions()
	{
		// Only free packs the player does not yet own go on. If the player has any brains in this
		// district, the pack is added to the inventory and handled like a purchase, which queues
		// its download.
		if (inAppPurchaseID == null)
			return;
		
		StoreManager store = StoreManager.getInstance();
		
		if (store.CheckLevelPackCost(inAppPurchaseID) > 0)
			return;

		if (store.CheckPlayerOwnsLevelPack(inAppPurchaseID))
			return;
			
		if (GetDistrictBrains() > 0)
		{
			StoreManager.AddToInventory(inAppPurchaseID, 1, SceneManager.getSceneManager().prefManager);
			OnLevelPackPurchase(inAppPurchaseID);
			store.RefreshAvailableLevelPacks();
		}
	}
}
