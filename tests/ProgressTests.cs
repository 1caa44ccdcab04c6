/*
 * Main-menu flows and player progress: options and sound, district select and unlocking, the level
 * grid, level-pack download and upsell, and achievement awards. The helpers build only the objects
 * and fields each component reads: an options panel, a ten-slot level grid, a one-item store, a
 * popup dialog and district tabs wired as a scene would wire them. Brains and achievement triggers
 * are fed straight into the PrefManager singleton, or through the game's own static events via
 * reflection, so no gameplay needs to run. Asserts then read labels, lock icons, played
 * animations, stored prefs and the comma-ended achievements string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests : World
{
	static PrefManager P { get { return PrefManager.getInstance(); } }
	static void Run(int frames, float dt) { for (int i = 0; i < frames; i++) Host.Frame(dt); }
	/// <summary>
	/// Adds n brains round-robin over ten consecutive levels from first; for example Brains(0, 20)
	/// gives levels 0 to 9 two each, and Brains(10, 10) gives levels 10 to 19 one each.
	/// </summary>
	static void Brains(int first, int n) { for (int i = 0; i < n; i++) P.levelBrainsCollected[first + i % 10]++; }
	// Raises a game class's static event as the class itself does.
	static void Raise(Type t, string e, params object[] a)
	{
		// Reads the private static delegate behind the event; a null value means no subscribers,
		// and then nothing is invoked.
		Delegate d = (Delegate)t.GetField(e, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		if (d != null) d.DynamicInvoke(a);
	}
	/// <summary>
	/// The null and EventArgs.Empty arguments fill the sender and event-args parameters.
	/// </summary>
	static void Started() { Raise(typeof(SceneManager), "LevelStarted", null, EventArgs.Empty); }
	static string Label(GameObject slot) { return slot.transform.FindChild("Text_LevelNumber").GetComponent<UILabel>().text; }
	/// <summary>
	/// An icon counts as shown when its slot_brain0n child is active.
	/// </summary>
	static bool Icon(GameObject slot, int n) { return slot.transform.FindChild("slot_brain0" + n).gameObject.active; }
	static string[] Played(Component c) { return c.GetComponent<Animation>().played.ToArray(); }
	static SceneManager Menu(Action build) { return Scene(SceneManager.MainMenuName, build); }

	static MainMenuOptions Options()
	{
		MainMenuOptions m = Add<MainMenuOptions>("Options");
		m.gameObject.AddComponent<Animation>();
		m.soundIcon = Add<UISprite>("Icon");
		return m;
	}

	static LevelLoadManager Grid()
	{
		LevelLoadManager g = Add<LevelLoadManager>("Grid");
		g.header = Add<UILabel>("Header");
		g.brainsCounter = Add<UILabel>("Count");
		// Ten slots, each with three brain icons and a level-number label, which is what Label and
		// Icon read.
		g.slots = new GameObject[10];
		for (int i = 0; i < 10; i++)
		{
			GameObject s = g.slots[i] = Make("Slot" + i);
			s.AddComponent<LevelSlotHelper>();
			for (int b = 1; b < 4; b++) Make("slot_brain0" + b, s.transform);
			Add<UILabel>("Text_LevelNumber", s.transform);
		}
		return g;
	}

	static void Store(int packCost)
	{
		StoreManager s = Add<StoreManager>("Store");
		s.gameObject.AddComponent<UITable>();
		// One level-pack item whose cost decides whether the pack is free or paid.
		s.storeItems = new[] { new StoreManager.StoreItem { purchaseID = "levelpack1", cost = packCost, type = StoreManager.itemTypeEnum.level } };
		// The headers share one object and every slot list is empty, so the store can set itself
		// up without building real rows.
		s.buttonEarnBrains = s.powerupSlotsHeader = s.levelSlotsHeader = s.currencySlotsHeader = Make("Header");
		s.powerupSlots = s.levelSlots = s.currencySlots = new StoreItemDisplayHelper[0];
		s.displayCoins = s.currencySlotsHeaderLabel = Add<UILabel>("Coins");
	}

	static void Popup()
	{
		PopupDialog p = Add<PopupDialog>("Popup");
		p.gameObject.AddComponent<Animation>();
		p.animRoot = p.gameObject;
		Transform c = p.transform;
		p.textLabel = Add<UILabel>("Text", c);
		p.okLabel = Add<UILabel>("OkText", c);
		p.cancelLabel = Add<UILabel>("CancelText", c);
		p.okButton = Make("Ok", c);
		p.cancelButton = Make("Cancel", c);
	}

	// A district tab as a scene wires it: AnimateOnClick and a button message to SelectDistrict.
	static DistrictInfo Tab(int district, string pack, LevelLoadManager grid)
	{
		DistrictInfo t = Add<DistrictInfo>("Tab" + district);
		t.gameObject.AddComponent<Animation>();
		t.gameObject.AddComponent<AnimateOnClick>().animationName = "tab_open";
		t.gameObject.AddComponent<UIButtonMessage>().functionName = "SelectDistrict";
		t.District = district;
		t.inAppPurchaseID = pack;
		t.lastLevelName = pack + "_Level01";
		t.levelSlots = grid;
		Transform c = t.transform;
		t.brainCounter = Add<UILabel>("Brains", c);
		t.districtLabel = Add<UILabel>("Name", c);
		t.downloadingLabel = Add<UILabel>("Downloading", c);
		t.lockChains = Add<UISprite>("Chains", c);
		t.lockIcon = Add<UISprite>("Lock", c);
		return t;
	}

	[Fact]
	public void MainMenuPanelsSoundAndSocialLinks()
	{
		FlurryAgent.Instance.events.Clear();
		MainMenuOptions m = null;
		SceneManager sm = Menu(() => m = Options());
		foreach (string s in new[] { "OptionsClicked", "OptionsClicked", "SocialClicked", "ToggleSoundVolume" }) m.SendMessage(s);
		// The default is on (1), so one toggle turns sound off, both in prefs and on the scene
		// audio.
		Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
		Assert.Equal(0, sm.audio.volume);
		Assert.Equal("Settings_SoundOff.png", m.soundIcon.spriteName);
		m.SendMessage("FacebookClicked");
		// Panel clicks and the social link play these animations in this exact order.
		Assert.Equal(new[] { "Options_Open", "Options_Close", "Social_Open", "Options_Open", "Social_Close" }, Played(m));
		Assert.Equal(new[] { "Clicked Facebook" }, FlurryAgent.Instance.events);
		Assert.Equal(new[] { "http://www.facebook.com/examplegame" }, Host.openedURLs);
		// A scene built later must also start muted, so the stored setting carries over.
		Assert.Equal(0, Scene("Level01", null).audio.volume);
	}

	[Fact]
	public void StoredSoundOffClosedReportAndLinkOverride()
	{
		FlurryAgent.Instance.events.Clear();
		PlayerPrefs.SetInt("SoundEnabled", 0);
		// A stored twitterURL replaces the built-in link, as the opened URL below shows.
		PlayerPrefs.SetString("twitterURL", "http://t.example/x");
		MainMenuOptions m = null;
		SceneManager sm = Menu(() => m = Options());
		Assert.Equal("Settings_SoundOff.png", m.soundIcon.spriteName);
		Assert.Equal(0, sm.audio.volume);
		foreach (string s in new[] { "OptionsClicked", "ReportOptionsClosed", "ToggleSoundVolume", "TwitterClicked" }) m.SendMessage(s);
		// Only open animations play: ReportOptionsClosed plays no close animation.
		Assert.Equal(new[] { "Options_Open", "Options_Open", "Social_Open" }, Played(m));
		Assert.Equal(1, sm.audio.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled", 0));
		Assert.Equal("Settings_SoundOn.png", m.soundIcon.spriteName);
		Assert.Equal(new[] { "Clicked Twitter" }, FlurryAgent.Instance.events);
		Assert.Equal(new[] { "http://t.example/x" }, Host.openedURLs);
	}

	[Fact]
	public void DistrictSelectStartLayoutJumpAndTotal()
	{
		// The flag only needs to hold while the scene is built, so it is cleared right after.
		Globals.isLimitedBuild = true;
		P.gotoDistSelect = true;
		DistrictLoadManager d = null;
		Animation play = null;
		Menu(() =>
		{
			d = Add<DistrictLoadManager>("Districts");
			d.districtGrid = Make("DistrictGrid");
			d.slots = new[] { Make("Slot") };
			d.slots[0].AddComponent<UIDragObject>();
			play = Add<Animation>("PlayButton_bgrd");
			play.gameObject.AddComponent<AnimateOnClick>().animationName = "to_districts";
		});
		Globals.isLimitedBuild = false;
		// Arriving with gotoDistSelect set must place the district grid at x = -80, disable
		// dragging and clear the flag.
		Assert.Equal(-80, d.districtGrid.transform.localPosition.x);
		Assert.False(d.slots[0].GetComponent<UIDragObject>().enabled || P.gotoDistSelect);
		// The play button animation only runs once the LevelStarted event fires.
		Started();
		Assert.Equal(new[] { "to_districts" }, play.played);
		// Nothing in the code calls SetupDistrictSelect; a scene's button message can.
		d.totalAllBrains = Add<UILabel>("Total");
		d.BrainsCountTotalGroup = Make("TotalGroup");
		// Seven brains, one each on levels 0 to 6, give 7/90.
		Brains(0, 7);
		UIButtonMessage b = Add<UIButtonMessage>("AllBrains");
		b.target = d.gameObject;
		b.functionName = "SetupDistrictSelect";
		b.SendMessage("OnClick");
		Assert.Equal("7/90", d.totalAllBrains.text);
		Assert.Equal(325, d.BrainsCountTotalGroup.transform.localPosition.y);
	}

	[Fact]
	public void DistrictTabsUnlockOnBrainsAndOpenLevelSelect()
	{
		// District 1 gets 20 brains and district 2 gets 10; that unlocks district 2 but not
		// district 3, and district 2 shows 10/30.
		Brains(0, 20);
		Brains(10, 10);
		DistrictInfo d2 = null, d3 = null;
		LevelLoadManager g = null;
		SceneManager sm = Menu(() => { Popup(); Store(99); g = Grid(); d2 = Tab(2, null, g); d3 = Tab(3, null, g); });
		Assert.True(!d2.Locked && d3.Locked && d3.lockIcon.enabled);
		Assert.Equal("10/30", d2.brainCounter.text);
		d3.SendMessage("OnClick");
		// A locked tab must play nothing, show the minimum-brains popup and leave the grid header
		// unchanged.
		Assert.Empty(Played(d3));
		Assert.Equal(Language.Get("KEY_DISTRICT_MINBRAINS"), sm.popupDialog.textLabel.text);
		Assert.Equal("", g.header.text);
		d2.SendMessage("OnClick");
		Assert.Equal(new[] { "tab_open" }, Played(d2));
		Assert.Equal("District 2", g.header.text);
	}

	[Theory]
	[InlineData(null, 0, 19, true)]
	[InlineData(null, 0, 20, false)]
	[InlineData("levelpack1", 0, 19, true)]
	[InlineData("levelpack1", 0, 20, false)]
	[InlineData("levelpack1", 99, 0, false)]
	public void DistrictLockRules(string pack, int cost, int brains, bool locked)
	{
		Brains(0, brains);
		P.purchasedItems = "levelpack1:1";
		Host.AddScene("levelpack1_Level01", null);
		DistrictInfo t = null;
		Menu(() => { Store(cost); t = Tab(2, pack, Grid()); });
		Assert.Equal(locked, t.Locked);
		Assert.Equal(locked, t.lockIcon.enabled);
	}

	[Fact]
	public void PackDistrictNeedsOwningAndOneDownloadRetried()
	{
		// The download slot is static and shared by all tabs, so it is reset first.
		DistrictInfo._downloadInProgress = null;
		string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		// The file path mirrors the pack's download location under GAME_WWW_ROOT, so the pack can
		// later be found there.
		string file = Path.Combine(root, "s3.amazonaws.com", "potz", "levelpack1_v1_Android.unity3d");
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		Environment.SetEnvironmentVariable("GAME_WWW_ROOT", root);
		DistrictInfo p = null, other = null;
		LevelLoadManager g = null;
		UILabel text = Menu(() => { Popup(); Store(99); g = Grid(); other = Tab(2, null, g); p = Tab(3, "levelpack1", g); }).popupDialog.textLabel;
		p.SendMessage("OnClick");
		// Before purchase, the click offers to buy the pack; OK then plays the store button's
		// to_store animation.
		Assert.Equal(Language.Get("KEY_PURCHASELEVELPACK"), text.text);
		Animation store = Add<Animation>("Store_Btn_bgrd");
		store.gameObject.AddComponent<AnimateOnClick>().animationName = "to_store";
		SceneManager.getSceneManager().popupDialog.OnClickedOk();
		Assert.Equal(new[] { "to_store" }, store.played);
		P.purchasedItems = "levelpack1:1";
		p.SendMessage("OnClick");
		// Once owned, the click starts a download and shows the in-progress text.
		Assert.Equal(Language.Get("KEY_DOWNLOADINPROGRESS"), text.text);
		// The file appears after the failed download, while another district holds the download.
		File.WriteAllText(file, "levelpack1_Level01\n");
		DistrictInfo._downloadInProgress = other;
		// While another district holds the download slot, six seconds must pass with no retry, so
		// the pack stays locked and its level cannot be loaded.
		Run(6, 1f);
		Assert.True(p.Locked);
		Assert.False(Application.CanStreamedLevelBeLoaded("levelpack1_Level01"));
		other.SendMessage("OnDistrictDownloadComplete");
		// When the other download completes, the retry must find the file within six seconds and
		// unlock the pack.
		Run(6, 1f);
		p.SendMessage("OnClick");
		// The first click after unlocking plays the unlock animation and then the open animation.
		Assert.Equal(new[] { "district_unlock", "tab_open" }, Played(p));
		Assert.Equal("District 3", g.header.text);
		Directory.Delete(root, true);
	}

	[Fact]
	public void LimitedBuildMoreLevelsTabUpsells()
	{
		Globals.isLimitedBuild = true;
		try
		{
			DistrictInfo more = null;
			SceneManager sm = Menu(() => { Popup(); Store(99); more = Tab(-1, null, Grid()); });
			// Tab -1 is the more-levels tab; its label is a newline followed by the localized
			// text.
			Assert.Equal("\n" + Language.Get("KEY_MORELEVELSFULL_DISTRICTTAB"), more.districtLabel.text);
			more.SendMessage("SelectMoreLevelsSoonDistrict");
			Assert.Equal(Language.Get("KEY_UPSELLFULLVERSION"), sm.popupDialog.textLabel.text);
			sm.popupDialog.OnClickedOk();
			// Confirming the upsell opens the paid-version store link and logs no errors.
			Assert.Equal(new[] { StoreManager.paidUpsellVersionURL }, Host.openedURLs);
			Assert.Empty(Host.errors);
		}
		finally { Globals.isLimitedBuild = false; }
	}

	[Fact]
	public void LevelGridShowsStageAndSlotLoadsItsLevel()
	{
		P.levelBrainsCollected[10] = 3;
		P.levelBrainsCollected[11] = 1;
		Host.AddScene("Level01", null);
		LevelLoadManager g = null;
		Menu(() => g = Grid());
		// Stage 2 shows levels 10 to 19: slot 0 is labelled 2-1, and the counter is 3 + 1 = 4 out
		// of 30.
		g.SetupStage(2);
		Assert.Equal("District 2", g.header.text);
		Assert.Equal("4/30", g.brainsCounter.text);
		Assert.Equal("2-1", Label(g.slots[0]));
		Assert.True(Icon(g.slots[0], 3) && Icon(g.slots[1], 1) && !Icon(g.slots[1], 2));
		g.SetupStage(0);
		Assert.Equal("District 1", g.header.text);
		Assert.Equal("1-10", Label(g.slots[9]));
		// Stage 0 shows district 1, which has no brains, so no icon is lit.
		Assert.False(Icon(g.slots[0], 1));
		g.slots[0].SendMessage("OnClick");
		// Six ticks of 0.1 must still leave the main menu loaded, and three more must load
		// Level01.
		Run(6, 0.1f);
		Assert.Equal(SceneManager.MainMenuName, Application.loadedLevelName);
		Run(3, 0.1f);
		Assert.Equal("Level01", Application.loadedLevelName);
	}

	static void Achievements() { Scene("Level01", () => Add<AchievementManager>("Achievements")); }
	/// <summary>
	/// Raises HumanDeath with z as the killing zombie, once per call.
	/// </summary>
	static void Death(GameObject z, int times) { for (int i = 0; i < times; i++) Raise(typeof(zombieWatcher), "HumanDeath", z); }
	/// <summary>
	/// The arguments are the level name, the humans eaten and a value of 3.
	/// </summary>
	static void Won(int humans) { Raise(typeof(zombieWatcher), "LevelWon", "Level01", humans, 3); }

	[Fact]
	public void ThreeIdleMinutesEarnSitIdleOnce()
	{
		List<string> got = new List<string>();
		AchievementManager.AchievementEarned += got.Add;
		Achievements();
		// At 178 seconds nothing is awarded; after 238 the idle award must be earned exactly once.
		Run(178, 1f);
		Assert.Empty(got);
		Run(60, 1f);
		AchievementManager.AchievementEarned -= got.Add;
		Assert.Equal(new[] { "sitidle1" }, got);
		Assert.Equal("sitidle1,", P.achievements);
	}

	static GameObject Body(string tag, float x)
	{
		GameObject go = Make(tag);
		go.tag = tag;
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<Collider>();
		return go;
	}

	[Fact]
	public void ConversionBeforeThreeMinutesEarnsNoSitIdle()
	{
		GameObject z = null;
		Scene("Level01", () =>
		{
			Add<AchievementManager>("Achievements");
			Add<zombieApocalypse>("zombie_apocalypse");
			Add<zombieWatcher>("zombie_watcher");
			Body("Human", 0);
			Body("Human", 9);
			(z = Body("Zombie", 4)).AddComponent<Zombie>();
		});
		// Moving the zombie onto the first human triggers a conversion, which should block the
		// idle award for the whole 200 seconds.
		z.transform.position = Vector3.zero;
		Run(200, 1f);
		Assert.Equal("humaneaten1,", P.achievements);
	}

	[Fact]
	public void ConversionTiersSecondZombieAndCharlie()
	{
		Achievements();
		GameObject a = Make("A"), b = Make("B"), c = Make("C");
		c.AddComponent<Chunker>();
		Death(a, 2);
		// Two deaths by one zombie earn only the first tier; the third earns humaneaten3, and the
		// first death by a second zombie earns zombieconvert1.
		Assert.Equal("humaneaten1,", P.achievements);
		Death(a, 1);
		Death(b, 1);
		Assert.Equal("humaneaten1,humaneaten3,zombieconvert1,", P.achievements);
		// Starting from 498, one more death is not enough and the next one earns humaneaten500.
		PlayerPrefs.SetInt("TotalConverted", 498);
		Death(b, 1);
		Assert.DoesNotContain("humaneaten500", P.achievements);
		Death(b, 1);
		Assert.EndsWith("zombieconvert1,humaneaten500,", P.achievements);
		// A new level start resets the per-level count, so the Chunker zombie must eat three
		// humans to earn charlie1.
		Started();
		Death(c, 2);
		Assert.DoesNotContain("charlie1", P.achievements);
		Death(c, 1);
		Assert.EndsWith("charlie1,", P.achievements);
	}

	[Fact]
	public void WonLevelsEarnBrainTotalsAndDistricts()
	{
		Achievements();
		PlayerPrefs.SetInt("TotalBrains", 15);
		Brains(0, 19);
		Brains(10, 20);
		// With district 2 full at 20 brains, the first win awards completedistrict2 and nothing
		// for the brain totals.
		Won(4);
		Assert.Equal("completedistrict2,", P.achievements);
		Won(1);
		for (int i = 0; i < 30; i++) P.levelComplete[i] = true;
		// With all 30 levels complete, this win adds eat20, eat90 and completeallfree in that
		// order.
		Won(70);
		Assert.Equal("completedistrict2,eat20,eat90,completeallfree,", P.achievements);
	}

	[Fact]
	public void HarveyBonkAndStoreAchievements()
	{
		Achievements();
		// Starting at 100 breaks, the first break earns nothing and the second earns harvey1.
		PlayerPrefs.SetInt("TotalHarveyBreaks", 100);
		Raise(typeof(Hammer), "HarveyBreakObject", "crate");
		Assert.Equal("", P.achievements);
		Raise(typeof(Hammer), "HarveyBreakObject", "crate");
		Raise(typeof(Zombie), "ZombieBonk", Make("Z"));
		// Each distinct purchase earns the next store tier; buying the same hat again adds
		// nothing.
		foreach (string id in new[] { "hat_crown", InventoryManager.invulnerableID, "hat_crown" }) Raise(typeof(StoreManager), "itemPurchaseSuccess", id);
		Assert.Equal("harvey1,headbonker1,buystoreitem1,buystoreitem2,", P.achievements);
	}
}
