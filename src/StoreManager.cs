/*
 * Runs the in-game store: it decides which catalog items to offer, lays them out in typed UI
 * slots, charges coins or starts a platform in-app purchase, and records what the player owns.
 * Each level start wires up the billing plugin for the build and picks the offer list: the trial
 * list, the list cached in prefs, or a fresh list fetched from the web. PopulateStore then turns
 * that comma-separated list into filled slots. Purchases either spend coins right away or wait for
 * a billing callback that feeds purchaseIAPSucceededEvent. Ownership lives in the prefs string
 * purchasedItems as "id:count" pairs, which the static helpers read and rewrite.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour {

	/// <summary>
	/// Raised with the level pack's purchase ID each time a level pack purchase is confirmed,
	/// including repeats of a pack already owned.
	/// </summary>
	public static event Action<string> reportLevelPackPurchaseSuccess;
	/// <summary>
	/// Raised with the purchase ID of every coin purchase and of every confirmed in-app purchase.
	/// </summary>
	public static event Action<string> itemPurchaseSuccess;
	
	public AudioClip purchaseSuccess;
	public AudioClip purchaseFail;
	public AudioClip normalClick;
	public UILabel displayCoins;	
	public ZombieDressUp zombieDressStore;
	public GameObject buttonEarnBrains;	
	public GameObject groupBrainsCounter;


	/// <summary>
	/// Set in Awake; the static helpers such as CheckPlayerOwnsItem go through it and return false
	/// while it is null.
	/// </summary>
	private static StoreManager _instance;				//Singleton instance for connecting this class to the scene.

	/// <summary>
	/// Becomes true at the end of the first OnLevelStarted setup. Until then, spent points are
	/// banked in preLoadedCoins, because the prefs needed to store them may not exist yet.
	/// </summary>
	private static bool storeInitialized = false;		
	private static int preLoadedCoins = 0;				//Cache coin earnings that are received before the scene is ready to store them.

	private SceneManager _sceneManager;
	private AdNetworkPluginManager _adNetworks;

	public GameObject powerupSlotsHeader;			//Group of GameObjects that shows the powerup header (for the cell slots that can become populated).
	public StoreItemDisplayHelper[] powerupSlots;	//Each of the cells in the mapping grid.
	public GameObject levelSlotsHeader;
	public StoreItemDisplayHelper[] levelSlots;
	public GameObject currencySlotsHeader;
	public UILabel currencySlotsHeaderLabel;
	public StoreItemDisplayHelper[] currencySlots;
	public GameObject scrollablePanel;

	/// <summary>
	/// Entries are matched by purchaseID against the comma-separated lists in availableItems and
	/// from the web.
	/// </summary>
	public StoreItem[] storeItems;						//Full set of information on every item (including ones not currently available).

	/// <summary>
	/// Stays false until the billing plugin reports support through SetEnableInAppPurchases or
	/// SetEnableAmazonInAppPurchases; HandleIAP does nothing for a paid item while it is false.
	/// </summary>
	private bool enableInAppPurchase;

	#region StoreItemClassDeclaration
	
	[Serializable]
	public class StoreItem
	{
		public string itemName;
		public string description;
		public string displaySprite;
		public int cost;
		public itemTypeEnum type;
		public GameObject prefab;
		public int count;
		public string purchaseID;
		public bool LiteVersionOnly = false;
	}
	

	public enum itemTypeEnum
	{
		powerup = 0,
		level,
		currency,
	}
	
	#endregion
	
	#region Singleton
	
	public static StoreManager getInstance()
	{
		return _instance;
	}
	
    public static string FullVersionUpsellID
    {
        get { return "fullversionupsell"; }
    }

    public static string PurchaseIDAllLevels
    {
        get { return "levelpackall"; }
    }

    private void OnReportLevelPackPurchaseSuccess( string levelPurchaseID, bool notifyUser )
    {
        if (reportLevelPackPurchaseSuccess != null)
        {
            reportLevelPackPurchaseSuccess(levelPurchaseID);
        }

        if (notifyUser)
        {
            SceneManager.getSceneManager().popupDialog.Show("BUTTON_OK", null, "KEY_LEVELPACK_PURCHASED", null, null, null);
        }
    }

    private void OnItemPurchaseSuccess(string purchaseItemID)
    {
        if (itemPurchaseSuccess != null)
        {
            itemPurchaseSuccess(purchaseItemID);
        }
    }
	
	void Awake()
	{
		// Assigned before anything else so that static callers can reach this scene's store.
		_instance = this;
		SceneManager.LevelStarted += new EventHandler(OnLevelStarted);
		ReadDataFromWeb.DataReceived += new Action<string>(OnStoreCodeReceived);
        if (!Globals.isNookBuild)
	{
		TapjoyPluginHelper.SpentTapjoyPoints += new EventHandler(OnTapjoyPointsSpent);
	}
	
	
		// Joins every catalog purchaseID into one list, for example "a,b,c"; TrimEnd drops the
		// comma left after the last entry. ValidateNewItems tests web data against this string,
		// and the Nook build shows it as the offer list.
		AllStoreItems = string.Empty;
		foreach (var availItem in storeItems)
		{
			AllStoreItems += availItem.purchaseID;
			AllStoreItems += ",";
		}
		
		AllStoreItems = AllStoreItems.TrimEnd(',');	

        buttonEarnBrains.SetActiveRecursively(!Globals.isNookBuild);
	}

	void Start()
	{
		_sceneManager = SceneManager.getSceneManager();
	}

	void OnDestroy()
	{
		SceneManager.LevelStarted -= new EventHandler(OnLevelStarted);
		ReadDataFromWeb.DataReceived -= new Action<string>(OnStoreCodeReceived);

        if (!Globals.isNookBuild)
		{
			TapjoyPluginHelper.SpentTapjoyPoints -= new EventHandler(OnTapjoyPointsSpent);
		}

		if (Globals.isGoogleBuild)
		{
			IABAndroidManager.purchaseSucceededEvent -= purchaseIAPSucceededEvent;
			IABAndroidManager.billingSupportedEvent -= SetEnableInAppPurchases;
			IABAndroidManager.transactionsRestoredEvent -= GoogleTransactionsRestoredEvent;
		}
		else if (Globals.isKindleBuild)
		{
			AmazonIAPManager.purchaseSuccessfulEvent -= purchaseAmazonIAPSucceededEvent;
			AmazonIAPManager.onSdkAvailableEvent -= SetEnableAmazonInAppPurchases;
			AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= purchaseAmazonUpdatesRequestSuccessfulEvent;
			AmazonIAPManager.itemDataRequestFinishedEvent -= initiateItemDataRequestComplete;
		}
	}

	/// <summary>
	/// Runs on every level start, and the order of its steps matters. Billing is hooked up and the
	/// offer list chosen before the store is marked initialized. Banked points are added only after
	/// prefs are reachable. The coin label and slots are refreshed last so they reflect both.
	/// </summary>
	void OnLevelStarted(object obj, EventArgs args)
	{
		_sceneManager = SceneManager.getSceneManager();
		_adNetworks = AdNetworkPluginManager.getInstance();

        if (Globals.isGoogleBuild)
        {
            SetupGoogleIAP();
        }
        else if (Globals.isKindleBuild)
        {
            SetupAmazonIAP();
        }

        if (Globals.isLimitedBuild)
        {
            // Trial builds always use the fixed trial list and never ask the web.
            currencySlotsHeaderLabel.text = Language.Get("KEY_UPSELL_HEADER");
            availableItems = DefaultStoreItems_LimitedTrialVersion;
        }
        else
        {
            if (!Globals.isNookBuild)
            {
                // A list saved by an earlier OnStoreCodeReceived is shown at once; the web lookup
                // below may then replace it once its reply arrives.
                if (_sceneManager.prefManager.storeOfferItems.Length > 0)
                {
                    availableItems = _sceneManager.prefManager.storeOfferItems;
                }
                LookupAvailItemsFromWeb();
            }
            else
           {
            availableItems = AllStoreItems;
          }
          
            EnableFreeLevelPacks();
        }

		storeInitialized = true;
		// Points spent before the store was ready were held in the static preLoadedCoins; they are
		// moved into the saved coin total once, and the cache is then cleared.
		if (preLoadedCoins > 0)
		{
			_sceneManager.prefManager.playerCoins += preLoadedCoins;
			preLoadedCoins = 0;
		}

		UpdateCoinDisplay();
		PopulateStore();

        // When a caller asked to open the store, a click on the store button is simulated. The
        // flag is cleared whether or not the button was found, so the store opens at most once per
        // request.
        if (_sceneManager.prefManager.gotoStore)
        {
            GameObject storeButton = GameObject.Find("Store_Btn_bgrd");
            if (storeButton != null)
            {
                storeButton.SendMessage("OnClick");
            }
        }
        _sceneManager.prefManager.gotoStore = false;
	}

	void UpdateCoinDisplay()
	{
		displayCoins.text = _sceneManager.prefManager.playerCoins.ToString();		
	}


	/// <summary>
	/// On resume the Tapjoy point balance is queried again, and any spent points come back through
	/// OnTapjoyPointsSpent. On pause prefs are written, so coins and inventory survive if the app
	/// is killed in the background.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
        if (!bPause && !Globals.isNookBuild && TapjoyPlugin.tapjoyConnectInstance != null)
		{
			TapjoyPlugin.GetTapPoints();
		}

		if (bPause && PrefManager.getInstance() != null)
		{
			PrefManager.getInstance().WritePrefs();
		}
	}
	

	/// <summary>
	/// Adds spent points to the coin total when the store is ready; otherwise it banks them for
	/// OnLevelStarted. Example: 30 points before any level start leave preLoadedCoins at 30, and
	/// the next OnLevelStarted adds 30 coins.
	/// </summary>
	void OnTapjoyPointsSpent(object obj, EventArgs args)
	{
		SpentArgs spentArgs = args as SpentArgs;

		if (storeInitialized && _instance != null)
		{
			_instance._sceneManager.prefManager.playerCoins += spentArgs.numPoints;
			_instance.UpdateCoinDisplay();			
			_sceneManager.PlayAudioClip(purchaseSuccess, Vector3.zero, 1);
		}
		else
		{
			//Store the tapjoy points until the scene loads.
			preLoadedCoins += spentArgs.numPoints;
		}
	}


	/// <summary>
	/// Called with the pressed button; its parent's parent is the row that holds the
	/// StoreItemDisplayHelper and the item it shows.
	/// </summary>
	void BuyStoreItem(GameObject obj)
	{
		GameObject parentRow = obj.transform.parent.transform.parent.gameObject;
		StoreItemDisplayHelper row = parentRow.GetComponent<StoreItemDisplayHelper>();
		StoreManager.StoreItem item = row.currentItem;

		if (row != null)
		{
			// The catalog entry with ID "tapjoy" is not a sale; it opens the offer wall instead.
			if (row.currentItem.purchaseID.CompareTo("tapjoy") == 0)
			{
                _sceneManager.PlayAudioClip(normalClick, Vector3.zero, 1);
				ShowOfferwall();
				return;
			}
			
			// Only powerups with a nonzero cost are checked against the coin balance. Free items,
			// currency and level packs pass straight through, because the latter two are paid
			// through the platform or cost nothing.
			if (item.cost == 0 ||
				item.type == StoreManager.itemTypeEnum.currency ||
				item.type == StoreManager.itemTypeEnum.level ||
				item.cost <= _sceneManager.prefManager.playerCoins)
			{
				switch (item.type)
				{
					case StoreManager.itemTypeEnum.currency:
						_sceneManager.PlayAudioClip(normalClick, Vector3.zero, 1);
						HandleIAP(item);
					break;
					
					case StoreManager.itemTypeEnum.powerup:
						_sceneManager.prefManager.playerCoins -= item.cost;
						StoreManager.AddToInventory(item.purchaseID, item.count, _sceneManager.prefManager);
                        zombieDressStore.RefreshAvailableItems();

						// A powerup with count 0 can be owned only once, so its row is hidden and
						// the table re-laid out; PopulateStore also skips such items once they are
						// owned.
						if (item.count == 0)
						{
							row.gameObject.SetActiveRecursively(false);
							GetComponentInChildren<UITable>().Reposition();
						}
						else if (item.purchaseID.CompareTo(InventoryManager.invulnerableID) == 0)
						{
							//refresh purchase count
							int shieldsCount = StoreManager.CheckPlayerOwnsCount(InventoryManager.invulnerableID, _sceneManager.prefManager);
							// The shield row shows the count the player now owns, read back from
							// purchasedItems after AddToInventory updated it.
							row.counterRoot.SetActiveRecursively( shieldsCount > 0 );
							row.counter.text = "" + shieldsCount;
						}
						
						ReportPurchase( item );
						_sceneManager.PlayAudioClip(purchaseSuccess, Vector3.zero, 1);
					break;
					
					case StoreManager.itemTypeEnum.level:
						_sceneManager.PlayAudioClip(normalClick, Vector3.zero, 1);

						//For items with a zero brain cost, just add it to inventory--don't bother 
						//talking with the IAP service because there is no transaction cost.
						if (item.cost == 0)
						{
							// Free packs skip the billing service and go straight down the path a
							// confirmed purchase takes, which adds the pack, raises events and
							// saves prefs.
							purchaseIAPSucceededEvent(item.purchaseID);
						}
						else
						{
							HandleIAP(item);	
						}
					break;
				}
			}
			else
			{
				_sceneManager.PlayAudioClip(purchaseFail,Vector3.zero,1);
								
				// The popup's OK button calls OkToBrainBucks on this object by name, which leads
				// the player to the offer wall to earn more coins.
				if ((Globals.isGoogleBuild || Globals.isKindleBuild) && item.type == itemTypeEnum.powerup)
				{
					_sceneManager.popupDialog.Show("BUTTON_OK", "BUTTON_CANCEL",
				                           		"KEY_NEEDMOREFUNDS",
				                           		this.gameObject, "OkToBrainBucks", null);	
				}
			}
			
			UpdateCoinDisplay();
		}
	}

	void OkToBrainBucks()
	{
		ShowOfferwall();
	}


	// -------- SHOPPING LISTS ------------

	
	void ReportPurchase(StoreManager.StoreItem item)
	{
		// Sends the coin purchase to analytics together with the player's saved win, loss and
		// play-time totals, then raises itemPurchaseSuccess.
		Dictionary<string,string> purchaseProperties = new Dictionary<string,string>();
		int totalPlayTime= PlayerPrefs.GetInt("TotalLevelTime",0);
		int lostCount = PlayerPrefs.GetInt( "LevelsLost", 0 );
		int winCount = PlayerPrefs.GetInt( "LevelsWon", 0);					

		purchaseProperties.Add("Item Name", Language.Get( item.itemName ));
		purchaseProperties.Add("Coin Cost", "" + item.cost);
		purchaseProperties.Add("Levels Won","" + winCount);
		purchaseProperties.Add("Levels Lost","" + lostCount);
		purchaseProperties.Add("Total Play Time", "" + totalPlayTime);
		
		FlurryManager.ReportEvent("Purchased Item",purchaseProperties);
		OnItemPurchaseSuccess(item.purchaseID);
	}
	
	/// <summary>
	/// purchasedItems is a comma-separated list of "id:count" pairs, and this method adds
	/// countDelta to one entry. A new ID is appended; an existing one is rebuilt with the count
	/// clamped at zero. Example: "invincible1:2,hat_crown:1" with ("invincible1", -3) gives 2 - 3 =
	/// -1, clamped to 0, so the string becomes "invincible1:0,hat_crown:1".
	/// </summary>
	public static void AddToInventory(string purchaseItem, int countDelta, PrefManager prefs)
	{		
		if (prefs.purchasedItems.Length==0)
		{
			prefs.purchasedItems = purchaseItem + ":" + countDelta;
		}
		else
		{			
			if (!prefs.purchasedItems.Contains( purchaseItem + ":"))
			{
				prefs.purchasedItems += "," + purchaseItem + ":" + countDelta;
			}
			else
			{
				//Need to increment the item count currently in inventory.			

				//first, unpack each CSV entry
				string[] purchaseGroups = prefs.purchasedItems.Split(',');
				// The list is rebuilt entry by entry so the other pairs keep their order and only
				// the matching pair gets a new count.
				string newPurchaseItems = string.Empty;
				
				foreach (string record in purchaseGroups)
				{		
					string recordToWrite = record;
					if (record.Contains( purchaseItem + ":" )) //purchaseID to increment
					{
						int delimiterIndex = record.IndexOf(":");
						string value = record.Remove(0, delimiterIndex + 1);
						int newCount = countDelta + int.Parse(value);              // remove the old value
						if (newCount < 0)
						{
							newCount = 0;
						}
						recordToWrite = purchaseItem + ":" + newCount;     // and add the new value
					}			
					
					if (newPurchaseItems.Length > 0)
					{
						newPurchaseItems += "," + recordToWrite;
					}
					else
					{
						newPurchaseItems = recordToWrite;
					}
				}				
				prefs.purchasedItems = newPurchaseItems;
			}	
		}
	}
		
	/// <summary>
	/// Ownership means the "id:" key appears in the list, whatever its count. A pair with count 0
	/// still counts as owned.
	/// </summary>
	public bool CheckPlayerOwns(string purchaseID)
	{
		PrefManager prefs = _sceneManager.prefManager;
		
		if (prefs==null || prefs.purchasedItems == null || prefs.purchasedItems.Length == 0)
		{
			return false;
		}

		return prefs.purchasedItems.Contains( purchaseID + ":");
	}

    public bool CheckPlayerOwnsLevelPack(string levelPurchaseID)
    {
        if (levelPurchaseID == null)
        {
            return false;
        }

        PrefManager prefs = _sceneManager.prefManager;

        if (prefs == null || prefs.purchasedItems == null || prefs.purchasedItems.Length == 0)
        {
            return false;
        }

        // Owning the all-levels purchase counts as owning every individual pack.
        return prefs.purchasedItems.Contains(levelPurchaseID + ":") || prefs.purchasedItems.Contains(PurchaseIDAllLevels + ":");
    }

    /// <summary>
    /// Returns the catalog cost of the first entry with this ID. It returns 0 both for free packs
    /// and for IDs that are not in the catalog.
    /// </summary>
    public int CheckLevelPackCost(string levelPurchaseID)
    {
        if (levelPurchaseID == null || levelPurchaseID.Length == 0)
        {
            return 0;
        }

        foreach (StoreManager.StoreItem item in storeItems)
        {
            if (item.purchaseID == levelPurchaseID)
            {
                return item.cost;
            }	
        }
        return 0;
    }
	
	public static bool CheckPlayerOwnsItem(string purchaseID)
	{
		if (_instance == null)
		{
			return false;
		}
		
		return _instance.CheckPlayerOwns(purchaseID);
	}
	
	/// <summary>
	/// Reads the count that follows "id:". Example: with "a:2,b:5", asking for b gives the tail
	/// "5", which has no comma, so it parses to 5. Asking for a gives "2,b:5", which is cut at the
	/// comma to "2".
	/// </summary>
	public static int CheckPlayerOwnsCount(string purchaseID, PrefManager prefs)
	{		
		if (prefs.purchasedItems.Length == 0)
		{
			return 0;
		}

		string matchTarget = purchaseID + ":";

		if (!prefs.purchasedItems.Contains(matchTarget))
		{
			return 0;
		}
		
		int pos = prefs.purchasedItems.IndexOf(matchTarget) + matchTarget.Length;
		string temp = prefs.purchasedItems.Substring(pos);
		int pos2 = temp.IndexOf(",");
		
		if (pos2 > 0)
		{
			temp = temp.Substring(0, pos2);
		}
		
		return int.Parse(temp);
	}


	private static string _purchasePrefix = string.Empty;
    private static string _googleIAPKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";


    /// <summary>
    /// The starting offer list, used until the prefs cache, the web or a special build replaces
    /// availableItems.
    /// </summary>
    public static string DefaultStoreItems = "invincible1," +
                                              "hat_fairywings," +
                                              "hat_PartyHat,hat_crown," +
                                              "levelpackcharlie,levelpackharvey,levelpack1,levelpack2," +
                                              "realcurrency1,realcurrency2,realcurrency3," + "tapjoy";


    public static string DefaultStoreItems_LimitedTrialVersion = "invincible1," + "hat_PartyHat,fullversionupsell";

	private string availableItems = DefaultStoreItems;
	private string AllStoreItems = string.Empty;
	private string potzWebStore = "http://www.zombiegamestudio.example/zombie/potzstore.php";
	
	/// <summary>
	/// Minimum age in hours of the last store check before LookupAvailItemsFromWeb queries again.
	/// </summary>
	private static double s_DeltaStoreTimeCheck = 4.0;

	/// <summary>
	/// Queries the web store list when the last check is more than s_DeltaStoreTimeCheck hours old
	/// or no items are listed. The reply arrives later through ReadDataFromWeb.DataReceived into
	/// OnStoreCodeReceived.
	/// </summary>
	void LookupAvailItemsFromWeb()
	{
		bool noItemsAvailable = (availableItems.Length == 0);

		//Only download the code every few hours.
		System.DateTime currentTime = System.DateTime.Now;
		
		System.DateTime lastYear = currentTime.AddYears(-1);
		// With nothing saved, the defaults put the last check at this moment one year ago, so
		// delta is about 8760 hours and the first run always queries.
		int lastCheckDay = PlayerPrefs.GetInt("LastDayReadingStore", lastYear.Day);
		int lastCheckMonth = PlayerPrefs.GetInt("LastMonthReadingStore", lastYear.Month);
		int lastCheckYear = PlayerPrefs.GetInt("LastYearReadingStore", lastYear.Year);
		int lastCheckHour = PlayerPrefs.GetInt("LastHourReadingStore", currentTime.Hour);
		int lastCheckMinute = PlayerPrefs.GetInt("LastMinuteReadingStore", currentTime.Minute);
		System.DateTime lastCheckTime = new DateTime(lastCheckYear, lastCheckMonth, lastCheckDay, lastCheckHour,lastCheckMinute, 1);
		TimeSpan delta = currentTime.Subtract(lastCheckTime);

		if (delta.TotalHours > s_DeltaStoreTimeCheck || availableItems.Length == 0)
		{
			// The check time is saved before the query is sent, so a failed or rejected reply
			// still waits for the next interval.
			PlayerPrefs.SetInt("LastDayReadingStore", currentTime.Day);
			PlayerPrefs.SetInt("LastMonthReadingStore", currentTime.Month);
			PlayerPrefs.SetInt("LastYearReadingStore", currentTime.Year);
			PlayerPrefs.SetInt("LastHourReadingStore", currentTime.Hour);
			PlayerPrefs.SetInt("LastMinuteReadingStore", currentTime.Minute);

			ReadDataFromWeb reader = GetComponent<ReadDataFromWeb>();
			if (reader == null)
			{
				reader = gameObject.AddComponent<ReadDataFromWeb>();
			}
			// A random query value from 10000 to 89999 makes each request URL different.
			reader.SendQuery(potzWebStore + "?cachebreaker=" + UnityEngine.Random.Range(10000,90000));

			Dictionary<string,string> actionProperties = new Dictionary<string,string>();		       
			actionProperties.Add("Hours since last update",delta.TotalHours.ToString());
			FlurryManager.ReportEvent("Checked for new store items", actionProperties);
		}
	}


	/// <summary>
	/// Accepts a web list only when at least three of its entries occur in AllStoreItems. The
	/// accepted list is saved to prefs, so later level starts show it before the next web check.
	/// </summary>
	public void OnStoreCodeReceived(string data)
	{
       if (ValidateNewItems(data) >= 3)
       {	
		availableItems = data;			
			_sceneManager.prefManager.storeOfferItems = availableItems;

			// The two free packs are put back in case the web list left them out, and then the
			// slots are rebuilt from the new list.
			EnableFreeLevelPacks();

		PopulateStore();
	}
	}

	/// <summary>
	/// Uses an exact, case-sensitive match; returns null for unknown IDs, which PopulateStore
	/// skips.
	/// </summary>
	public StoreItem LookupStoreItemFromID(string purchaseID)
	{
		foreach (StoreItem item in storeItems)
		{
			if (item.purchaseID.CompareTo(purchaseID)==0)
				return item;
		}		
		return null;
	}
	

	/// <summary>
	/// Puts the item in the first empty slot of its type and shows that type's header. If every
	/// slot of that type is filled, the item is not shown.
	/// </summary>
	void AddItemToStore(StoreItem newItem)
	{
		if (null == newItem)
		{
			return;
		}

		switch (newItem.type)
		{
			case StoreManager.itemTypeEnum.powerup:
			{
				foreach (StoreItemDisplayHelper slot in powerupSlots)
				{
					if (slot.currentItem == null)
					{
						SetupSlot(slot, newItem);
						powerupSlotsHeader.SetActiveRecursively(true);

						if (newItem.purchaseID == InventoryManager.invulnerableID)
						{
							int shieldsCount = StoreManager.CheckPlayerOwnsCount(InventoryManager.invulnerableID, _sceneManager.prefManager);
							if (shieldsCount > 0)
							{
								slot.counterRoot.SetActiveRecursively(true);
								slot.counter.text = "" + shieldsCount;
							}
						}
						break;	
					} 
				}
			}
			break;
			
			case StoreManager.itemTypeEnum.level:
			{
				foreach (StoreItemDisplayHelper slot in levelSlots)
				{
					if (slot.currentItem == null)
					{
						SetupSlot(slot, newItem);
						levelSlotsHeader.SetActiveRecursively(true);
						break;
					} 
				}
			}
			break;
			
			case StoreManager.itemTypeEnum.currency:
			{
				foreach (StoreItemDisplayHelper slot in currencySlots)
				{
					if (slot.currentItem == null)
					{
						SetupSlot(slot, newItem);
						currencySlotsHeader.SetActiveRecursively(true);
						break;
					} 
				}
			}
			break;
		}
	}

	/// <summary>
	/// Fills the slot's labels and icons from the item, adjusts the cost label's layout, and stores
	/// the item as the slot's currentItem, which BuyStoreItem and the empty-slot search depend on.
	/// </summary>
	void SetupSlot(StoreItemDisplayHelper slot, StoreItem newItem)
	{
		slot.title.text = newItem.itemName;
		slot.description.text = newItem.description;
		slot.icon.spriteName = newItem.displaySprite;
		slot.costicon.spriteName = "brain_buck_icon_store";
		bool hadCostIcon = slot.costicon.enabled;
		// Only powerups show the coin icon, because only they cost coins.
		slot.costicon.enabled = (newItem.type == StoreManager.itemTypeEnum.powerup);

        if (newItem.type == StoreManager.itemTypeEnum.level || newItem.purchaseID == StoreManager.FullVersionUpsellID)
		{
			if (newItem.cost == 0)
			{
				slot.cost.text = Language.Get("KEY_FREE");
			}
			else
			{
				// Level packs and the upsell show cost as dollars and cents. Example: a cost of
				// 199 shows "$1.99", while a cost of 0 shows the free label.
				float usdCost = newItem.cost / 100.0f;
				slot.cost.text = string.Format("${0:0.00}", usdCost);
			}
		}
		else
		{
			// Powerups show the bare coin number beside the icon; other items, such as currency,
			// get a "$" in front of the raw cost.
			slot.cost.text = slot.costicon.enabled ? "" + newItem.cost : "$" + newItem.cost;
		}
		
		if (newItem.type == StoreManager.itemTypeEnum.powerup && newItem.purchaseID != InventoryManager.invulnerableID)
		{	
			slot.bannerSprite.enabled = true;
			slot.banner.text = Language.Get("KEY_LIMITEDTIME");
			slot.banner.enabled = true;
		}
		
		// Slots are reused across rebuilds, so the cost label moves only when the icon's state
		// changes: 20 units right when the icon appears and 20 left when it goes away. This keeps
		// the label from drifting over repeated rebuilds.
		if (hadCostIcon != slot.costicon.enabled)
		{
			Vector3 newpos = slot.cost.transform.localPosition;
			newpos.x += slot.costicon.enabled ? 20 : -20;
			slot.cost.transform.localPosition = newpos;
		}

		slot.currentItem = newItem;
		slot.counterRoot.SetActiveRecursively(false);

		if (newItem.cost == 0)
		{
			slot.buy.text = Language.Get("KEY_FREE");
		}
		else
		{
			slot.buy.text = Language.Get("KEY_BUY");
		}
		
		slot.icon.MakePixelPerfect();
		slot.costicon.MakePixelPerfect();
		slot.Show();
	}


	/// <summary>
	/// Rebuilds every slot from availableItems. All slots are emptied and all headers hidden first,
	/// then each listed ID is placed in list order, unless one of the filters below applies.
	/// Headers come back only when AddItemToStore places something under them.
	/// </summary>
	void PopulateStore()
	{
		//Empty out the slots
		foreach (StoreItemDisplayHelper slot in powerupSlots)
		{
			slot.currentItem = null;
			slot.Hide();
		}

		foreach (StoreItemDisplayHelper slot in levelSlots)
		{
			slot.currentItem = null;
			slot.Hide();
		}

		foreach (StoreItemDisplayHelper slot in currencySlots)
		{
			slot.currentItem = null;
			slot.Hide();
		}


		powerupSlotsHeader.SetActiveRecursively(false);
		levelSlotsHeader.SetActiveRecursively(false);
		currencySlotsHeader.SetActiveRecursively(false);

        // Checked once before the loop because it hides every individual level pack.
        bool playerOwnsAllLevelPacks = CheckPlayerOwns(PurchaseIDAllLevels);

		string[] itemArray = availableItems.Split(',');	
		foreach (string purchaseID in itemArray)
		{
			StoreItem newItem = LookupStoreItemFromID(purchaseID);

			if (newItem==null)
			{
				continue;
			}
			
			//Don't show powerups the player already owns.
			if (CheckPlayerOwns(purchaseID) && newItem.count==0)
			{
				continue;
			}
			
			//Only show currency options for when the build doesn't specifically exclude it.
			if (newItem.type == StoreManager.itemTypeEnum.currency && Globals.isNookBuild)	
			{
				continue;
			}

            //Don't show level packs player already owns.
            if (newItem.type == StoreManager.itemTypeEnum.level && (playerOwnsAllLevelPacks || Globals.isNookBuild))
            {
                continue;
            }
		
			//Don't show the all-levels IAP as a regular item.
			if (purchaseID.CompareTo(PurchaseIDAllLevels)==0)
			{
				continue;
			}

			//If the item is for the lite version only, and it's not a lite build, don't show it.
			if (newItem.LiteVersionOnly && !Globals.isLimitedBuild)
			{
				continue;
			}
			
			AddItemToStore(newItem);
		}

		// Re-lays out the table so hidden rows leave no gaps.
		GetComponentInChildren<UITable>().Reposition();
	}
	
	/// <summary>
	/// Counts the entries in newData that occur anywhere in AllStoreItems, using a substring test
	/// rather than exact ID equality.
	/// </summary>
	int ValidateNewItems(string newData)
	{
		int matchCount = 0;
		string[] itemArray = newData.Split(',');
		
		foreach (string code in itemArray)
		{
			if(AllStoreItems.Contains(code))
			{
               matchCount++;				
			}			
		}
		
		return matchCount;
	}

	/// <summary>
	/// Passes the license key to the Android billing plugin and subscribes to its events. The
	/// billing-supported event switches purchases on and starts a transaction restore.
	/// </summary>
	void SetupGoogleIAP()
	{
		IABAndroid.init(_googleIAPKey);
		IABAndroidManager.purchaseSucceededEvent += purchaseIAPSucceededEvent;
		IABAndroidManager.billingSupportedEvent += SetEnableInAppPurchases;
		IABAndroidManager.transactionsRestoredEvent += GoogleTransactionsRestoredEvent;
	}

    /// <summary>
    /// Subscribes to the Amazon billing events, then requests product data for every paid level
    /// pack and currency item. Free items are left out because they never go through billing.
    /// </summary>
    void SetupAmazonIAP()
    {
        AmazonIAPManager.purchaseSuccessfulEvent += purchaseAmazonIAPSucceededEvent;
        AmazonIAPManager.onSdkAvailableEvent += SetEnableAmazonInAppPurchases;
        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += purchaseAmazonUpdatesRequestSuccessfulEvent;
        AmazonIAPManager.itemDataRequestFinishedEvent += initiateItemDataRequestComplete;

        string[] productListForRequestSetup = null;

        List<string> accumulateList = new List<string>();

        foreach (StoreItem item in storeItems)
        {
            if (item.type == StoreManager.itemTypeEnum.level || item.type == StoreManager.itemTypeEnum.currency)
            {
                if (item.cost > 0)          // skip free items
                {
                    accumulateList.Add(item.purchaseID);
                }
            }
        }

        productListForRequestSetup = new string[accumulateList.Count];

        accumulateList.CopyTo(productListForRequestSetup);

        AmazonIAP.initiateItemDataRequest(productListForRequestSetup);
    }

    void initiateItemDataRequestComplete(List<string> unavailableSkus, List<AmazonItem> availableItems)
    {

    }

    /// <summary>
    /// Restored receipts whose SKU contains "level" are added to inventory only when the player
    /// does not already own them. The user is told of each one added, and the level slots are
    /// refreshed.
    /// </summary>
    void purchaseAmazonUpdatesRequestSuccessfulEvent(List<string> revokedSkus, List<AmazonReceipt> receipts)
    {
        foreach (AmazonReceipt receipt in receipts)
        {
            string productId = receipt.sku;

            if (productId.Contains("level") && !CheckPlayerOwns(productId))
            {
                AddToInventory(productId, 1, _sceneManager.prefManager);

                OnReportLevelPackPurchaseSuccess(productId, true);

                RefreshAvailableLevelPacks();
            }

        }
    }

	void GoogleTransactionsRestoredEvent()
	{
	}

	/// <summary>
	/// Starts a platform purchase whose result arrives later through the billing success event. In
	/// the editor, the upsell item opens the upsell page first, and that still happens when billing
	/// is off.
	/// </summary>
	void HandleIAP(StoreManager.StoreItem item)
	{
        if (Application.isEditor && item.purchaseID == StoreManager.FullVersionUpsellID)
        {
            HandleUpsell();            
        }
		
		if (!enableInAppPurchase)
		{
			return;
		}
		
		if (Globals.isGoogleBuild)
		{
			IABAndroid.purchaseProduct(item.purchaseID);
		}
		else if (Globals.isKindleBuild)
		{
			AmazonIAP.initiatePurchaseRequest(item.purchaseID);
		}
	}

    public static string paidUpsellVersionURL = "http://www.zombiegamestudio.example/zombie/upsell.php";

    /// <summary>
    /// Reports the upsell to analytics with the player's saved progress totals, then opens the paid
    /// version's page in the browser.
    /// </summary>
    public void HandleUpsell()
    {
        Dictionary<string, string> purchaseProperties = new Dictionary<string, string>();

        int winCount = PlayerPrefs.GetInt("LevelsWon", 0);
        int totalPlayTime = PlayerPrefs.GetInt("TotalLevelTime", 0);
        int lostCount = PlayerPrefs.GetInt("LevelsLost", 0);

        purchaseProperties.Add("Levels Won", "" + winCount);
        purchaseProperties.Add("Levels Lost", "" + lostCount);
        purchaseProperties.Add("Total Play Time", "" + totalPlayTime);

        FlurryManager.ReportEvent("Upsell to full version", purchaseProperties);

        Application.OpenURL(paidUpsellVersionURL);
    }


	void HandleAppleInAppPurchase(string purchaseID)
	{

	}

	void SetEnableAmazonInAppPurchases(bool bEnabled)
	{
		enableInAppPurchase = bEnabled;
	}

	/// <summary>
	/// Turning billing on also asks the plugin to restore earlier transactions.
	/// </summary>
	void SetEnableInAppPurchases(bool bEnabled)
	{
		enableInAppPurchase = bEnabled;
		
		if (bEnabled)
		{
			IABAndroid.restoreTransactions();
		}
	}

    /// <summary>
    /// Amazon receipts go through the same handling as Android purchases, keyed by SKU.
    /// </summary>
    void purchaseAmazonIAPSucceededEvent(AmazonReceipt receipt)
    {
        purchaseIAPSucceededEvent(receipt.sku);
    }

	/// <summary>
	/// Raises itemPurchaseSuccess before anything else, then handles the first catalog item whose
	/// ID matches, ignoring case. Currency adds item.count coins. A level pack is added only if it
	/// is not already owned, and the user is told only in that case. Prefs are written at once so
	/// the purchase is saved.
	/// </summary>
	void purchaseIAPSucceededEvent(string productId)
	{
        OnItemPurchaseSuccess(productId);
		
		//Report item purchase event
		Dictionary<string,string> purchaseProperties = new Dictionary<string,string>();
		
		foreach (StoreItem item in storeItems)
		{
			if (productId.Equals(item.purchaseID, StringComparison.OrdinalIgnoreCase))
			{
				int winCount = PlayerPrefs.GetInt("LevelsWon", 0);
				int totalPlayTime = PlayerPrefs.GetInt("TotalLevelTime", 0);
				int lostCount = PlayerPrefs.GetInt("LevelsLost", 0);
		
				purchaseProperties.Add("Item Name", Language.Get(item.itemName) );
				// item.cost is sent unchanged; for level packs SetupSlot shows it divided by 100
				// as dollars.
				purchaseProperties.Add("USD Cost", "" + item.cost);
				purchaseProperties.Add("Levels Won","" + winCount);
				purchaseProperties.Add("Levels Lost","" + lostCount);
				purchaseProperties.Add("Total Play Time", "" + totalPlayTime);
	
				if (item.type == itemTypeEnum.currency)
				{
					FlurryManager.ReportEvent("Purchased Currency", purchaseProperties);
					

					_sceneManager.prefManager.playerCoins += item.count;
					_sceneManager.PlayAudioClip(purchaseSuccess, Vector3.zero, 1);
					UpdateCoinDisplay();
				}
				else if (item.type == itemTypeEnum.level)
				{ 
					FlurryManager.ReportEvent("Purchased Level Pack", purchaseProperties);
					bool playerAlreadyOwnedPack = CheckPlayerOwns(item.purchaseID);
					if (!playerAlreadyOwnedPack)
					{
						StoreManager.AddToInventory(item.purchaseID, 1, _sceneManager.prefManager);
					}

                    OnReportLevelPackPurchaseSuccess(item.purchaseID, !playerAlreadyOwnedPack);
					
					RefreshAvailableLevelPacks();
				}
				_sceneManager.prefManager.WritePrefs();
				
				break;
			}
		}
	}

	/// <summary>
	/// Hides the slots of owned level packs without a full rebuild and shows the header only if an
	/// unowned pack is still listed. When the all-levels purchase is owned, every level slot is
	/// hidden, the count stays 0 and the header goes away too.
	/// </summary>
	public void RefreshAvailableLevelPacks()
	{
		//If we get to this point, the store has populated, but we also need to check
		//for the scenario where the player has all level packs, and also has the All levels IAP.
		float levelPackCount = 0;

        if (CheckPlayerOwns(PurchaseIDAllLevels))
        {
            foreach (StoreItemDisplayHelper slot in levelSlots)
            {
                slot.gameObject.SetActiveRecursively(false);
            }
        }
        else
        {
		foreach (StoreItemDisplayHelper slot in levelSlots)
		{
			if (slot.currentItem != null)
			{
				bool isUnowned = !CheckPlayerOwns(slot.currentItem.purchaseID);
				if (isUnowned)
				{
					levelPackCount ++;
				}
				else
				{
					slot.gameObject.SetActiveRecursively(false);					
				}
			}
		}
        }

		levelSlotsHeader.SetActiveRecursively(levelPackCount > 0);
		GetComponentInChildren<UITable>().Reposition();
	}

	public void ShowFeaturedApp()
	{
		_adNetworks.ShowFeaturedApp();
	}

	public void ShowOfferwall()
	{
		_adNetworks.ShowOfferwall();
	}
	
	/// <summary>
	/// Makes sure the two free packs are listed by adding them at the front when missing. Because
	/// charlie is added second, an empty list becomes "levelpackcharlie,levelpackharvey,".
	/// </summary>
	void EnableFreeLevelPacks()
	{
		if (!availableItems.Contains("levelpackharvey"))
		{
			availableItems = "levelpackharvey,"+availableItems;
		}
		if (!availableItems.Contains("levelpackcharlie"))
		{
			availableItems = "levelpackcharlie,"+availableItems;
		}
	}

	//Scrolls the store to show the level pack header after a delay.
	public void ScrollToLevelLabel( float delay )
	{
		// Invoke calls the method by its name string, so renaming _ScrollToLevelLabel needs this
		// string to change too.
		Invoke("_ScrollToLevelLabel", delay);
	}

	/// <summary>
	/// Does nothing while the header is hidden. Otherwise the panel is reset and moved so the
	/// header sits near the top. Example: a header at local y -300 gives an adjust of 300 - 50 =
	/// 250.
	/// </summary>
	private void _ScrollToLevelLabel()
	{
		if (levelSlotsHeader.active)
		{
			Vector3 adjust = Vector3.zero;
			adjust.y = - levelSlotsHeader.transform.localPosition.y - 50;
			
			UIDraggablePanel dragPanel = scrollablePanel.GetComponent<UIDraggablePanel>();
			if (dragPanel != null)
			{
				dragPanel.ResetPosition();
				dragPanel.MoveRelative(adjust);
			}
		}
	}

	/// <summary>
	/// Same delayed pattern as the level scroll, aimed at the currency header; the string must
	/// match _ScrollToCurrencyLabel.
	/// </summary>
	public void ScrollToCurrencyLabel( float delay )
	{
		Invoke("_ScrollToCurrencyLabel", delay);
	}

	private void _ScrollToCurrencyLabel()
	{
		if (currencySlotsHeader.active)
		{
			Vector3 adjust = Vector3.zero;
			adjust.y = - currencySlotsHeader.transform.localPosition.y - 50;
			
			UIDraggablePanel dragPanel = scrollablePanel.GetComponent<UIDraggablePanel>();
			if (dragPanel != null)
			{
				dragPanel.ResetPosition();
				dragPanel.MoveRelative(adjust);
			}
		}
	}

	//Scroll to the powerups header after a delay.
	public void ScrollToPowerupsLabel( float delay )
	{
		Invoke("_ScrollToPowerupsLabel", delay);
	}

	/// <summary>
	/// Mirrors _ScrollToLevelLabel for the powerups header, with the same 50-unit offset.
	/// </summary>
	private void _ScrollToPowerupsLabel()
	{
		if (powerupSlotsHeader.active)
		{
			Vector3 adjust = Vector3.zero;
			adjust.y = - powerupSlotsHeader.transform.localPosition.y - 50;
			
			UIDraggablePanel dragPanel = scrollablePanel.GetComponent<UIDraggablePanel>();
			if (dragPanel != null)
			{
				dragPanel.ResetPosition();
				dragPanel.MoveRelative(adjust);
			}
		}
	}
	
    #endregion
}
