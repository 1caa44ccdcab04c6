using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One in every scene, on an object with an AudioSource: announces the level start, keeps the level's
/// clock, zombies, money and brains, saves the outcome and loads the scenes that follow.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public static event EventHandler LevelStarted;

	// The levels in play order; each line is a district of ten.
	public static string[] levelSequence = {
		"Level01", "Level02", "Level03", "Level04", "Level05", "Level06", "Level07", "Level08", "Level09", "Level10",
		"Level11", "Level12", "Level13", "Level14", "Level15", "Level16", "Level17", "Level18", "Level19", "Level20",
		"Level21", "Level22", "Level23", "Level24", "Level25", "Level26", "Level27", "Level28", "Level29", "Level30"
	};
	public static string MainMenuName = "MainMenu";

	public PrefManager prefManager;
	public PopupDialog popupDialog;
	public GameObject[] brainIcons = new GameObject[0];	// in-level icons, one per bait brain

	public int awardedBaitBrains;			// 0 to 3
	public int availableChunkers;
	public int availableHammers;
	public int availableLungers;
	public int availableLurkers;
	public int availableScreamers;
	public int availableCreepers;
	public int availableMoney;
	public Zombie.ZombieType selectedZombieType;	// kind for the next deployment

	private static SceneManager _instance;
	private float _levelTime;
	private bool _clockRunning;

	public static SceneManager getSceneManager()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		prefManager = PrefManager.getInstance();
	}

	IEnumerator Start()
	{
		PrefManager.currentLevel = Application.loadedLevelName;
		_clockRunning = true;
		audio.volume = PlayerPrefs.GetInt("SoundEnabled", 1);
		if (popupDialog == null)
		{
			popupDialog = (PopupDialog)FindObjectOfType(typeof(PopupDialog));
		}

		// Raised a frame later, once every listener's Start has subscribed.
		yield return null;
		if (LevelStarted != null)
		{
			LevelStarted(this, EventArgs.Empty);
		}
	}

	void Update()
	{
		if (_clockRunning)
		{
			_levelTime += Time.deltaTime;
		}
	}

	public static string GetLastLevel()
	{
		return levelSequence[levelSequence.Length - 1];
	}

	public bool IsLevelLastOfDistrict(string levelName)
	{
		return Array.IndexOf(levelSequence, levelName) % 10 == 9;
	}

	// Seconds of play in this level, paused time left out.
	public float GetLevelTime()
	{
		return _levelTime;
	}

	public void HideAndPauseTimers()
	{
		SetTimers(false);
	}

	public void ShowAndUnpauseTimers()
	{
		SetTimers(true);
	}

	private void SetTimers(bool running)
	{
		_clockRunning = running;
		foreach (GUITimer timer in FindObjectsOfType(typeof(GUITimer)))
		{
			timer.enabled = running;
		}
	}

	public void HideAds()
	{
		AdNetworkPluginManager.HideAd();
	}

	public void ShowSmallAds()
	{
		AdNetworkPluginManager.ShowAd(false, 0, 0);
	}

	// Scaled by this AudioSource's volume, so sound off is silent.
	public void PlayAudioClip(AudioClip clip, Vector3 position, float volume)
	{
		AudioSource.PlayClipAtPoint(clip, position, volume * audio.volume);
	}

	public void UpdateBrainIcons()
	{
		for (int i = 0; i < brainIcons.Length; i++)
		{
			brainIcons[i].SetActiveRecursively(i < awardedBaitBrains);
		}
	}

	public void setZombieType(Zombie.ZombieType kind)
	{
		selectedZombieType = kind;
	}

	// Won: the level is complete, its best brains kept, and brains newly earned over that best paid as coins.
	public void SaveLevelProgress()
	{
		int level = Array.IndexOf(levelSequence, PrefManager.currentLevel);
		if (level >= 0)
		{
			prefManager.levelComplete[level] = true;
			int newBrains = awardedBaitBrains - prefManager.levelBrainsCollected[level];
			if (newBrains > 0)
			{
				prefManager.levelBrainsCollected[level] = awardedBaitBrains;
				prefManager.playerCoins += newBrains;
			}
		}
		AddToPref("LevelsWon", 1);
		AddToPref("TotalLevelTime", (int)_levelTime);
		prefManager.WritePrefs();
	}

	public void ReportLostLevel()
	{
		AddToPref("LevelsLost", 1);
		AddToPref("TotalLevelTime", (int)_levelTime);
	}

	private static void AddToPref(string key, int amount)
	{
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + amount);
	}

	// OK on DistrictInfo's popup for an unowned level pack: opens the store at its level packs.
	void GoToLevelPurchase()
	{
		GameObject storeButton = GameObject.Find("Store_Btn_bgrd");
		if (storeButton != null)
		{
			storeButton.SendMessage("OnClick");
		}
		StoreManager.getInstance().ScrollToLevelLabel(0.5f);
	}

	public void LoadSpecificLevel(string levelName, float delay)
	{
		StartCoroutine(LoadAfter(levelName, delay));
	}

	private IEnumerator LoadAfter(string levelName, float delay)
	{
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(levelName);
	}

	public void ReloadCurrentLevel(float delay)
	{
		LoadSpecificLevel(PrefManager.currentLevel, delay);
	}

	public void LoadNextLevel(float delay)
	{
		LoadSpecificLevel(levelSequence[Array.IndexOf(levelSequence, PrefManager.currentLevel) + 1], delay);
	}

	public void LoadMainMenu(float delay)
	{
		LoadSpecificLevel(MainMenuName, delay);
	}

	public void LoadEndGameCinematic()
	{
		LoadSpecificLevel("EndGameCinematic", 0);
	}
}
