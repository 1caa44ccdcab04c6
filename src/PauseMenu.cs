/// <summary>
/// Pause menu.
/// 
/// Maintains state of the pause screens, including all the control buttons which allow user to continue,
/// return to map, replay, etc.
/// </summary>
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Only one instance is reachable through the static _instance; the last one to run Awake replaces
/// any earlier one.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    #region Static Properties
    /// <summary>
    /// Gets a value indicating whether this instance is paused.
    /// </summary>
    /// <value>
    /// <c>true</c> if paused; otherwise, <c>false</c>.
    /// </value>
    public static bool isPaused
    {
        get
        {
            // The game counts as paused while the menu is visible or while either popup root is
            // active. Before any Awake this is false.
            return _instance != null ? _instance.bVisible || _instance.popupRoot.active || _instance.zombieInfoRoot.active : false;
        }
    }
    #endregion

    #region Customizable Ivars
    public GameObject closeMenuObj;         // Object responsible for removing the main menu and all other UIs on it.
    public GameObject nextLevelObj;         // Object which allows the user to move to the next level.
    public SceneManager scnMgr;             // Scene manager script.
    public GameObject[] brainIcons;         // Brains awarded icon sprites.
    public GameObject coinsText;            // Text label displaying coin count.
    public GameObject[] otherObjsToHideOnPause; // Objects to hide on pause.
    public GameObject popupRoot;            // Invincizombie root dialog object.
    public GameObject popupOkHandler;       // Invincizombie OK button.
    public GameObject popupOkRoot;          // Invincizombie OK button key.
    public GameObject popupCancelRoot;      // Invincizombie cancel button key.
    public UILabel popupOkText;             // Invincizombie text on OK button.
    public UILabel popupCancelText;         // Invincizombie text on cancel button.
    public UILabel popupBodyText;           // Invincizombie usage instructions text.
    public GameObject zombieInfoRoot;       // Seen zombies dialog object.
    public GameObject shieldDudSprite;      // Hides Invincizombie when displaying dialog for Seen zombies.
    #endregion

    #region Ivars
    // The pause UI views.
    private UILabel LevelName;              // Level number display.
    private UILabel ScoreLabel;             // Level score display.
    private GameObject highscoreBadge;      // Highscore badge display.
    private GameObject scoreObject;         // Score display.
    private UILabel headerText;             // Information display, which is the first text a player sees when the game is paused.

    // Data for managing pause state.
    private bool bVisible = false;
    private zombieApocalypse mainScript;
    private static PauseMenu _instance = null;
    #endregion

    #region Events
    /// <summary>
    /// Occurs when paused.
    /// </summary>
    public static event EventHandler Paused;
    
    /// <summary>
    /// Occurs when unpaused.
    /// </summary>
    public static event EventHandler Unpaused;

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>
    /// The PauseMenu script.
    /// </returns>
    public static PauseMenu getInstance()
    {
        return _instance;
    }

    //------------------------------------------ SWITCHBOARD
    private void OnPaused()
    {
        if (Paused != null)
        {
            // These events are static, so handlers stay subscribed across instances until they are
            // removed.
            Paused(this, new EventArgs());
        }
    }

    private void OnUnpaused()
    {
        if (Unpaused != null)
        {
            Unpaused(this, new EventArgs());
        }
    }

    /// <summary>
    /// Occurs when zombie popup is dismissed.
    /// </summary>
    public static event EventHandler ZombiePopupDismissed;
    
    //------------------------------------------ SWITCHBOARD
    private void OnZombiePopupDismissed()
    {
        if (ZombiePopupDismissed != null)
        {
            ZombiePopupDismissed(this, new EventArgs());
        }
    }
    #endregion

    #region Unity Methods
    // Called by Unity engine.
    void Awake ()
    {
        _instance = this;
        
        if (nextLevelObj == null)
            nextLevelObj = GameObject.Find("Pause_button_next");
        if (closeMenuObj == null)
            closeMenuObj = GameObject.Find("CloseMenuObj");
        if (scnMgr == null)
            scnMgr = SceneManager.getSceneManager();
        if (popupRoot == null)
            popupRoot = GameObject.Find("Popup");
        if (zombieInfoRoot == null)
            zombieInfoRoot = GameObject.Find("PopupZombieInfo");

        // GameObject.Find returns only active objects, so these named objects must be active when
        // Awake runs.
        LevelName = GameObject.Find("Pause_level_label").GetComponent<UILabel>();
        ScoreLabel = GameObject.Find("Pause_score_label").GetComponent<UILabel>();
        highscoreBadge = GameObject.Find("Pause_highscore_badge");
        scoreObject = GameObject.Find("Pause_score_items");
        headerText = GameObject.Find("Pause_message_label").GetComponent<UILabel>();

        // The popups must start inactive, because an active popup root makes isPaused true.
        nextLevelObj.SetActiveRecursively(false);
        popupRoot.SetActiveRecursively(false);
        zombieInfoRoot.SetActiveRecursively(false);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Determines whether this instance is visible.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
    /// </returns>
    public bool IsVisible()
    {
        // Show and Hide both check this, so a repeated call does not replay animations or fire
        // Paused/Unpaused twice.
        return gameObject.active && bVisible;
    }

    /// <summary>
    /// Show Invincizombie popup box.
    /// </summary>
    public void ShowPopup()
    {
        scnMgr.HideAndPauseTimers();

        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(false);
        }

        // This is true whenever the OK handler is anything other than "InvincizombiePopupOk",
        // which is the case after SetupPopupForInfoAboutInvincizombie. Cancel is then hidden and
        // the shield sprite shown, so a Setup method must run before this.
        bool bIsInvincizombie = popupOkHandler.GetComponent<UIButtonMessage>().functionName != "InvincizombiePopupOk";

        // The root is activated before the Animation lookup because GetComponentInChildren skips
        // inactive children by default.
        popupRoot.SetActiveRecursively(true);
        popupCancelRoot.SetActiveRecursively(!bIsInvincizombie);
        shieldDudSprite.SetActiveRecursively(bIsInvincizombie);
        popupRoot.GetComponentInChildren<Animation>().Play("Popup_in");
    }

    /// <summary>
    /// Hide Invincizombie popup.
    /// </summary>
    public void DismissPopup()
    {
        scnMgr.ShowAndUnpauseTimers();
        shieldDudSprite.SetActiveRecursively(false);
        
        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(true);
        }
        
        scnMgr.UpdateBrainIcons();
        
        if (popupRoot != null && popupRoot.GetComponentInChildren<Animation>() != null)
        {
            popupRoot.GetComponentInChildren<Animation>().Play("Popup_default");
            popupRoot.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Configures the popup for invincizombie.
    /// </summary>
    public void SetupPopupForInvincizombie()
    {
        popupBodyText.text = Language.Get("KEY_INGAME_INVINCIZOMBIE");
        popupOkText.text = Language.Get("KEY_YES");
        popupCancelText.text = Language.Get("KEY_NOPE");
        popupOkHandler.GetComponent<UIButtonMessage>().functionName = "InvincizombiePopupOk";

        Vector3 pos = popupOkRoot.transform.position;
        // With a cancel key the OK key sits at world x = 61; in the info variant it is centered at
        // 0.
        pos.x = 61.0f;
        popupOkRoot.transform.position = pos;
    }
    
    /// <summary>
    /// Configures the popup for information about invincizombie.
    /// </summary>
    public void SetupPopupForInfoAboutInvincizombie()
    {
        popupBodyText.text = Language.Get("KEY_ABOUT_INVINCIZOMBIE");
        popupOkText.text = Language.Get("KEY_OK");
        popupCancelText.text = Language.Get("KEY_NOPE");
        popupOkHandler.GetComponent<UIButtonMessage>().functionName = "InfoAboutInvincizombieComplete";

        Vector3 pos = popupOkRoot.transform.position;
        pos.x = 0.0f;
        popupOkRoot.transform.position = pos;
    }

    /// <summary>
    /// Show the zombie info popup.
    /// </summary>
    /// <param name='zombieName'>
    /// Zombie name.
    /// </param>
    public void ShowZombiePopup(string zombieName)
    {
        if (scnMgr == null)
            scnMgr = SceneManager.getSceneManager();
        
        scnMgr.HideAndPauseTimers();
        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(false);
        }
        
        // PopupZombieInfo.Hide calls back pauseControl.OnZombiePopupHide, so pauseControl is set
        // before Show.
        zombieInfoRoot.active = true;
        zombieInfoRoot.GetComponent<PopupZombieInfo>().pauseControl = this;
        zombieInfoRoot.GetComponent<PopupZombieInfo>().Show(zombieName);
    }

    /// <summary>
    /// Actions to take when zombie popup is hidden.
    /// </summary>
    public void OnZombiePopupHide()
    {
        // This undoes ShowZombiePopup. ZombiePopupDismissed fires only after the root is inactive,
        // so handlers already see isPaused without this popup.
        scnMgr.ShowAndUnpauseTimers();
        
        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(true);
        }

        scnMgr.UpdateBrainIcons();
        zombieInfoRoot.active = false;
        OnZombiePopupDismissed();
    }

    /// <summary>
    /// Hide the pause menu display.
    /// </summary>
    public void Hide()
    {
        if (!IsVisible())
            return;

        scnMgr.HideAds();
        scnMgr.ShowAndUnpauseTimers();

        GetComponent<Animation>().Play("Pause_default");
        bVisible = false;

        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(true);
        }

        scnMgr.UpdateBrainIcons();
        OnUnpaused();
    }

    /// <summary>
    /// Show the pause menu display.
    /// </summary>
    public void Show()
    {
        if (IsVisible())
            return;

        scnMgr.ShowSmallAds();
        scnMgr.HideAndPauseTimers();
 
        GetComponent<Animation>().Play("Pause_in");
        bVisible = true;

        nextLevelObj.SetActiveRecursively(false);
        scoreObject.SetActiveRecursively(false);
        highscoreBadge.active = false;
		transform.FindChild("TotalBrainzRoot").gameObject.SetActiveRecursively(false);
        
        LevelName.text = PrefManager.currentLevel;
        headerText.text = Language.Get("PAUSE_HEADING");

        foreach (GameObject go in otherObjsToHideOnPause)
        {
            go.SetActiveRecursively(false);
        }

        foreach (GameObject go in brainIcons)
        {
            // All brain icons collapse to scale zero, and only the first awardedBaitBrains are
            // restored to pixel size. That count must not exceed brainIcons.Length.
            go.transform.localScale = Vector3.zero;
        }

        for (int i = 0; i < scnMgr.awardedBaitBrains; ++i)
        {
            brainIcons[i].GetComponent<UISprite>().MakePixelPerfect();
        }
        
        shieldDudSprite.SetActiveRecursively(false);
        OnPaused();
    }

    /// <summary>
    /// Show the pause menu feedback after the player has won.
    /// </summary>
    public void ShowWonGame()
    {
        if (scnMgr == null)
            scnMgr = SceneManager.getSceneManager();
        
        if (mainScript == null)
			mainScript = GameObject.Find("zombie_apocalypse").GetComponent<zombieApocalypse>();

        // Show hides the next-level, score and brain-total objects, so the lines after it
        // re-enable the won-game parts. If the menu is already visible, Show returns early but
        // these overrides still apply.
        Show();
        closeMenuObj.SetActiveRecursively(false);

        highscoreBadge.active = false;
		transform.FindChild("TotalBrainzRoot").gameObject.SetActiveRecursively(true);
        nextLevelObj.SetActiveRecursively(true);

		string langPrefix;
		
        // Zero brains uses the one-brain texts. For example, 2 brains gives "GAMEOVER_2BRAIN_"
        // plus "01" to "10".
        if (scnMgr.awardedBaitBrains == 0)
        {
			langPrefix = "GAMEOVER_1BRAIN_";
		}
		else
		{
			langPrefix = "GAMEOVER_" + scnMgr.awardedBaitBrains.ToString() + "BRAIN_";
		}
        string langKey = langPrefix + UnityEngine.Random.Range(1, 11).ToString("00");

        // Keep generating a random string until we find one.
		while (Language.Get(langKey) == String.Empty)
			langKey = langPrefix + UnityEngine.Random.Range(1, 11).ToString("00");

        headerText.text = Language.Get(langKey);

		// Snapping the label before SaveLevelProgress and counting after it lets any coin change
		// from saving show as a 2-second count-up.
		coinsText.GetComponent<UpdateCurrency>().SetImmediate(scnMgr.prefManager.playerCoins);
		
        scnMgr.SaveLevelProgress();
		coinsText.GetComponent<UpdateCurrency>().SetCountTo(scnMgr.prefManager.playerCoins, 2.0f);        

        scoreObject.SetActiveRecursively(true);
        ScoreLabel.text = mainScript.getLevelScore().ToString();
        int nBrainsEarned = mainScript.getBrainsEarned();

        foreach (GameObject go in brainIcons)
        {
            go.transform.localScale = Vector3.zero;
        }

        StartCoroutine(DisplayBrains(scnMgr.awardedBaitBrains));
    }

    /// <summary>
    /// Waits one second, then plays the matching animation. Counts outside 1 to 3 play nothing.
    /// </summary>
    private IEnumerator DisplayBrains(int nBrainsEarned)
    {
        yield return new WaitForSeconds(1.0f);
        
        switch (nBrainsEarned)
        {
        case 1:
            GetComponent<Animation>().Play("Pause_1brain");
            break;
        case 2:
            GetComponent<Animation>().Play("Pause_2brain");
            break;
        case 3:
            GetComponent<Animation>().Play("Pause_3brain");
            break;
        }
    }

    /// <summary>
    /// Show the pause menu feedback after the player has lost.
    /// </summary>
    public void ShowLostGame()
    {
        if (scnMgr == null)
            scnMgr = SceneManager.getSceneManager();
        
        if (mainScript == null)
			mainScript = GameObject.Find("zombie_apocalypse").GetComponent<zombieApocalypse>();
        
        Show();
        scnMgr.ReportLostLevel();
        
        // There is no retry here, so each key from GAMEOVER_LOSE_01 to _10 needs text.
        string langKey = "GAMEOVER_LOSE_" + UnityEngine.Random.Range(1, 11).ToString("00");

        headerText.text = Language.Get(langKey);

        closeMenuObj.SetActiveRecursively(false);
        nextLevelObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// Replay the current level. 
    /// </summary>
    public void Replay()
    {
        if (scnMgr == null)
            scnMgr = SceneManager.getSceneManager();
        
        // Hide runs before reloading so timers unpause and Unpaused fires; it does nothing when
        // the menu is not visible.
        Hide();
        scnMgr.ReloadCurrentLevel(0.5f);
    }

    /// <summary>
    /// Advance to the next level, always tries to find the required level. 
    /// </summary>
    public void NextLevel()
    {
        Hide();

        // The last level goes to the cinematic and the last level of a district goes to the map.
        // GotoMenu calls Hide again, which is then a no-op.
        if (PrefManager.currentLevel == SceneManager.GetLastLevel())
        {
            scnMgr.LoadEndGameCinematic();
        }
        else if (scnMgr.IsLevelLastOfDistrict(PrefManager.currentLevel))
        {
            GotoMenu();
        }
        else
        {
            scnMgr.LoadNextLevel(0.5f);
        }
    }

    /// <summary>
    /// Go to the map screen. 
    /// </summary>
    public void GotoMenu()
    {
        Hide();
        
        if (scnMgr.prefManager != null)
			scnMgr.prefManager.gotoDistSelect = true;
        
        scnMgr.LoadMainMenu(0.5f);
    }
    #endregion
}
