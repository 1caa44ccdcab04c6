/*
 * Checks frame by frame that a fastestloader on a disabled camera in Boot leaves it off for the
 * first frame, enables it on the second while Boot is still loaded, and loads aaa_main on the
 * third.
 */
using UnityEngine;
using Xunit;

public class BootTests : World
{
    [Fact]
    public void FastestLoaderEnablesItsCameraThenLoadsTheFirstScene()
    {
        Host.AddScene("Boot", null);
        Host.AddScene("aaa_main", null);
        Host.LoadScene("Boot");
        Camera cam = null;
        Host.Build(() =>
        {
            cam = Add<Camera>("Main Camera");
            cam.enabled = false;
            cam.gameObject.AddComponent<fastestloader>();
        });
        Host.Frame();
        Assert.False(cam.enabled);
        Host.Frame();
        Assert.True(cam.enabled);
        Assert.Equal("Boot", Application.loadedLevelName);
        Host.Frame();
        Assert.Equal("aaa_main", Application.loadedLevelName);
    }
}
