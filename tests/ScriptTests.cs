/*
 * Drives gameplay and UI behaviours through the test host, one scripted scene per test. Small
 * static builders create common fixtures: tagged collider boxes, three-texture buttons, a splash
 * manager with its ads helper, and a matrix point check. Each test builds objects inside
 * Host.Build or Scene, advances frames or clicks, then asserts on visible state. It checks
 * textures, alpha, active flags and loaded scene names, and reads static recorders such as
 * TapjoyHelpers.calls, AudioSource.played, GUI.drawn and Host.errors. Tests that read static
 * recorders clear them first, or assert only on entries their own actions add.
 */
using UnityEngine;
using Xunit;

public class ScriptTests : World
{
    /// <summary>
    /// The point (50, 50) falls inside every 0..100 button rect these tests create, so Click(In)
    /// lands on them. The tip window test instead clicks at 500, 500 to land outside them.
    /// </summary>
    static readonly Vector3 In = new Vector3(50, 50, 0);

    /// <summary>
    /// Builds a named, tagged object at (x, 0, 0) with a Collider, so clicks aimed at that world
    /// point can hit it.
    /// </summary>
    static void Box(string name, string tag, float x)
    {
        GameObject go = Make(name);
        go.tag = tag; go.transform.position = new Vector3(x, 0, 0); go.AddComponent<Collider>();
    }

    /// <summary>
    /// Builds a GUI button with three textures and shows the first. The pause test later expects
    /// the third texture while the button ignores clicks.
    /// </summary>
    static btnBasic Btn(string name)
    {
        GUITexture t = GuiButton(name, new Rect(0, 0, 100, 100));
        btnBasic b = t.gameObject.AddComponent<btnBasic>();
        b.btn_textures = new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
        t.texture = b.btn_textures[0];
        return b;
    }

    /// <summary>
    /// Maps (x, y) through the matrix and compares both coordinates to two decimal places. This
    /// lets rotation checks tolerate float rounding.
    /// </summary>
    static void Pt(Matrix4x4 m, float x, float y, float ex, float ey)
    {
        Vector3 p = m.MultiplyPoint(new Vector3(x, y, 0));
        Assert.Equal(ex, p.x, 2); Assert.Equal(ey, p.y, 2);
    }

    /// <summary>
    /// The splash manager is built alongside an object carrying TapjoyHelpers, whose recorded calls
    /// the splash tests inspect. Its logo list starts empty so that tests which don't set logos
    /// still build.
    /// </summary>
    static SplashScreenManager Splash()
    {
        Make("TapjoyHelpers").AddComponent<TapjoyHelpers>();
        SplashScreenManager s = Add<SplashScreenManager>("Splash");
        s.gameObject.AddComponent<GUITexture>(); s.introLogos = new Texture2D[0];
        return s;
    }

    [Fact]
    public void SplashFadesLogosHoldsThenLoadsNextLevel()
    {
        // The calls list is static and shared across tests, so it is cleared before the ad
        // assertion at the end.
        TapjoyHelpers.calls.Clear();
        Host.AddScene("Splash", null); Host.AddScene("MainMenu", null); Host.LoadScene("Splash");
        Texture2D a = new Texture2D(8, 8), b = new Texture2D(8, 8);
        GUITexture g = null;
        Host.Build(() =>
        {
            SplashScreenManager s = Splash();
            g = s.guiTexture; s.introLogos = new[] { a, b };
            s.fadeDelayLength = 10; s.BannerLoadingCount = 80; s.nextLevel = "MainMenu";
        });
        // Each logo starts fully transparent before fading in.
        Assert.Equal(0, g.color.a);
        Host.Frames(30); // faded in over 25 frames, now holding
        Assert.Equal(0.5f, g.color.a); Assert.Same(a, g.texture);
        // After the hold, the second logo replaces the first within 40 frames, and its alpha is
        // back at 0 for its own fade-in.
        Assert.True(Host.RunUntil(() => g.texture == b, 40));
        Assert.Equal(0, g.color.a);
        Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MainMenu", 30));
        // Reaching the next level counts one play session in PlayerPrefs. The first session never
        // requests the full-page ad.
        Assert.Equal(1, PlayerPrefs.GetInt("TotalPlaySessions"));
        Assert.DoesNotContain("LoadFullPageAd", TapjoyHelpers.calls);
    }

