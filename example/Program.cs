// The engine's part of a run: registers the boot, splash, main menu and first level scenes, built in
// code from the game's classes, then plays from the boot scene to a won first level.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each scene method is handed to Host.AddScene under its scene name. Main drives frames and input
/// through Host and reports the result by exit code.
/// </summary>
static class Program
{
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

    /// <summary>
    /// Sets position, then layer, then a collider whose size is the full box. The floor, 20 by 1 by
    /// 20 centred at y -0.5, has its top at y 0, where unit boxes centred at y 0.5 rest.
    /// </summary>
    static Collider Box(GameObject go, Vector3 position, Vector3 size, int layer)
    {
        go.transform.position = position;
        go.layer = layer;
        Collider c = go.AddComponent<Collider>();
        c.size = size;
        return c;
    }

    static void Boot()
    {
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().enabled = false;
        // The camera is disabled, and fastestloader is told to go on to the Splash scene.
        cam.AddComponent<fastestloader>().MyFirstScene = "Splash";
    }

    static void Splash()
    {
        Make("TapjoyHelpers").AddComponent<TapjoyHelpers>();
        SplashScreenManager splash = Make("Splash").AddComponent<SplashScreenManager>();
        splash.gameObject.AddComponent<GUITexture>();
        splash.introLogos = new Texture2D[] { new Texture2D(512, 256) };
        // Sends the splash on to the main menu, which Main waits for.
        splash.nextLevel = SceneManager.MainMenuName;
    }

    static void MainMenu()
    {
        GameObject sm = Make("SceneManager");
        // SceneManager needs this AudioSource because its Start sets audio.volume. That Start also
        // sets PrefManager.currentLevel, which Main watches.
        sm.AddComponent<AudioSource>();
        sm.AddComponent<SceneManager>();
        Make("AchievementManager").AddComponent<AchievementManager>();
        Make("AdNetworkPluginManager").AddComponent<AdNetworkPluginManager>();
        Make("FlurryManager").AddComponent<FlurryManager>();
        MainMenuOptions options = Make("MainMenuOptions").AddComponent<MainMenuOptions>();
        options.gameObject.AddComponent<Animation>();
        options.soundIcon = Add<UISprite>("SoundIcon");
        Add<LoadLevelOnClick>("PlayButton").targetScene = SceneManager.levelSequence[0];
    }

    static void Level()
    {
        GameObject sm = Make("SceneManager");
        sm.AddComponent<AudioSource>();
        sm.AddComponent<SceneManager>();
        TweakableData tweak = Add<TweakableData>("TweakableData");
        tweak.gridSpacing = 1;
        tweak.zombieDeployment = TweakableData.ZombieDeploymentType.Preplaced;
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 10, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<GUILayer>();
        Box(Make("Floor"), new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), 8);
        // The zombie starts at x -2 and the human at x 2. Only the zombie carries a Zombie, whose
        // Touched retags a touched Human and gives it a Zombie.
        GameObject zombie = Make("Zombie");
        zombie.tag = "Zombie";
        Box(zombie, new Vector3(-2, 0.5f, 0), Vector3.one, 0);
        zombie.AddComponent<Zombie>();
        // This child box sits over the zombie on the PathInput layer, where Main's swipe begins.
        Box(Make("PathInput", zombie.transform), new Vector3(-2, 0.5f, 0), Vector3.one, LayerMask.NameToLayer("PathInput"));
        GameObject human = Make("Human");
        human.tag = "Human";
        Box(human, new Vector3(2, 0.5f, 0), Vector3.one, 0);

        GameObject apocalypse = Host.Prefab(Make("zombie_apocalypse_prefab"));
        apocalypse.AddComponent<zombieApocalypse>();
        zombieWatcher watcher = Add<zombieWatcher>("zombie_watcher");
        watcher.zombie_apocalypse_prefab = apocalypse;
        watcher.delayBeforeLevelSummary = 1;
        Add<ZombieCoordinator>("ZombieCoordinator");

