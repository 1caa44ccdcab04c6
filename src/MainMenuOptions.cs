/*
 * Main-menu handlers, called by message name, for the options and social panels. Two flags track
 * whether each panel is open, so each click plays the opening or closing animation; the
 * Report*Closed calls clear a flag when a panel has closed another way. Sound on or off is kept in
 * PlayerPrefs and applied to the scene manager's AudioSource. The social buttons each close the
 * panel, log an analytics event and open a link or the ad manager's feature.
 */
using UnityEngine;

public class MainMenuOptions : MonoBehaviour {

    public UISprite soundIcon;

    bool optionsVisible;
    bool socialVisible;

    string facebookURL = "http://www.facebook.com/examplegame";
    string twitterURL = "http://twitter.com/examplegame";
    string youTubeURL = "http://www.youtube.com/user/ExampleStudio";
	
    void Start()
    {
        optionsVisible = false;
        socialVisible = false;
        // The default of 1 means sound counts as on when nothing has been saved; any positive
        // value is on.
        soundIcon.spriteName = (PlayerPrefs.GetInt("SoundEnabled", 1) > 0) ? "Settings_SoundOn.png" : "Settings_SoundOff.png";

        // A link saved in PlayerPrefs replaces the built-in one, which is used only when nothing
        // is saved.
        facebookURL = PlayerPrefs.GetString("facebookURL", facebookURL);
		twitterURL = PlayerPrefs.GetString("twitterURL", twitterURL);
		youTubeURL = PlayerPrefs.GetString("youTubeURL", youTubeURL);
    }

    void OptionsClicked()
    {
        // The clip is picked from the current state before it flips, so an open panel plays its
        // closing clip.
        GetComponent<Animation>().Play((optionsVisible) ? "Options_Close" : "Options_Open");
        optionsVisible = !optionsVisible;
    }
	
    void ReportOptionsClosed()
    {
        optionsVisible = false;
    }

    void ToggleSoundVolume()
    {
        // Changing the sound also toggles the options panel, which closes it when it was open.
        OptionsClicked();

        bool soundEnabled = (PlayerPrefs.GetInt("SoundEnabled", 1) > 0);

        soundEnabled = !soundEnabled;

        soundIcon.spriteName = (soundEnabled) ? "Settings_SoundOn.png" : "Settings_SoundOff.png";

        PlayerPrefs.SetInt("SoundEnabled", soundEnabled ? 1 : 0);
        // The volume is set straight to 1 or 0 on the scene manager's AudioSource, matching the
        // saved setting.
        SceneManager.getSceneManager().GetComponent<AudioSource>().volume = soundEnabled ? 1 : 0;
    }

    void SocialClicked()
    {
        GetComponent<Animation>().Play((socialVisible) ? "Social_Close" : "Social_Open");
        socialVisible = !socialVisible;
    }
	
	void ReportSocialClosed()
	{
		socialVisible = false;
	}

    void FacebookClicked()
    {
        SocialClicked();
        FlurryManager.ReportEvent("Clicked Facebook");
        Application.OpenURL(facebookURL);
    }

    void GREEClicked()
    {
        SocialClicked();
        FlurryManager.ReportEvent("Clicked OpenFeint");
        // getInstance returns null when no ad manager exists, so the dashboard call is skipped
        // then.
        AdNetworkPluginManager adManager = AdNetworkPluginManager.getInstance();
        if (adManager != null)
        {
            adManager.GREEDashboard();
        }
    }

    void HeyZapClicked()
    {
        SocialClicked();
        FlurryManager.ReportEvent("Clicked HeyZap");
        AdNetworkPluginManager adManager = AdNetworkPluginManager.getInstance();
        if (adManager != null)
        {
            adManager.OnHeyZapCheckIn();
        }
    }

    void TwitterClicked()
    {
        SocialClicked();
        FlurryManager.ReportEvent("Clicked Twitter");
        Application.OpenURL(twitterURL);
    }

    void YouTubeClicked()
    {
        SocialClicked();
        FlurryManager.ReportEvent("Clicked YouTube");
        Application.OpenURL(youTubeURL);
    }


}
