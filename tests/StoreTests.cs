/*
 * Drives the main-menu store, dress-up slots, ads manager, more-games panel and analytics manager
 * through the test host. Store() builds the whole menu with six catalogue items and two display
 * rows per category, seeding coins, offer list and owned items through PlayerPrefs, then runs one
 * frame. Purchases are made by sending OnClick to each row's button, which messages BuyStoreItem
 * on the store. Results are read from PrefManager strings, billing requests, plugin call lists,
 * analytics records and the packs list that the level-pack success event fills. Www writes files
 * that the web-driven tests read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using T = StoreManager.itemTypeEnum;

public class StoreTests : World
{
    /// <summary>
    /// Shared by all tests; Store() clears it, and Pack appends each purchase ID that the static
    /// level-pack success event reports.
    /// </summary>
    static List<string> packs = new List<string>();
    static void Pack(string id) { packs.Add(id); }
    /// <summary>
    /// Adds component C on an object named after its type, so lookups by type name such as
    /// TapjoyPluginHelper find it.
    /// </summary>
    static C W<C>(Transform p) where C : Component { return Add<C>(typeof(C).Name, p); }
    static UILabel L(Transform p) { return W<UILabel>(p); }
    /// <summary>
    /// Uses the same id for item name and purchase ID, so tests can refer to an item by one string.
    /// </summary>
    static StoreManager.StoreItem It(string id, T type, int cost, int count) { return new StoreManager.StoreItem { itemName = id, purchaseID = id, type = type, cost = cost, count = count }; }

    /// <summary>
    /// Writes the text to a fresh temporary directory at the given relative path, then points
    /// GAME_WWW_ROOT at that directory. The store-list and games-list tests expect their data to
    /// come from that file.
    /// </summary>
    static void Www(string path, string text)
    {
        string root = Directory.CreateTempSubdirectory().FullName, file = Path.Combine(root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file)); File.WriteAllText(file, text);
        Environment.SetEnvironmentVariable("GAME_WWW_ROOT", root);
    }

    /// <summary>
    /// The helper object is turned into a prefab so the manager can create its own instance. The
    /// ads test later finds that instance by name.
    /// </summary>
    static AdNetworkPluginManager Ads()
    {
        var a = W<AdNetworkPluginManager>(null);
        a.tapjoyManagerPrefab = Host.Prefab(W<TapjoyPluginHelper>(null).gameObject);
        return a;
    }

    /// <summary>
    /// Builds one store row with labels, sprites and a counter. Its background button sends
    /// BuyStoreItem to the store, which is the path Buy() drives.
    /// </summary>
    static StoreItemDisplayHelper Row(Transform table, StoreManager s)
    {
        var r = W<StoreItemDisplayHelper>(table);
        Transform t = r.transform;
        r.title = L(t); r.description = L(t); r.cost = L(t); r.banner = L(t); r.buy = L(t);
        r.icon = W<UISprite>(t); r.costicon = W<UISprite>(t); r.bannerSprite = W<UISprite>(t);
        r.counterRoot = Make("counter", t); r.counter = L(r.counterRoot.transform);
        var b = W<UIButtonMessage>(Make("bg", t).transform);
        b.target = s.gameObject; b.functionName = "BuyStoreItem";
        return r;
    }

    /// <summary>
    /// Each slot's purchase ID matches a store item, so ownership in PurchasedItems decides whether
    /// the slot can be used.
    /// </summary>
    static DressingSlotHelper Slot(string id, Transform p)
    {
        var d = Add<DressingSlotHelper>(id, p);
        d.purchaseID = id; d.Checkbox = Make("c", d.transform); d.Highlight = Make("h", d.transform); d.ItemSprite = Make("i", d.transform);
        return d;
    }

    /// <summary>
    /// Sends OnClick to the row's button, just as a tap would.
    /// </summary>
    static void Buy(StoreItemDisplayHelper r) { r.GetComponentInChildren<UIButtonMessage>().SendMessage("OnClick"); }

    // A main menu with the ads manager, a popup and the store, its level started.
    static StoreManager Store(int coins, string offers = "", string owned = "")
    {
        PlayerPrefs.SetInt("PlayerMoney", coins);
        PlayerPrefs.SetString("StoreOfferItems", offers);
        PlayerPrefs.SetString("PurchasedItems", owned);
        // These recorders are static, so each store test starts from empty lists.
        IABAndroid.purchaseRequests.Clear(); TapjoyPlugin.calls.Clear(); packs.Clear();
        // Removing before adding keeps exactly one Pack handler on the static event, however many
        // tests build a store.
        StoreManager.reportLevelPackPurchaseSuccess -= Pack; StoreManager.reportLevelPackPurchaseSuccess += Pack;
        StoreManager s = null;
        Scene("MainMenu", () =>
        {
            Ads();
            var p = W<PopupDialog>(null);
            Transform t = p.transform;
            p.animRoot = W<Animation>(t).gameObject; p.textLabel = L(t); p.okLabel = L(t); p.cancelLabel = L(t);
            p.okButton = Make("ok", t); p.cancelButton = Make("cancel", t);
            s = W<StoreManager>(null);
            t = s.transform;
            Transform table = W<UITable>(t).transform;
            // The catalogue holds two powerups, two level packs (one free at cost 0), a real-money
            // currency item worth 100 coins and an offerwall entry at cost 0.
            s.storeItems = new[] { It("invincible1", T.powerup, 10, 1), It("hat_crown", T.powerup, 5, 0), It("levelpackcharlie", T.level, 0, 1),
                It("levelpack1", T.level, 99, 1), It("realcurrency1", T.currency, 99, 100), It("tapjoy", T.currency, 0, 0) };
            Func<StoreItemDisplayHelper[]> two = () => new[] { Row(table, s), Row(table, s) };
            s.powerupSlots = two(); s.levelSlots = two(); s.currencySlots = two();
            s.powerupSlotsHeader = Make("ph", t); s.levelSlotsHeader = Make("lh", t); s.currencySlotsHeader = Make("ch", t);
            // The level header sits 300 units down; the scroll test moves the panel toward it.
            s.levelSlotsHeader.transform.localPosition = new Vector3(0, -300, 0);
            s.displayCoins = L(t); s.buttonEarnBrains = Make("earn", t);
            s.scrollablePanel = W<UIDraggablePanel>(t).gameObject;
            ZombieDressUp z = s.zombieDressStore = W<ZombieDressUp>(t);
            z.slots = new[] { Slot("hat_crown", z.transform), Slot("hat_PartyHat", z.transform), Slot("hat_fairywings", z.transform) };
        });
        // One frame lets the store fill its rows when the level starts.
        Host.Frame();
        return s;
    }

    [Fact]
    public void StoreFillsSlotsFromOffersOnLevelStart()
    {
        var s = Store(3, "invincible1,levelpack1,realcurrency1,tapjoy");
        // levelpackcharlie fills the first level row even though the offer list doesn't name it.
        // Being free, it reads "Free", while the paid pack reads "Buy".
        Assert.Equal(new[] { "3", "invincible1", "levelpackcharlie", "Free", "Buy", "realcurrency1" }, new[] { s.displayCoins.text, s.powerupSlots[0].title.text,
            s.levelSlots[0].currentItem.purchaseID, s.levelSlots[0].buy.text, s.levelSlots[1].buy.text, s.currencySlots[0].currentItem.purchaseID });
        // Only one powerup is offered, so the second powerup row is hidden.
        Assert.False(s.powerupSlots[1].gameObject.active);
        // Buying the zero-cost currency row opens the offerwall instead of spending coins.
        Buy(s.currencySlots[1]); Assert.Equal(new[] { "ShowOffers" }, TapjoyPlugin.calls);
    }

    [Theory]
    [InlineData("hat_crown,levelpack1,realcurrency1", "hat_crown")]
    [InlineData("hat_crown,levelpack1,nothing", "invincible1")]
    public void StoreTakesWebListOnlyWhenValid(string list, string firstPowerup)
    {
        Www("www.zombiegamestudio.example/zombie/potzstore.php", list);
        var s = Store(0);
        Assert.Equal(firstPowerup, s.powerupSlots[0].currentItem.purchaseID);
        Assert.Equal(-20, s.levelSlots[0].cost.transform.localPosition.x);
        // A list naming only catalogue items is used and saved to prefs. One naming an unknown
        // item is rejected, the default order returns and the saved list stays empty. Both cases
        // shift the level cost label to x -20.
        Assert.Equal(firstPowerup == "hat_crown" ? list : "", PrefManager.getInstance().storeOfferItems);
    }

    [Fact]
    public void StorePowerupCountsAddUpThenAsksForFunds()
    {
        // With 25 coins and hat_crown already owned, only invincible1 is left to show among
        // powerups.
        var s = Store(25, "", "hat_crown:0");
        var pm = PrefManager.getInstance();
        var row = s.powerupSlots[0];
        Assert.False(s.powerupSlots[1].gameObject.active);
        Buy(row); Buy(row);
        // Two buys at 10 coins each append invincible1 with a count of 2 and leave 25 - 20 = 5
        // coins.
        Assert.Equal("hat_crown:0,invincible1:2", pm.purchasedItems);
        Assert.True(row.counterRoot.active);
        Assert.Equal(new[] { "2", "5" }, new[] { row.counter.text, s.displayCoins.text });
        // A third buy at cost 10 with 5 coins spends nothing and opens the need-more-funds popup.
        Buy(row); Assert.Equal(5, pm.playerCoins);
        var p = SceneManager.getSceneManager().popupDialog;
        Assert.Equal(Language.Get("KEY_NEEDMOREFUNDS"), p.textLabel.text);
        // Confirming that popup opens the offerwall.
        p.OnClickedOk(); Assert.Equal(new[] { "ShowOffers" }, TapjoyPlugin.calls);
    }

    [Fact]
    public void StoreFreePacksAtOncePaidThroughBilling()
    {
        var s = Store(0);
        var pm = PrefManager.getInstance();
        // A free pack is recorded as owned at once, without any billing request.
        Buy(s.levelSlots[0]);
        Assert.Equal("levelpackcharlie:1", pm.purchasedItems);
        Buy(s.levelSlots[1]); Buy(s.currencySlots[0]);
        // Paid items only raise billing requests, and nothing is recorded until each purchase is
        // reported back.
        Assert.Equal(new[] { "levelpack1", "realcurrency1" }, IABAndroid.purchaseRequests);
        Assert.Equal("levelpackcharlie:1", pm.purchasedItems);
        IABAndroidManager.ReportPurchaseForTest("levelpack1"); IABAndroidManager.ReportPurchaseForTest("realcurrency1");
        // Reported currency adds coins rather than an owned entry: 0 + 100 shows as "100".
        Assert.Equal("levelpackcharlie:1,levelpack1:1", pm.purchasedItems);
        Assert.Equal(new[] { "levelpackcharlie", "levelpack1" }, packs);
        // With every pack owned, the second level row and the level header are hidden.
        Assert.False(s.levelSlots[1].gameObject.active || s.levelSlotsHeader.active);
        Assert.Equal("100", s.displayCoins.text);
    }

    [Fact]
    public void StoreAdPointsUpsellAndScroll()
    {
        var s = Store(1);
        var f = Flurry();
        // Spent ad points are added to the coins, so 1 + 7 shows as "8".
        TapjoyPluginHelper.ReportSpentPoints(7); Assert.Equal("8", s.displayCoins.text);
        s.HandleUpsell(); Assert.Equal(new[] { StoreManager.paidUpsellVersionURL }, Host.openedURLs);
        // The upsell opens the paid-version URL and logs one analytics event.
        Assert.Equal(new[] { "Upsell to full version" }, f.events);
        var panel = s.scrollablePanel.transform;
        s.ScrollToLevelLabel(0.5f);
        Host.Frames(20); Assert.Equal(0f, panel.localPosition.y);
        // After 20 frames the panel hasn't moved yet; by 40 frames it rests at y 250.
        Host.Frames(20); Assert.Equal(250f, panel.localPosition.y);
    }

    [Fact]
    public void DressUpPicksOwnedItemsOnly()
    {
        var s = Store(5, "", "hat_PartyHat:0");
        var d = s.zombieDressStore.slots;
        // Only the owned party hat's slot can be enabled and shows its sprite.
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(d, x => x.CanEnable && x.ItemSprite.active));
        // The owned slot is checked; the click on the unowned crown slot changes nothing.
        d[1].SendMessage("OnClick"); d[0].SendMessage("OnClick");
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(d, x => x.Checkbox.active && x.Highlight.active));
        // With exactly 5 coins, buying the crown succeeds, and its row hides once it is owned.
        Buy(s.powerupSlots[1]);
        Assert.False(s.powerupSlots[1].gameObject.active);
        // The fairy wings are still unowned, so clicking their slot doesn't check it.
        d[2].SendMessage("OnClick"); Assert.False(d[2].Checkbox.active);
        d[0].SendMessage("OnClick");
        // Choosing the crown moves the checkmark and highlight off the party hat.
        Assert.Equal(new[] { true, false, false }, Array.ConvertAll(d, x => x.Checkbox.active && x.Highlight.active));
        d[0].gameObject.active = false; d[0].gameObject.active = true;
        // Re-enabling the slot object clears its checkmark and highlight.
        Assert.False(d[0].Checkbox.active || d[0].Highlight.active);
    }

    /// <summary>
    /// Three info panels each message SingleGameInfoClicked. The three frames give the list request
    /// time to finish before assertions.
    /// </summary>
    static MoreLORVEVIKGames MoreGames()
    {
        MoreLORVEVIKGames m = null;
        Host.Build(() =>
        {
            m = W<MoreLORVEVIKGames>(null);
            m.thumbDisplayObjects = new[] { Make("thumb", m.transform) };
            m.moreGamesCountLabel = L(m.transform);
            m.gameInfoDisplay = new GameInfoPanel[3];
            for (int i = 0; i < 3; i++)
            {
                var g = m.gameInfoDisplay[i] = W<GameInfoPanel>(m.transform);
                g.title = L(g.transform); g.description = L(g.transform);
                var b = g.gameObject.AddComponent<UIButtonMessage>();
                b.target = m.gameObject; b.functionName = "SingleGameInfoClicked";
            }
        });
        Host.Frames(3);
        return m;
    }

    [Fact]
    public void MoreGamesSkipsThisGameAndOtherNews()
    {
        Www("promo.example/promo/moregames/list.json.txt", ("{'games':[{'id':'com.example.plightofzombie'},{'id':'com.other.news'}," +
            "{'name':'News','id':'com.example.plightofzombie.news','description':'n','redirecturl':'n'},{'name':'A','id':'a','description':'a'," +
            "'redirecturl':'a','redirecturl_android':'a/android'},{'name':'B','id':'b','description':'b','redirecturl':'b','redirecturl_android':''},{'id':'c'}]}").Replace('\'', '"'));
        var m = MoreGames();
        var p = m.gameInfoDisplay;
        // Both entries whose id is this game or another game's news are skipped, as is the entry
        // with only an id. The three remaining games fill the three panels.
        Assert.Equal(new[] { "News", "A", "B" }, Array.ConvertAll(p, x => x.title.text));
        // The android URL is preferred when present. B's empty android URL falls back to its plain
        // redirect URL.
        Assert.Equal(new[] { "n", "a/android", "b" }, Array.ConvertAll(p, x => x.clickURL));
        Assert.Equal("3", m.moreGamesCountLabel.text);
        // Thumbnails show once the list loads, but the panels stay hidden until the player opens
        // the list.
        Assert.True(m.thumbDisplayObjects[0].active && !p[0].gameObject.active);
        m.SendMessage("MoreGamesClicked"); Assert.True(p[2].gameObject.active);
        // Clicking a panel opens that game's stored click URL.
        p[1].SendMessage("OnClick"); Assert.Equal(new[] { "a/android" }, Host.openedURLs);
    }

    [Fact]
    public void MoreGamesFailedRequestLeavesAllHidden()
    {
        var m = MoreGames();
        m.SendMessage("MoreGamesClicked");
        // Without a list the count label stays empty, and opening the list shows nothing.
        Assert.Equal("", m.moreGamesCountLabel.text);
        Assert.False(m.thumbDisplayObjects[0].active || m.gameInfoDisplay[0].gameObject.active);
    }

    [Fact]
    public void AdsHelperOnLevelStartAdsNowOrDelayed()
    {
        TapjoyPlugin.calls.Clear();
        Scene("MainMenu", () => Ads());
        // The level start creates the helper from its prefab and registers it with the plugin.
        Assert.Same(GameObject.Find("TapjoyPluginHelper").GetComponent<TapjoyPluginHelper>(), TapjoyPlugin.tapjoyConnectInstance);
        Assert.True(AdNetworkPluginManager.ShowFeaturedAppDelayed(0));
        Assert.True(AdNetworkPluginManager.ShowOfferwallDelayed(1));
        // The zero-delay featured ad fires within 30 frames. The offerwall with delay 1 has fired
        // only by 61 frames.
        Host.Frames(30); Assert.Equal(new[] { "ShowFeaturedAppFullScreenAd" }, TapjoyPlugin.calls);
        Host.Frames(31); Assert.Equal(new[] { "ShowFeaturedAppFullScreenAd", "ShowOffers" }, TapjoyPlugin.calls);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void AdsOffInEditorAndOnNook(bool editor, bool nook)
    {
        TapjoyPlugin.calls.Clear();
        Application.isEditor = editor; Globals.isNookBuild = nook;
        try
        {
            Scene("MainMenu", () => Ads());
            Assert.Null(GameObject.Find("TapjoyPluginHelper"));
            // With ads off, every show call returns false and nothing reaches the plugin.
            Assert.False(AdNetworkPluginManager.ShowFeaturedAppDelayed(0) || AdNetworkPluginManager.ShowOfferwallDelayed(0) || AdNetworkPluginManager.getInstance().ShowOfferwall());
            Assert.Empty(TapjoyPlugin.calls);
        }
        finally { Globals.isNookBuild = false; }
    }

    static FlurryAgent Flurry()
    {
        // Resets the manager's private static initialised flag so each test starts a fresh
        // session. The agent singleton's recorded state is cleared with it.
        typeof(FlurryManager).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        var f = FlurryAgent.Instance;
        f.apiKey = null; f.sessionsStarted = 0;
        f.events.Clear(); f.eventParams.Clear(); f.endedTimedEvents.Clear();
        return f;
    }

    [Fact]
    public void FlurrySessionPauseResumeAndEvents()
    {
        var f = Flurry();
        Host.Build(() => W<FlurryManager>(null)); Host.Frame();
        Assert.Equal("YOUR_FLURRY_KEY_GOOGLEPLAY", f.apiKey);
        // Pausing closes the session, and resuming opens a second one.
        Host.ApplicationPause(true); Assert.False(f.sessionOpen);
        Host.ApplicationPause(false);
        Assert.True(f.sessionOpen && f.sessionsStarted == 2);
        FlurryManager.ReportEvent("A");
        FlurryManager.ReportEvent("B", new Dictionary<string, string> { { "k", "v" } });
        FlurryManager.ReportTimedEvent("T"); FlurryManager.EndTimedEvent("T");
        Assert.Equal(new[] { "A", "B", "T" }, f.events);
        // An event reported without parameters records null in its parameter slot.
        Assert.Null(f.eventParams[0]); Assert.Equal("v", f.eventParams[1]["k"]);
        Assert.Equal(new[] { "T" }, f.endedTimedEvents);
    }

    // An event before Start opens the session with the build's key, except in debug builds and the editor.
    [Theory]
    [InlineData(false, false, true, true, "YOUR_FLURRY_KEY_KINDLE")]
    [InlineData(false, false, false, true, "YOUR_FLURRY_KEY_NOOK")]
    [InlineData(false, true, false, false, null)]
    [InlineData(true, false, false, false, null)]
    public void FlurryEventBeforeStart(bool editor, bool debug, bool kindle, bool nook, string key)
    {
        var f = Flurry();
        Application.isEditor = editor; Debug.isDebugBuild = debug;
        Globals.isKindleBuild = kindle; Globals.isNookBuild = nook;
        // The build flags are static, so they are reset even if the call throws, keeping later
        // tests clean.
        try { FlurryManager.ReportEvent("A"); }
        finally { Globals.isKindleBuild = Globals.isNookBuild = false; }
        Assert.Equal(key, f.apiKey);
        Assert.Equal(key == null ? 0 : 1, f.sessionsStarted);
        // A debug build still records the event without opening a session; the editor records
        // nothing.
        Assert.Equal(editor ? 0 : 1, f.events.Count);
    }
}