        // Main reads Pause_score_label and Pause_message_label once the level is won, so both must
        // stay UILabel objects under Pause.
        GameObject pause = Make("Pause");
        pause.AddComponent<Animation>();
        PauseMenu menu = pause.AddComponent<PauseMenu>();
        foreach (string part in new[] { "Pause_button_next", "CloseMenuObj", "Pause_highscore_badge", "Pause_score_items", "TotalBrainzRoot" })
            Make(part, pause.transform);
        foreach (string label in new[] { "Pause_level_label", "Pause_score_label", "Pause_message_label" })
            Add<UILabel>(label, pause.transform);
        Make("Popup", pause.transform).AddComponent<Animation>();
        Make("PopupZombieInfo", pause.transform);
        menu.shieldDudSprite = Make("ShieldDud", pause.transform);
        menu.coinsText = Make("Coins", pause.transform);
        menu.coinsText.AddComponent<UILabel>();
        menu.coinsText.AddComponent<UpdateCurrency>();
        menu.otherObjsToHideOnPause = new GameObject[0];
        menu.brainIcons = new GameObject[3];
        for (int i = 0; i < 3; i++) menu.brainIcons[i] = Add<UISprite>("Brain" + (i + 1), pause.transform).gameObject;
    }

    /// <summary>
    /// Centres world x across the screen width and world z up the screen height, at a tenth of the
    /// height per unit, and ignores y. On an 800 by 600 screen, x -2 gives (280, 300).
    /// </summary>
    static Vector3 ToScreen(Vector3 world)
    {
        float pixels = Screen.height / 10f;
        return new Vector3(Screen.width / 2f + world.x * pixels, Screen.height / 2f + world.z * pixels, 0);
    }

    static int Main()
    {
        Host.Reset();
        Host.AddScene("Boot", Boot);
        Host.AddScene("Splash", Splash);
        Host.AddScene(SceneManager.MainMenuName, MainMenu);
        // Only the first level gets a builder; the later levels are registered with null.
        foreach (string level in SceneManager.levelSequence) Host.AddScene(level, level == SceneManager.levelSequence[0] ? (Action)Level : null);
        List<string> achievements = new List<string>();
        AchievementManager.AchievementEarned += achievements.Add;

        Host.LoadScene("Boot");
        // Boot and Splash build no SceneManager, so currentLevel becomes the menu's name only
        // after the menu's SceneManager starts.
        if (!Host.RunUntil(() => PrefManager.currentLevel == SceneManager.MainMenuName, 600)) return Fail("the main menu never started");
        GameObject.Find("PlayButton").SendMessage("OnClick");
        if (!Host.RunUntil(() => PrefManager.currentLevel == SceneManager.levelSequence[0], 120)) return Fail("the level never started");
        // SceneManager raises LevelStarted one frame after its Start, so the swipe waits.
        Host.Frames(2);

        // One mouse swipe from the zombie towards the human, then the zombie walks the path.
        Vector3 from = new Vector3(-2, 0, 0), to = new Vector3(1.5f, 0, 0);
        // Eleven held-mouse samples, one per frame, move from x -2 to 1.5 in steps of 0.35 (step 5
        // is at x -0.25). The end point 1.5 is the near face of the human's box.
        for (int step = 0; step <= 10; step++)
        {
            Host.Mouse(ToScreen(Vector3.Lerp(from, to, step / 10f)), true);
            Host.Frame();
        }
        Host.Mouse(ToScreen(to), false);
        Host.Frame();
        PauseMenu pause = PauseMenu.getInstance();
        if (!Host.RunUntil(() => pause.IsVisible(), 600)) return Fail("the level was not won");

        Console.WriteLine();
        Console.WriteLine("Scenes loaded: " + string.Join(", ", Host.loadedScenes));
        Console.WriteLine("Achievements earned: " + string.Join(", ", achievements));
        Console.WriteLine("Score: " + GameObject.Find("Pause_score_label").GetComponent<UILabel>().text);
        Console.WriteLine("Won menu: " + GameObject.Find("Pause_message_label").GetComponent<UILabel>().text);
        return 0;
    }

    /// <summary>
    /// Prints the reason with the scenes loaded so far. The 1 becomes Main's exit code, against 0
    /// for a win.
    /// </summary>
    static int Fail(string why)
    {
        Console.WriteLine("Failed: " + why + " (scenes loaded: " + string.Join(", ", Host.loadedScenes) + ")");
        return 1;
    }
}
