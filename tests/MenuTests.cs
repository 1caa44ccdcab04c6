/*
 * Pause, win, loss, popup and dialog behaviour of the in-level pause menu, plus several small menu
 * components: a level loader, a keypad lock, a coin counter and the daily play bonus. Most tests
 * build a scene through Menu, which wires a PauseMenu to named child objects and keeps the scene
 * manager, hud and apocalypse objects in fields for the asserts. Each test drives the game only
 * through public calls and messages, then advances the host by frames to let delayed work and
 * animations run. Labels are read back by object name, so every name in one scene must be unique.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Records each message it receives by name, so a dialog's OK and cancel callbacks can be
    /// checked in order.
    /// </summary>
    class Receiver : MonoBehaviour { public List<string> got = new List<string>(); void Yes() { got.Add("Yes"); } void No() { got.Add("No"); } }
    /// <summary>
    /// Stands in for the game HUD; the pause menu must hide it while paused and show it again on
    /// resume.
    /// </summary>
    GameObject hud;
    zombieApocalypse apocalypse;
    /// <summary>
    /// Set by each Menu call so the tests can read and change the level clock and the awarded
    /// brains.
    /// </summary>
    SceneManager sm;

    // The pause menu of example/Program.cs; more adds PopupZombieInfo and popup parts.
    PauseMenu Menu(string level, Action<PauseMenu, Transform> more = null)
    {
        // Assigned inside the build callback, so it is only non-null after Scene has run that
        // callback.
        PauseMenu m = null;
        sm = Scene(level, () =>
        {
            Transform p = Add<Animation>("Pause").transform;
            m = p.gameObject.AddComponent<PauseMenu>();
            // The menu looks these objects up by name under its own transform, so they are only
            // created with Make and need no component.
            foreach (string s in new[] { "Pause_button_next", "CloseMenuObj", "Pause_highscore_badge", "Pause_score_items", "TotalBrainzRoot" }) Make(s, p);
            foreach (string s in new[] { "Pause_level_label", "Pause_score_label", "Pause_message_label", "Coins" }) Add<UILabel>(s, p);
            Add<Animation>("Popup", p);
            m.shieldDudSprite = Make("ShieldDud", p);
            (m.coinsText = p.Find("Coins").gameObject).AddComponent<UpdateCurrency>();
            m.otherObjsToHideOnPause = new[] { hud = Make("Hud") };
            m.brainIcons = new GameObject[3];
            for (int i = 0; i < 3; i++) m.brainIcons[i] = Add<UISprite>("Brain" + i, p).gameObject;
            apocalypse = Add<zombieApocalypse>("zombie_apocalypse");
            // A test that passes more must create PopupZombieInfo itself; otherwise a bare object
            // with that name is enough.
            if (more != null) more(m, p); else Make("PopupZombieInfo", p);
        });
        return m;
    }

    /// <summary>
    /// Finds the object by name across the whole scene, so it throws if the name is missing or
    /// inactive.
    /// </summary>
    static string Label(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

    /// <summary>
    /// The game message is one of up to ten localized variants, so any of the keys prefix01 to
    /// prefix10 counts as a match.
    /// </summary>
    static bool TextOf(string prefix, string text) { return Enumerable.Range(1, 10).Any(i => Language.Get(prefix + i.ToString("00")) == text); }

    [Fact]
    public void PauseStopsTimersAndResumeStartsThem()
    {
        PauseMenu m = Menu("Level03");
        // One awarded brain should show exactly the first brain icon, which the scale asserts
        // below check.
        sm.awardedBaitBrains = 1;
        m.Show();
        float t = sm.GetLevelTime();
        Host.Frames(30);
        Assert.True(m.IsVisible() && PauseMenu.isPaused && !hud.active);
        // The level clock must not move during the 30 paused frames.
        Assert.Equal(t, sm.GetLevelTime());
        Assert.Equal(new[] { "Paused", "Level03" }, new[] { Label("Pause_message_label"), Label("Pause_level_label") });
        Assert.Equal(new Vector3(64, 64, 1), m.brainIcons[0].transform.localScale);
        Assert.Equal(Vector3.zero, m.brainIcons[1].transform.localScale);
        // A second Show while already visible must not replay the pause-in animation, as the
        // played list below shows.
        m.Show();
        m.Hide();
        Host.Frames(30);
        // After resuming, 30 frames must advance the clock by more than 0.4, which proves the
        // timer restarted.
        Assert.True(!PauseMenu.isPaused && hud.active && sm.GetLevelTime() > t + 0.4f);
        Assert.Equal(new[] { "Pause_in", "Pause_default" }, m.GetComponent<Animation>().played.ToArray());
    }

    [Theory]
    [InlineData(0, "GAMEOVER_1BRAIN_", null, "1,000")]
    [InlineData(3, "GAMEOVER_3BRAIN_", "Pause_3brain", "1,003")]
    public void WonMenuSavesThenCountsCoinsAndShowsBrains(int brains, string header, string anim, string coins)
    {
        PrefManager.getInstance().playerCoins = 1000;
        PauseMenu m = Menu("Level03");
        sm.awardedBaitBrains = brains;
        apocalypse.numHumansDefeated = 2; apocalypse.numStartingZombies = 1;
        m.ShowWonGame();
        Assert.True(TextOf(header, Label("Pause_message_label")));
        // The coin label first shows the old balance, before the count-up starts.
        Assert.Equal("1,000", Label("Coins"));
        Assert.Equal(((1000 + brains * 1000) * 3).ToString(), Label("Pause_score_label"));
        // Winning must store completion, the brain count and one more won level before any
        // animation runs.
        Assert.Equal(new[] { 1, brains, 1 }, new[] { PlayerPrefs.GetInt("Complete_Level03"), PlayerPrefs.GetInt("Brains_Level03"), PlayerPrefs.GetInt("LevelsWon") });
        Assert.True(GameObject.Find("Pause_button_next") && !GameObject.Find("CloseMenuObj"));
        Animation a = m.GetComponent<Animation>();
        // At 50 frames the brain animation must not have started yet; by 130 frames the count and
        // the animation must both be finished.
        Host.Frames(50);
        Assert.DoesNotContain(anim, a.played);
        Host.Frames(80);
        Assert.Equal(coins, Label("Coins"));
        Assert.Equal(anim != null, a.played.Contains(anim));
    }

    [Fact]
    public void LostMenuCountsTheLoss()
    {
        PauseMenu m = Menu("Level03");
        m.ShowLostGame();
        Assert.True(m.IsVisible() && !GameObject.Find("Pause_button_next") && !GameObject.Find("CloseMenuObj"));
        Assert.True(TextOf("GAMEOVER_LOSE_", Label("Pause_message_label")));
        // A loss counts in LevelsLost and leaves the level marked incomplete.
        Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("LevelsLost"), PlayerPrefs.GetInt("Complete_Level03") });
    }

    [Theory]
    [InlineData("Level03", "Level04")]
    [InlineData("Level10", "MainMenu")]
    [InlineData("Level30", "EndGameCinematic")]
    public void NextLevelGoesOnOrBackToDistrictsOrToTheEnd(string level, string next)
    {
        // Registers the target scene so the host can load it.
        Host.AddScene(next, null);
        PauseMenu m = Menu(level);
        m.Show();
        m.NextLevel();
        Assert.False(m.IsVisible());
        // The load is delayed, so the test polls for up to 60 frames.
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == next, 60));
        Assert.Equal(next == "MainMenu", PrefManager.getInstance().gotoDistSelect);
    }

    [Fact]
    public void ReplayReloadsTheLevel()
    {
        Menu("Level03").Replay();
        Host.Frames(20);
        // After 20 frames the reload must still be pending, so only the first load is recorded.
        Assert.Single(Host.loadedScenes);
        Assert.True(Host.RunUntil(() => Host.loadedScenes.Count == 2, 30));
        Assert.Equal("Level03", Application.loadedLevelName);
    }

    [Fact]
    public void InvincizombiePopupPausesAndDismisses()
    {
        GameObject ok = null, cancel = null;
        PauseMenu m = Menu("Level03", (pm, p) =>
        {
            Make("PopupZombieInfo", p);
            Transform popup = p.Find("Popup");
            // One object serves as both the OK handler and the OK root, so its UIButtonMessage
            // target name can be checked.
            pm.popupOkHandler = pm.popupOkRoot = ok = Add<UIButtonMessage>("Ok", popup).gameObject;
            pm.popupCancelRoot = cancel = Make("Cancel", popup);
            pm.popupBodyText = Add<UILabel>("Body", popup); pm.popupOkText = Add<UILabel>("OkText", popup); pm.popupCancelText = Add<UILabel>("CancelText", popup);
        });
        m.SetupPopupForInvincizombie();
        m.ShowPopup();
        float t = sm.GetLevelTime();
        Host.Frames(10);
        Assert.True(sm.GetLevelTime() == t && PauseMenu.isPaused && cancel.active && !m.shieldDudSprite.active && !hud.active);
        Assert.Equal(new[] { Language.Get("KEY_INGAME_INVINCIZOMBIE"), "Yes", "No", "InvincizombiePopupOk" }, new[] { m.popupBodyText.text, m.popupOkText.text, m.popupCancelText.text, ok.GetComponent<UIButtonMessage>().functionName });
        // With the cancel button shown, OK is expected at x = 61; the dialog test below expects x
        // = 0 when there is no cancel.
        Assert.Equal(61f, ok.transform.position.x);
        m.DismissPopup();
        Host.Frames(10);
        Assert.True(!PauseMenu.isPaused && hud.active && sm.GetLevelTime() > t);
        // Dismissing plays the popup's default animation after its in animation, on the Popup
        // child rather than the menu.
        Assert.Equal(new[] { "Popup_in", "Popup_default" }, m.transform.Find("Popup").GetComponent<Animation>().played.ToArray());
        // The info variant must hide cancel and show the dud shield sprite instead.
        m.SetupPopupForInfoAboutInvincizombie();
        m.ShowPopup();
        Assert.True(!cancel.active && m.shieldDudSprite.active);
    }

    [Fact]
    public void ZombieInfoPopupNamesTheKindAndHandsBack()
    {
        PopupZombieInfo info = null;
        GameObject dialog = null, cam = null;
        PauseMenu m = Menu("Level03", (pm, p) =>
        {
            info = Make("PopupZombieInfo", p).AddComponent<PopupZombieInfo>();
            info.DialogRoot = dialog = Add<Animation>("Dialog", info.transform).gameObject;
            info.ZombieObjectsCamera = cam = Make("ZombieCam");
            info.zombieRoot = Make("Zombies"); info.zombieCreeper = Make("Creeper", info.zombieRoot.transform);
            info.headerLabel = Add<UILabel>("Header", p); info.zombieNameLabel = Add<UILabel>("Name", p); info.bodyTextLabel = Add<UILabel>("Text", p);
        });
        m.ShowZombiePopup("Creeper");
        float t = sm.GetLevelTime();
        Host.Frames(2);
        // Two frames in, the zombie camera must still be off; it only turns on after the dialog's
        // in animation, which the 50-frame wait below allows for.
        Assert.True(PauseMenu.isPaused && !hud.active && !cam.active);
        Assert.Equal(new[] { "Craig", Language.Get("KEY_ZOMBIEINFOHEADER") }, new[] { info.zombieNameLabel.text, info.headerLabel.text });
        // The body text starts with the first localized description line and a blank line.
        Assert.StartsWith(Language.Get("KEY_CRAIG_DESC_1") + "\n\n", info.bodyTextLabel.text);
        Assert.Contains("popup_zombie_in", dialog.GetComponent<Animation>().played);
        Host.Frames(50);
        Assert.True(cam.active && info.zombieCreeper.active && sm.GetLevelTime() == t);
        info.Hide();
        Host.Frames(5);
        Assert.True(!PauseMenu.isPaused && hud.active && !cam.active && !dialog.active && sm.GetLevelTime() > t);
        // Another zombie kind must switch the body text to its own description key.
        m.ShowZombiePopup("Screamer");
        Assert.StartsWith(Language.Get("KEY_SALLY_DESC_1") + "\n\n", info.bodyTextLabel.text);
    }

    [Fact]
    public void DialogSendsOkOrCancelToItsReceiver()
    {
        PopupDialog d = null; Receiver r = null;
        Host.Build(() =>
        {
            d = Add<PopupDialog>("Dialog");
            Transform t = d.transform;
            (d.animRoot = d.gameObject).AddComponent<Animation>();
            d.textLabel = Add<UILabel>("T", t); d.okLabel = Add<UILabel>("O", t); d.cancelLabel = Add<UILabel>("C", t);
            d.okButton = Make("Ok", t); d.cancelButton = Make("Cancel", t);
            r = Add<Receiver>("R");
        });
        // The arguments are the OK key, cancel key, text key, receiver, OK message and cancel
        // message.
        d.Show("KEY_OK", "KEY_NOPE", "KEY_CRAIG", r.gameObject, "Yes", "No");
        Host.Frame();
        Assert.Equal(new[] { "Craig", "OK", "No" }, new[] { d.textLabel.text, d.okLabel.text, d.cancelLabel.text });
        Assert.True(d.okButton.active && d.cancelButton.active && d.okButton.transform.localPosition.x == 61);
        // Cancel closes the dialog, so the OK click that follows must deliver nothing; the
        // receiver only gets No from this pair.
        d.OnClickedCancel();
        d.OnClickedOk();
        // With null cancel and text keys, the cancel button is hidden, OK moves to x = 0 and the
        // previous text stays.
        d.Show("KEY_OK", null, null, r.gameObject, "Yes", "No");
        d.OnClickedOk();
        Assert.Equal(new[] { "No", "Yes" }, r.got.ToArray());
        Assert.True(d.okButton.active && !d.cancelButton.active && d.okButton.transform.localPosition.x == 0 && d.textLabel.text == "Craig");
    }

    [Fact]
    public void LoadLevelOnClickLoadsAfterAQuarterSecond()
    {
        Host.AddScene("Level01", null);
        Scene("MainMenu", () => Add<LoadLevelOnClick>("Play").targetScene = "Level01");
        GameObject.Find("Play").SendMessage("OnClick");
        // Thirteen frames must stay short of the load delay and sixteen must pass it.
        Host.Frames(13);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Host.Frames(3);
        Assert.Equal("Level01", Application.loadedLevelName);
    }

    [Fact]
    public void KeylockLoadsOnTheStoredCodeOnly()
    {
        Host.AddScene("Secret", null);
        Keylock k = null; KeylockButton[] b = new KeylockButton[4];
        Host.Build(() =>
        {
            k = Add<Keylock>("Lock");
            k.storedCode = new[] { 1, 2, 3 }; k.levelToLoad = "Secret";
            for (int i = 0; i < 4; i++)
            {
                KeylockButton x = b[i] = Add<KeylockButton>("K" + i, k.transform);
                // Buttons 0 to 2 send keys 1 to 3, and button 3 sends -1.
                x.rootTarget = k.gameObject; x.keyToSend = i < 3 ? i + 1 : -1;
                x.label = x.gameObject.AddComponent<UILabel>();
                (x.background = Add<TweenScale>("Bg", x.transform).gameObject).AddComponent<UISprite>();
            }
        });
        Host.Frame();
        Action<int> press = i => b[i].SendMessage("OnPress");
        TweenScale tween = b[0].background.GetComponent<TweenScale>();
        press(0); press(2);
        // A key press shows its digit on the label and starts the press tween.
        Assert.True(b[0].label.text == "1" && tween.enabled);
        press(3);
        // Sending -1 must stop the tween and put the background back to its resting scale of 80 by
        // 60.
        Assert.True(!tween.enabled && tween.transform.localScale == new Vector3(80, 60, 1));
        // Three wrong keys, then 1, 1, 2: nothing may load until the next 3 ends the sequence 1,
        // 2, 3.
        for (int i = 0; i < 3; i++) k.SendMessage("ButtonClick", 9);
        press(0); press(0); press(1);
        Host.Frame();
        Assert.Equal("", Application.loadedLevelName);
        press(2);
        Host.Frame();
        Assert.Equal("Secret", Application.loadedLevelName);
        // The whole key sequence must log no errors.
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CurrencyShowsAtOnceOrCountsTo()
    {
        UpdateCurrency c = null;
        Host.Build(() => c = Add<UILabel>("Coins").gameObject.AddComponent<UpdateCurrency>());
        UILabel l = c.GetComponent<UILabel>();
        c.SetImmediate(12345);
        Assert.Equal("12,345", l.text);
        // Counting toward 20000 over one unit: 30 frames later the label must be strictly between
        // the old and new values, and 61 frames later it must be exactly 20,000.
        c.SetCountTo(20000, 1);
        Host.Frames(30);
        Assert.InRange(int.Parse(l.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture), 12346, 19999);
        Host.Frames(31);
        Assert.Equal("20,000", l.text);
    }

    [Theory]
    [InlineData(-1, 0, 0, 0)]
    [InlineData(0, 2, 0, 2)]
    [InlineData(1, 2, 200, 3)]
    [InlineData(1, 4, 1300, 0)]
    [InlineData(3, 4, 100, 1)]
    public void DailyBonusFollowsTheStreak(int daysAgo, int streak, int bonus, int newStreak)
    {
        DateTime d = DateTime.Now.AddDays(-daysAgo);
        // Stores the last-played date as separate day, month and year values.
        if (daysAgo >= 0) foreach (var v in new[] { ("Day", d.Day), ("Month", d.Month), ("Year", d.Year) }) PlayerPrefs.SetInt("LastPlayed" + v.Item1, v.Item2);
        PlayerPrefs.SetInt("NumContinuousPlayDays", streak);
        PrefManager.getInstance().playerCoins = 50;
        PlayerInfo p = null;
        Host.Build(() => p = Add<PlayerInfo>("Player"));
        p.DailyBonus = 100; p.CumulativeMultiplier = 0.5f; p.SecretLargeBonus = 1000; p.DaysToLargeBonus = 5;
        // The bonus is paid on the first frame, after the fields above are set, so one frame must
        // pass before the coins are checked.
        Host.Frame();
        Assert.Equal(50 + bonus, PrefManager.getInstance().playerCoins);
        Assert.Equal(newStreak, PlayerPrefs.GetInt("NumContinuousPlayDays"));
        // Every case must record today as the last-played day.
        Assert.Equal(DateTime.Now.Day, PlayerPrefs.GetInt("LastPlayedDay"));
    }
}
