// Test helpers: each test starts from a fresh engine and a fresh save, and builds only the objects
// its job looks up.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class World : IDisposable
{
    protected World()
    {
        Host.Reset();
        typeof(PrefManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PrefManager.currentLevel = null;
        Environment.SetEnvironmentVariable("GAME_WWW_ROOT", null);
    }

    public void Dispose() { Host.Reset(); }

    protected static GameObject Make(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    protected static T Add<T>(string name, Transform parent = null) where T : Component { return Make(name, parent).AddComponent<T>(); }

    /// <summary>A scene's SceneManager, on an object with an AudioSource, started and its level begun.</summary>
    protected static SceneManager Scene(string level, Action build)
    {
        Host.AddScene(level, null);
        Host.LoadScene(level);
        SceneManager sm = null;
        Host.Build(() =>
        {
            GameObject go = Make("SceneManager");
            go.AddComponent<AudioSource>();
            sm = go.AddComponent<SceneManager>();
            if (build != null) build();
        });
        Host.Frames(2);
        return sm;
    }

    /// <summary>A camera at height 10 looking down, with its GUI layer: one world unit is Screen.height / 10 pixels.</summary>
    protected static Camera MainCamera()
    {
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 10, 0);
        cam.AddComponent<GUILayer>();
        return cam.AddComponent<Camera>();
    }

    protected static Vector3 ToScreen(float x, float z)
    {
        float pixels = Screen.height / 10f;
        return new Vector3(Screen.width / 2f + x * pixels, Screen.height / 2f + z * pixels, 0);
    }

    /// <summary>A GUITexture button of the given pixel rect.</summary>
    protected static GUITexture GuiButton(string name, Rect pixels)
    {
        GameObject go = Make(name);
        go.transform.localScale = Vector3.zero;
        GUITexture t = go.AddComponent<GUITexture>();
        t.pixelInset = pixels;
        return t;
    }

    protected static void Click(Vector3 screen)
    {
        Host.Mouse(screen, true);
        Host.Frame();
        Host.Mouse(screen, false);
        Host.Frame();
    }
}