    [Fact]
    public void SplashFullPageAdEveryThirdSessionNeverFirst()
    {
        SplashScreenManager s = null;
        // Registering the builder with the scene means each LoadScene rebuilds the splash, and s
        // always refers to the newest instance.
        Host.AddScene("Splash", () => s = Splash());
        string seen = "";
        for (int i = 0; i < 7; i++)
        {
            TapjoyHelpers.calls.Clear();
            Host.LoadScene("Splash");
            seen += (TapjoyHelpers.calls.Contains("LoadFullPageAd") ? "A" : "-") + s.BannerLoadingCount + " ";
        }
        // Across seven launches, sessions 4 and 7 request the full-page ad and get a banner count
        // of 30. Every other session gets 10, and session 1 never gets the ad.
        Assert.Equal("-10 -10 -10 A30 -10 -10 A30 ", seen);
        Assert.Equal(7, PlayerPrefs.GetInt("TotalPlaySessions"));
    }

    [Fact]
    public void CirclesTurnAboutUp()
    {
        Transform a = Add<CircleRotate1>("a").transform, b = Add<CircleRotate2>("b").transform;
        Host.Frames(60);
        // Over the same 60 frames, the first circle has turned 15 degrees about the up axis and
        // the second 2 degrees.
        Assert.Equal(15, a.eulerAngles.y, 2); Assert.Equal(2, b.eulerAngles.y, 2);
    }

