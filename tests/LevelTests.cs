/*
 * Drives whole Level01 scenes through the Host's frame loop to test zombie steering by mouse and
 * touch swipes, the zombie shop button and its counters, win and loss outcomes shown on the pause
 * menu, and the score and brain rules of zombieApocalypse. Helpers build each scene: Box and
 * Handle make tagged colliders, Steer adds a floor, a coordinator and a zombie, Shop adds a button
 * with two counters, and Outcome adds zombies, a human and a full pause menu. Tests feed input one
 * frame at a time, then let a fixed number of frames pass before asserting positions, counts or
 * events. Handlers on the static events are removed inside each test so they do not fire in later
 * ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Mode = TweakableData.ZombieDeploymentType;
using ZT = Zombie.ZombieType;

public class LevelTests : World
{
    /// <summary>
    /// Places a tagged object with a collider at (x, 0.5, 0); zombies built this way start at
    /// height 0.5, which is the height the position asserts expect.
    /// </summary>
    static GameObject Box(string name, string tag, float x, int layer = 0, Transform parent = null)
    {
        GameObject go = Make(name, parent);
        go.tag = tag;
        go.layer = layer;
        go.transform.position = new Vector3(x, 0.5f, 0);
        go.AddComponent<Collider>();
        return go;
    }
    // A body with a PathInput child collider, as a steerable zombie or an entrance has.
    static GameObject Handle(string name, string tag, float x)
    {
        GameObject go = Box(name, tag, x);
        // The child gets the parent's x and layer 9, while Steer puts the floor on layer 8.
        Box("PathInput", "Untagged", x, 9, go.transform);
        return go;
    }
    /// <summary>
    /// Spacing 1 and limit 0 are the defaults most tests use; the touch test with limit 0 relies on
    /// the floor edge alone to cut its path.
    /// </summary>
    static void Tweak(Mode mode, float spacing = 1, float limit = 0)
    {
        TweakableData t = Add<TweakableData>("TweakableData");
        t.zombieDeployment = mode;
        t.gridSpacing = spacing;
        t.zombiePathLength = limit;
    }
    /// <summary>
    /// Builds a Preplaced level on a floor 10.5 wide centred at the origin, so its edges sit at x
    /// and z of -5.25 and 5.25. When more is given it builds the objects instead of the default
    /// zombie at x -2, and the result is then null.
    /// </summary>
    static Zombie Steer(float spacing = 1, float limit = 0, Action more = null)
    {
        Zombie z = null;
        Scene("Level01", () =>
        {
            Tweak(Mode.Preplaced, spacing, limit);
            MainCamera();
            GameObject floor = Box("Floor", "Untagged", 0, 8);
            // With height 1 and centre -0.5, the floor's top face lies at y 0.
            floor.transform.position = new Vector3(0, -0.5f, 0);
            floor.GetComponent<Collider>().size = new Vector3(10.5f, 1, 10.5f);
            Add<ZombieCoordinator>("ZombieCoordinator");
            if (more != null) more(); else z = Handle("Zombie", "Zombie", -2).AddComponent<Zombie>();
        });
        return z;
    }
    /// <summary>
    /// Holds the mouse down for eleven frames, moving it in ten equal steps from (x0, 0) to (x1,
    /// z1); for Swipe(-2, 1.3f, 0.2f) the x steps are -2, -1.67 and so on up to 1.3. It then
    /// releases and runs 400 frames so the walk can finish.
    /// </summary>
    static void Swipe(float x0, float x1, float z1)
    {
        for (int i = 0; i <= 10; i++)
        {
            Host.Mouse(ToScreen(x0 + (x1 - x0) * i / 10f, z1 * i / 10f), true);
            Host.Frame();
        }
        Host.Mouse(ToScreen(x1, z1), false);
        Host.Frames(400);
    }

    [Fact]
    public void MouseSwipeWalksSnappedPathAndTapBonks()
    {
        Zombie z = Steer();
        // The swipe ends at (1.3, 0.2), and with spacing 1 the zombie stops on the nearest grid
        // point (1, 0).
        Swipe(-2, 1.3f, 0.2f);
        Assert.Equal(new Vector3(1, 0.5f, 0), z.transform.position);
        List<GameObject> bonked = new List<GameObject>();
        Action<GameObject> h = bonked.Add;
        Zombie.ZombieBonk += h;
        // A click on the zombie's spot must raise ZombieBonk once with that zombie and must not
        // move it.
        Click(ToScreen(1, 0));
        Zombie.ZombieBonk -= h;
        Assert.Equal(new[] { z.gameObject }, bonked);
        Assert.Equal(new Vector3(1, 0.5f, 0), z.transform.position);
    }

    /// <summary>
    /// The rows fix the rounding at the end of a swipe: halves go away from zero (2.5 to 3, -0.5 to
    /// -1, 1.5 to 2), and with spacing 0.5, 1.3 goes to 1.5 and -1.2 to -1.
    /// </summary>
    [Theory]
    [InlineData(1, 2.3f, 0.4f, 2, 0)]
    [InlineData(1, 2.5f, -0.5f, 3, -1)]
    [InlineData(1, -2.6f, 1.5f, -3, 2)]
    [InlineData(1, -2.4f, 2.5f, -2, 3)]
    [InlineData(0.5f, 1.3f, -1.2f, 1.5f, -1)]
    public void SwipeEndSnapsToGrid(float spacing, float x, float z, float ex, float ez)
    {
        Zombie zombie = Steer(spacing);
        Swipe(-2, x, z);
        Assert.Equal(new Vector3(ex, 0.5f, ez), zombie.transform.position);
    }

    [Theory]
    [InlineData(2, 4, 1)]    // cut once the gathered path passes the length
    [InlineData(0, -8, -5)]    // cut at the floor's edge
    public void TouchSwipeIsCutAtPathLengthOrFloorEdge(float limit, int to, float ex)
    {
        Zombie z = Steer(1, limit);
        // One touch step per world unit in the direction of to: for to 4, n is 6 and the finger
        // goes -2, -1 … 4; for to -8 it goes -2 … -8. The first step is Began, the last Ended, and
        // the rest Moved.
        int n = Math.Abs(to + 2);
        for (int i = 0; i <= n; i++)
        {
            Host.Touches(new Touch { fingerId = 3, position = ToScreen(-2 + i * Math.Sign(to + 2), 0), phase = i == 0 ? TouchPhase.Began : i == n ? TouchPhase.Ended : TouchPhase.Moved });
            Host.Frame();
        }
        // With no touches given, no finger is down while the zombie walks.
        Host.Touches();
        Host.Frames(400);
        // With limit 2 the gathered path is cut at x 1; with limit 0 it is cut at x -5, the last
        // grid point inside the floor edge at -5.25.
        Assert.Equal(new Vector3(ex, 0.5f, 0), z.transform.position);
    }

    [Fact]
    public void SecondFingerSwipesWhileFirstMovesOnAfterItsCut()
    {
        Zombie a = null, b = null;
        Steer(1, 2, () => { a = Handle("A", "Zombie", -2).AddComponent<Zombie>(); b = Handle("B", "Zombie", 4).AddComponent<Zombie>(); });
        // Finger 3 starts on A at -2 and moves to -1, 0, 1, 2, 3, 3, 3 without ever ending, so
        // limit 2 cuts A's path at 1. Finger 4 begins on B at x 4 in step 5, moves to 5 and ends
        // there, so the second swipe must be taken while the first finger is still down.
        for (int i = 0; i <= 7; i++)
        {
            List<Touch> t = new List<Touch> { new Touch { fingerId = 3, position = ToScreen(Math.Min(i - 2, 3), 0), phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved } };
            if (i >= 5) t.Add(new Touch { fingerId = 4, position = ToScreen(i == 5 ? 4 : 5, 0), phase = i == 5 ? TouchPhase.Began : i == 6 ? TouchPhase.Moved : TouchPhase.Ended });
            Host.Touches(t.ToArray());
            Host.Frame();
        }
        Host.Touches();
        Host.Frames(400);
        Assert.Equal(new[] { new Vector3(1, 0.5f, 0), new Vector3(5, 0.5f, 0) }, new[] { a.transform.position, b.transform.position });
    }

    [Fact]
    public void SwipeFromEntranceDeploysZombie()
    {
        EntranceArea e = null;
        Steer(1, 0, () =>
        {
            // The entrance carries a PathInput child like a zombie, so a swipe can start on it.
            e = Handle("Entrance", "Floor-Entrance", 4).AddComponent<EntranceArea>();
            GameObject p = Host.Prefab(Make("Creeper"));
            p.AddComponent<Zombie>();
            e.zombiePrefabs = new[] { p };
        });
        SceneManager sm = SceneManager.getSceneManager();
        sm.availableCreepers = 1;
        // The swipe starts on the entrance at x 4 and ends at (2, 2), so one creeper is used up
        // and the clone stands there at y 0, the prefab's own height, not the 0.5 of Box-built
        // zombies.
        Swipe(4, 2, 2);
        Assert.Equal(0, sm.availableCreepers);
        Assert.Equal(new Vector3(2, 0, 2), GameObject.Find("Creeper(Clone)").transform.position);
    }

    /// <summary>
    /// Set inside Shop's scene build so that the shop tests can read the button and counters; each
    /// Shop call replaces them.
    /// </summary>
    static GUITexture button;
    static GUIText counter, money;
    static SceneManager Shop(Mode mode, ZT type)
    {
        SceneManager sm = Scene("Level01", () =>
        {
            Tweak(mode);
            MainCamera();
            button = GuiButton("Button", new Rect(10, 10, 50, 50));
            button.gameObject.AddComponent<ZombieSelectionButton>().zombieType = type;
            counter = Add<GUIText>("Counter");
            counter.tag = "ZombieCounter";
            counter.gameObject.AddComponent<ZombieTypeCounter>().zombieType = type;
            money = Add<GUIText>("Money");
            money.tag = "ScoreCounter";
            money.gameObject.AddComponent<ScoreCounter>();
        });
        return sm;
    }
    /// <summary>
    /// The centre of the button's rect (10, 10, 50, 50), so a click here always lands on it.
    /// </summary>
    static Vector3 Press { get { return new Vector3(35, 35, 0); } }
    /// <summary>
    /// Reads the SceneManager field named from the type, so ZT.Creeper gives availableCreepers;
    /// SetCount writes the same field.
    /// </summary>
    static int Count(SceneManager sm, ZT t) { return (int)typeof(SceneManager).GetField("available" + t + "s").GetValue(sm); }
    static void SetCount(SceneManager sm, ZT t, int n) { typeof(SceneManager).GetField("available" + t + "s").SetValue(sm, n); }

    [Fact]
    public void ButtonBuysZombieAndRefreshesCounters()
    {
        // A creeper costs 5: the first click buys one and leaves 2 of 7, both counters show the
        // new values, and the second click with 2 money buys nothing.
        SceneManager sm = Shop(Mode.PurchaseAndDeploy, ZT.Creeper);
        sm.availableMoney = 7;
        Click(Press);
        Assert.Equal("1", counter.text);
        Assert.Equal("2", money.text);
        Click(Press);
        Assert.Equal(1, sm.availableCreepers);
        Assert.Equal(2, sm.availableMoney);
    }

    [Theory]
    [InlineData(ZT.Creeper, 5)]
    [InlineData(ZT.Chunker, 20)]
    [InlineData(ZT.Hammer, 20)]
    [InlineData(ZT.Lunger, 10)]
    [InlineData(ZT.Lurker, 10)]
    [InlineData(ZT.Screamer, 20)]
    public void ButtonChargesCostUpToTenZombies(ZT type, int cost)
    {
        // One short of the cost buys nothing. With 9 of another type, the exact cost buys the
        // tenth zombie and leaves 0 money. With 100 money an eleventh is refused and nothing is
        // charged.
        SceneManager sm = Shop(Mode.PurchaseAndDeploy, type);
        sm.availableMoney = cost - 1;
        Click(Press);
        Assert.Equal(0, Count(sm, type));
        Assert.Equal(cost - 1, sm.availableMoney);
        ZT other = type == ZT.Creeper ? ZT.Lunger : ZT.Creeper;
        SetCount(sm, other, 9);
        sm.availableMoney = cost;
        Click(Press);
        Assert.Equal(1, Count(sm, type));
        Assert.Equal(0, sm.availableMoney);
        sm.availableMoney = 100;
        Click(Press);
        Assert.Equal(1, Count(sm, type));
        Assert.Equal(100, sm.availableMoney);
    }

    [Fact]
    public void PreplacedHidesButtonAndCounter()
    {
        // In Preplaced mode the button and counter are turned off and a click neither buys nor
        // charges.
        SceneManager sm = Shop(Mode.Preplaced, ZT.Creeper);
        sm.availableMoney = 100;
        Click(Press);
        Assert.False(button.enabled);
        Assert.False(counter.enabled);
        Assert.Equal(0, sm.availableCreepers);
        Assert.Equal(100, sm.availableMoney);
    }

    [Fact]
    public void AssignRolesPicksTypeOnlyWhenAvailable()
    {
        // AssignRolesToPreplaced never charges: with no hammers the click leaves the selection at
        // Creeper, and with one hammer it selects Hammer and the hammer is still counted as
        // available.
        SceneManager sm = Shop(Mode.AssignRolesToPreplaced, ZT.Hammer);
        Click(Press);
        Assert.Equal(ZT.Creeper, sm.selectedZombieType);
        sm.availableHammers = 1;
        Click(Press);
        Assert.Equal(ZT.Hammer, sm.selectedZombieType);
        Assert.Equal(1, sm.availableHammers);
        button.GetComponent<ZombieSelectionButton>().zombieType = ZT.Creeper;
        sm.availableCreepers = 1;
        Click(Press);
        Assert.Equal(ZT.Creeper, sm.selectedZombieType);
    }

    /// <summary>
    /// Zombies stand at x -2, -4 and so on, and the human at x 2. The pause object is given the
    /// named children, labels, coins label and three brain icons that the PauseMenu and the
    /// assertions use. The summary delay is 1.
    /// </summary>
    static zombieWatcher Outcome(int zombies, Action more = null)
    {
        zombieWatcher w = null;
        Scene("Level01", () =>
        {
            for (int i = 0; i < zombies; i++) Box("Zombie", "Zombie", -2 - 2 * i).AddComponent<Zombie>();
            Box("Human", "Human", 2);
            GameObject ap = Host.Prefab(Make("ap"));
            ap.AddComponent<zombieApocalypse>();
            w = Add<zombieWatcher>("zombie_watcher");
            w.zombie_apocalypse_prefab = ap;
            w.delayBeforeLevelSummary = 1;
            GameObject pause = Make("Pause");
            pause.AddComponent<Animation>();
            PauseMenu menu = pause.AddComponent<PauseMenu>();
            foreach (string part in new[] { "Pause_button_next", "CloseMenuObj", "Pause_highscore_badge", "Pause_score_items", "TotalBrainzRoot", "PopupZombieInfo" })
                Make(part, pause.transform);
            foreach (string label in new[] { "Pause_level_label", "Pause_score_label", "Pause_message_label" })
                Add<UILabel>(label, pause.transform);
            Make("Popup", pause.transform).AddComponent<Animation>();
            menu.shieldDudSprite = Make("ShieldDud", pause.transform);
            menu.coinsText = Make("Coins", pause.transform);
            menu.coinsText.AddComponent<UILabel>();
            menu.coinsText.AddComponent<UpdateCurrency>();
            menu.otherObjsToHideOnPause = new GameObject[0];
            menu.brainIcons = Array.ConvertAll(new[] { 1, 2, 3 }, i => Add<UISprite>("BrainIcon", pause.transform).gameObject);
            if (more != null) more();
        });
        return w;
    }

    /// <summary>
    /// Gives the first object found with that name a one-point path to (x, 0, 0).
    /// </summary>
    static Zombie Walk(string name, float x)
    {
        Zombie z = GameObject.Find(name).GetComponent<Zombie>();
        z.SetPath(new[] { new Vector3(x, 0, 0) });
        return z;
    }

    [Fact]
    public void ZombieEatsBaitBrainThenConvertsLastHumanAndWins()
    {
        // The bait brain at x 0 lies between the zombie at -2 and the human at 2, so the walk to 2
        // passes it.
        Outcome(1, () => Box("Brain", "BaitBrain", 0));
        List<string> won = new List<string>();
        // The handler joins its arguments into one string, so "Level01" with 1 human and 1 brain
        // gives "Level0111".
        Action<string, int, int> h = (l, humans, brains) => won.Add(l + humans + brains);
        zombieWatcher.LevelWon += h;
        Walk("Zombie", 2);
        // Waits up to 300 frames for the summary, then runs 70 more before the asserts.
        Host.RunUntil(() => PauseMenu.getInstance().IsVisible(), 300);
        Host.Frames(70);
        zombieWatcher.LevelWon -= h;
        Assert.Null(GameObject.Find("Brain"));
        Assert.Equal(new[] { "Level0111" }, won);
        Assert.True(GameObject.Find("Human").CompareTag("Zombie") && GameObject.Find("Human").GetComponent<Zombie>());
        PauseMenu menu = PauseMenu.getInstance();
        string header = GameObject.Find("Pause_message_label").GetComponent<UILabel>().text;
        Assert.Contains(header, Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, i => Language.Get("GAMEOVER_1BRAIN_" + i.ToString("00"))));
        Assert.Contains("Pause_1brain", menu.GetComponent<Animation>().played);
        Assert.Equal("3000", GameObject.Find("Pause_score_label").GetComponent<UILabel>().text);
        Assert.Equal(new[] { 1, 1 }, new[] { PrefManager.getInstance().levelBrainsCollected[0], PrefManager.getInstance().playerCoins });
        Assert.True(menu.transform.FindChild("Pause_button_next").gameObject.active);
    }

    // The converted human is a zombie: it dies on a hunter too, and the level is lost only when both have died.
    [Fact]
    public void ZombiesDyingOnHunterLoseOnlyWhenNoneRemain()
    {
        // Human2 at z 5 is never reached, so converting Human does not win as in the test above;
        // the hunter stands at x 6 on the walk line.
        Outcome(1, () => { Box("Human2", "Human", 0).transform.position = new Vector3(0, 0.5f, 5); Box("Hunter", "Hunter", 6); });
        List<string> events = new List<string>();
        Action<string> lost = l => events.Add("lost " + l);
        Action<GameObject> died = a => events.Add("killed by " + a.name);
        zombieWatcher.LevelLost += lost;
        zombieWatcher.ZombieDeath += died;
        Walk("Zombie", 2);
        // The zombie reaches the human at 2 first; the converted human then walks to the hunter
        // and dies, which must not lose the level.
        Host.Frames(150);
        Walk("Human", 6);
        Host.Frames(150);
        Assert.Null(GameObject.Find("Human"));
        Assert.Equal(new[] { "killed by Hunter" }, events);
        Walk("Zombie", 6);
        Host.Frames(200);
        zombieWatcher.LevelLost -= lost;
        zombieWatcher.ZombieDeath -= died;
        Assert.Null(GameObject.Find("Zombie"));
        Assert.Equal(new[] { "killed by Hunter", "killed by Hunter", "lost Level01" }, events);
        Assert.True(PauseMenu.getInstance().IsVisible());
        // A lost level hides the next button and adds one to LevelsLost in PlayerPrefs.
        Assert.False(PauseMenu.getInstance().transform.FindChild("Pause_button_next").gameObject.active);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsLost"));
    }

    [Fact]
    public void ZombieStandsStillWhilePaused()
    {
        Outcome(1);
        Zombie z = Walk("Zombie", 2);
        Host.Frames(10);
        PauseMenu.getInstance().Show();
        // The position is taken after Show, so any movement during the 60 paused frames fails the
        // equality.
        Vector3 at = z.transform.position;
        Host.Frames(60);
        Assert.Equal(at, z.transform.position);
        PauseMenu.getInstance().Hide();
        Host.Frames(10);
        Assert.True(z.transform.position.x > at.x);
    }

    static zombieApocalypse Apocalypse()
    {
        zombieApocalypse ap = null;
        // A scene holding only a zombieApocalypse, so the tests below set its counters directly
        // with no play.
        Scene("Level01", () => ap = Add<zombieApocalypse>("zombie_apocalypse"));
        return ap;
    }

    [Theory]
    [InlineData(4, 1, 3, 0, 21000, 3)]
    [InlineData(4, 1, 3, 2, 15000, 2)]
    [InlineData(1, 0, 3, 1, 1500, 2)]    // exactly 75%
    [InlineData(1, 0, 1, 1, 500, 1)]    // exactly 50%
    [InlineData(1, 0, 3, 3, 500, 0)]    // exactly 25%
    [InlineData(0, 0, 2, 0, 0, 0)]
    public void ScoreAndBrainThresholds(int humans, int bait, int start, int lost, double score, int brains)
    {
        // Each row sets the counters and the SceneManager's bait brains straight away and checks
        // both results; the commented rows lie exactly on a brain threshold, so they fix which
        // side of each boundary counts. No humans defeated gives a score of 0.
        zombieApocalypse ap = Apocalypse();
        SceneManager.getSceneManager().awardedBaitBrains = bait;
        ap.numHumansDefeated = humans;
        ap.numStartingZombies = start;
        ap.numZombiesLost = lost;
        Assert.Equal(score, ap.getLevelScore());
        Assert.Equal(brains, ap.getBrainsEarned());
    }

    [Fact]
    public void HighScoreOnlyWhenStrictlyHigher()
    {
        zombieApocalypse ap = Apocalypse();
        // A score of 0 is no high score. One human with one starting zombie gives 1000, which is
        // then stored for the loaded level, so a second call with the same score is not strictly
        // higher and returns false.
        Assert.False(ap.checkHighScore());
        ap.numHumansDefeated = 1;
        ap.numStartingZombies = 1;
        Assert.True(ap.checkHighScore());
        Assert.False(ap.checkHighScore());
        Assert.Equal(1000, ap.getHighScore(Application.loadedLevel));
    }
}