    [Fact]
    public void AnimatedTextureStepsThroughSheet()
    {
        Material m = Add<Renderer>("fx").material;
        GameObject.Find("fx").AddComponent<js_AnimatedTexture>();
        Host.Frame(0.15f); // frame 2
        // The expected offsets and scale imply a sheet of 3 columns and 5 rows. Frame 2 sits in
        // column 2 and row 0, giving x 2/3 and y 1 - 0.2 = 0.8. Frame 4 sits in column 1 and row
        // 1, giving x 1/3 and y 1 - 0.4 = 0.6.
        Assert.Equal(new Vector2(2 / 3f, 0.8f), m.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(1 / 3f, 0.2f), m.GetTextureScale("_MainTex"));
        Host.Frame(1.15f); // frame 19, wrapped to 4
        Assert.Equal(new Vector2(1 / 3f, 0.6f), m.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void ClickToHideHidesOnRelease()
    {
        GameObject go = Add<ClickToHide>("hint").gameObject;
        // Pressing alone must not hide the hint; only the release in the following frame
        // deactivates it.
        Host.Mouse(In, true); Host.Frame();
        Assert.True(go.active);
        Host.Mouse(In, false); Host.Frame();
        Assert.False(go.active);
    }

    [Fact]
    public void PlaySfxPlaysItsClipOnAnimationEvent()
    {
        AudioClip clip = new AudioClip();
        PlaySFX p = Add<AudioSource>("fx").gameObject.AddComponent<PlaySFX>();
        p.collisionSoundEffect = clip; p.audioVolume = 0.4f;
        // The clip plays once through the object's AudioSource at the configured volume.
        p.SendMessage("playSound");
        Assert.Same(clip, Assert.Single(AudioSource.played).clip);
        Assert.Equal(0.4f, AudioSource.played[0].volume);
    }

    [Fact]
    public void LevelSelectPicksFloorAndLoadsOnlyExistingLevels()
    {
        TapjoyHelpers.calls.Clear();
        Host.AddScene("select", null); Host.AddScene("progression_L1", null); Host.LoadScene("select");
        GUIText text = null;
        Host.Build(() =>
        {
            MainCamera(); Make("TapjoyHelpers").AddComponent<TapjoyHelpers>(); text = Add<GUIText>("label");
            text.gameObject.AddComponent<js_levelSelect>().levelText = text;
            // Floor box at x -3, a level box for a scene that was never registered at x 0, and a
            // level box for a registered scene at x 3.
            Box("floor02", "floorSelect", -3); Box("L9", "levelSelect", 0); Box("L1", "levelSelect", 3);
        });
        Host.Frame();
        // Before any click the label shows floor01 as the default floor.
        Assert.Equal("Current Floor: floor01", text.text);
        Click(ToScreen(-3, 0));
        Assert.Equal("Current Floor: floor02", text.text);
        Click(ToScreen(0, 0));
        // A missing level only changes the label text. No scene loads and ads stay as they were.
        Assert.Equal("The Level: progression_L9 does not exist!", text.text);
        Assert.DoesNotContain("HideAllAds", TapjoyHelpers.calls);
        Click(ToScreen(3, 0));
        Assert.Equal("progression_L1", Application.loadedLevelName);
        // Loading a real level hides all ads through the helper.
        Assert.Contains("HideAllAds", TapjoyHelpers.calls);
    }

    [Fact]
    public void TipWindowsShowTipPauseAndCloseOnCloseTip()
    {
        Texture2D img = new Texture2D(4, 4);
        js_tipWindow js = null; tipWindow tw = null; zombieApocalypse za = null;
        Host.Build(() =>
        {
            // The close button's 0..100 rect covers In, so the final click closes the tip.
            MainCamera(); GuiButton("gui_closeTip", new Rect(0, 0, 100, 100));
            za = Add<zombieApocalypse>("zombie_apocalypse"); js = Add<js_tipWindow>("tip");
            js.tip = "Tap"; js.tipTitle = "Hi"; js.tipImage = img;
            js.tipText = Add<GUIText>("t"); js.tipTitleText = Add<GUIText>("tt");
            js.tipImageTexture = GuiButton("gui_tipImage", new Rect()); tw = Add<tipWindow>("tip2");
        });
        Assert.Equal("Tap Hi", js.tipText.text + " " + js.tipTitleText.text); Assert.Same(img, js.tipImageTexture.texture);
        // The tip window is expected at the screen centre in viewport units.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), js.transform.position);
        Host.Frame(); Assert.True(za.game_paused);
        // A click outside the close button leaves both windows alive and the game paused.
        Click(new Vector3(500, 500, 0));
        Assert.True(js && tw && za.game_paused);
        Click(In);
        // Closing destroys both tip components and unpauses the game.
        Assert.True(!js && !tw && !za.game_paused);
    }

    [Theory]
    [InlineData("btn_next", "L1", "L2")]
    [InlineData("btn_next", "L2", "03-LevelSelect")]
    [InlineData("btn_retry", "L1", "L1")]
    [InlineData("btn_menu", "L1", "MainMenu")]
    public void ButtonLoadsItsScene(string button, string start, string expected)
    {
        // Scene registration order matters: btn_next from L2, the last registered level, leads to
        // 03-LevelSelect rather than a further level.
        foreach (string s in new[] { "MainMenu", "03-LevelSelect", "L1", "L2" }) Host.AddScene(s, null);
        Host.LoadScene(start);
        zombieApocalypse za = null;
        Host.Build(() => { MainCamera(); za = Add<zombieApocalypse>("zombie_apocalypse"); za.numHumansDefeated = 3; Btn(button); });
        Click(In);
        Assert.Equal(new[] { start, expected }, Host.loadedScenes);
        // Only retry resets the defeated-humans count to 0. Next and menu keep 3.
        Assert.Equal(button == "btn_retry" ? 0 : 3, za.numHumansDefeated);
    }

    [Fact]
    public void PauseButtonShowsPauseMenuOnceWhenHitByName()
    {
        btnBasic b = null; GUITexture cover = null;
        Scene("Level01", () =>
        {
            MainCamera(); Add<zombieApocalypse>("zombie_apocalypse"); Make("zombie_watcher");
            Transform p = Add<Animation>("Pause").transform;
            PauseMenu m = p.gameObject.AddComponent<PauseMenu>();
            foreach (string n in new[] { "Pause_button_next", "CloseMenuObj", "Pause_highscore_badge", "Pause_score_items", "TotalBrainzRoot", "Popup", "PopupZombieInfo" }) Make(n, p);
            foreach (string n in new[] { "Pause_level_label", "Pause_score_label", "Pause_message_label" }) Add<UILabel>(n, p);
            m.coinsText = Add<UpdateCurrency>("Coins", p).gameObject; m.coinsText.AddComponent<UILabel>();
            m.otherObjsToHideOnPause = m.brainIcons = new GameObject[0]; m.shieldDudSprite = Make("ShieldDud", p);
            b = Btn("btn_pause"); cover = GuiButton("cover", new Rect(0, 0, 100, 100));
            // The cover sits at z 1, in front of the pause button, so the first click at In hits
            // the cover instead.
            cover.transform.position = new Vector3(0, 0, 1);
        });
        Click(In); // the cover in front takes the hit
        Assert.False(PauseMenu.getInstance().IsVisible());
        // With the cover disabled, the next click reaches the pause button. The click after that
        // is ignored, so the menu is shown only once.
        cover.enabled = false;
        Click(In);
        Click(In); // ignored: the button now shows btn_textures[2]
        Assert.True(PauseMenu.getInstance().IsVisible()); Assert.Same(b.btn_textures[2], b.guiTexture.texture);
        // Opening the pause menu sets the static pause flag, records no levels won and logs no
        // errors.
        Assert.True(PauseMenu.isPaused); Assert.Equal(0, PlayerPrefs.GetInt("LevelsWon")); Assert.Empty(Host.errors);
    }

    [Fact]
    public void CloseButtonRemovesLevelSummary()
    {
        levelSummary s = null;
        Host.Build(() => { MainCamera(); s = Add<levelSummary>("levelSummary"); Btn("btn_close"); });
        Click(In);
        // The close button destroys the whole levelSummary object, not just the component.
        Assert.True(s.gameObject == null);
    }

    [Fact]
    public void PlatformEnablerSwitchesGoogleBuildObjects()
    {
        // Only the Google flag is set, so the nook disable list must be left alone.
        Globals.isNookBuild = Globals.isRetailBuild = false; Globals.isGoogleBuild = true;
        GameObject on = null, off = null, child = null, nook = null;
        Host.Build(() =>
        {
            on = Make("on"); on.active = false;
            off = Make("off"); child = Make("c", off.transform); nook = Make("nook");
            PlatformEnabler p = Add<PlatformEnabler>("p");
            p.googleEnable = new[] { on }; p.googleDisable = new[] { off }; p.nookDisable = new[] { nook };
        });
        // The disable list deactivates each listed object, and the child reads inactive with its
        // parent.
        Assert.True(on.active && !off.active && !child.active && nook.active);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ContactSoundPlaysOnCollisionOrTrigger(bool trigger)
    {
        AudioClip clip = new AudioClip();
        Collider z = null;
        Scene("L", () =>
        {
            Collider c = Add<Collider>("s"); c.isTrigger = trigger;
            PlaySoundOnContact p = c.gameObject.AddComponent<PlaySoundOnContact>();
            p.sound = clip; p.tagCollider = "Zombie";
            z = Add<Collider>("z"); z.tag = "Zombie"; z.transform.position = new Vector3(5, 0, 0);
        });
        // The first 0.2 s frame passes the start-up quiet period while z is still 5 units away.
        // Moving z onto the collider then produces exactly one sound, whether through collision or
        // trigger.
        Host.Frame(0.2f); z.transform.position = Vector3.zero; Host.Frame();
        Assert.Same(clip, Assert.Single(AudioSource.played).clip);
    }

    [Fact]
    public void ContactSoundQuietAtStartFiltersTagWaitsAndPlaysOnce()
    {
        PlaySoundOnContact p = null;
        GameObject z = null, h = null;
        Scene("L", () => { p = Add<PlaySoundOnContact>("s"); p.tagCollider = "Zombie"; z = Make("z"); z.tag = "Zombie"; h = Make("h"); });
        p.SendMessage("ReportCollision", z); // before 0.1 s
        Assert.Empty(AudioSource.played);
        // From here, reports less than 0.5 s apart after a played sound are dropped.
        p.DelayBetweenSounds = 0.5f;
        // The report from h is ignored because it lacks the Zombie tag.
        Host.Frame(0.5f); p.SendMessage("ReportCollision", h);
        Assert.Empty(AudioSource.played);
        // Two reports in the same instant play only once because of the 0.5 s delay.
        p.SendMessage("ReportCollision", z); p.SendMessage("ReportCollision", z);
        Assert.Single(AudioSource.played);
        p.PlayOnce = true;
        Host.Frame(0.5f); p.SendMessage("ReportCollision", z);
        Host.Frame(0.5f); p.SendMessage("ReportCollision", z);
        // With PlayOnce set, only the first of the two later reports plays, leaving two plays in
        // total.
        Assert.Equal(2, AudioSource.played.Count);
    }

    [Fact]
    public void GuiTimerTurnsItsHalvesThenRemovesItself()
    {
        Texture2D bg = new Texture2D(64, 64), full = new Texture2D(64, 64), empty = new Texture2D(64, 64);
        Host.Build(() =>
        {
            GUITimer t = Host.Prefab(Make("timer")).AddComponent<GUITimer>();
            t.background = bg; t.fullRightHalf = full; t.emptyRightHalf = empty;
            Add<PrefabManager>("PrefabManager").guiTimer = t.gameObject;
        });
        // The timer lasts 2 s. At 0.25 s it has turned one eighth, or 45 degrees, so (110, 97)
        // maps to (100 + 7.07, 97 + 7.07).
        GameObject go = GUITimer.NewTimer(2, new Vector2(100, 540));
        Host.Frame(0.25f); // 45 degrees about (100, 97)
        // Each frame draws the background first and the rotating half second.
        Assert.Same(bg, GUI.drawn[0].texture); Assert.Same(full, GUI.drawn[1].texture);
        Pt(GUI.drawn[1].matrix, 110, 97, 107.07f, 104.07f);
        Host.Frame(1.25f); // the empty half at 90 degrees
        Assert.Same(empty, GUI.drawn[1].texture);
        // Now the empty half draws, turned 90 degrees, so (110, 97) maps to (100, 107).
        Pt(GUI.drawn[1].matrix, 110, 97, 100, 107);
        // Once the full 2 s have passed, the timer destroys its own object.
        Host.Frame(1f); Assert.True(go == null);
    }

    [Fact]
    public void RotatableTextureDrawsTurnedAboutItsPivot()
    {
        Texture2D tex = new Texture2D(100, 50);
        RotatableGUITexture r = Add<RotatableGUITexture>("r"); r.texture = tex; r.angle = 90; r.pivotOffsetFromCenter = new Vector2(10, 20);
        r.transform.position = new Vector3(0.5f, 0.25f, 0.5f);
        Host.Frame(); GUI.Drawn d = GUI.drawn[0];
        Assert.Same(tex, d.texture); Assert.Equal(new Rect(430, 455, 100, 50), d.rect); Assert.Equal(-50, d.depth);
        // A 90 degree turn about (490, 460) maps the point (500, 460), which is 10 right of the
        // pivot, to (490, 470), which is 10 below it.
        Pt(d.matrix, 500, 460, 490, 470);
    }

    [Fact]
    public void DevConsoleKeepsLinesAndShowsThemOnlyInDebugBuilds()
    {
        // Lines logged before any console exists are kept and shown later.
        DevConsole.LogError("boom"); DevConsole.LogInfo("hi");
        DevConsole off = Add<DevConsole>("c1");
        Host.Frame();
        // Outside debug builds the console disables itself and draws nothing.
        Assert.False(off.enabled); Assert.Empty(GUI.drawn);
        Debug.isDebugBuild = true;
        Add<DevConsole>("c2");
        Host.Frame();
        // The text area shows every kept line with its prefix. Errors also go to the host's error
        // log.
        Assert.Contains("ERROR: boom\nInfo: hi\n", GUI.drawn.Find(d => d.kind == "textarea").text);
        Assert.Contains("Error: boom", Host.errors);
    }

    [Fact]
    public void CompoundFxReportsChildrenAndGoesWithThem()
    {
        CompoundFXManager fx = Add<CompoundFXManager>("fx");
        fx.destroyWhenChildrenDestroy = true;
        // a is marked autodestruct and b is not, so only b is reported.
        ParticleAnimator a = Add<ParticleAnimator>("a", fx.transform);
        a.autodestruct = true;
        GameObject b = Make("b", fx.transform);
        Host.Frame();
        Assert.Equal(new[] { "Error: Child FX not set to Autodestruct: b" }, Host.errors);
        Object.Destroy(a.gameObject); Object.Destroy(b);
        // Destroyed children are removed at the end of the frame, so the manager outlives them by
        // one frame.
        Host.Frame(); // the children go at its end
        Assert.True(fx);
        Host.Frame();
        Assert.True(fx == null);
    }
}
