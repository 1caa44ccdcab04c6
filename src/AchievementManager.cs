using UnityEngine;
using System;

/// <summary>
/// Listens to game events, keeps earned IDs as a comma-separated string in PrefManager and raises
/// AchievementEarned once per new ID.
/// </summary>
public class AchievementManager : MonoBehaviour {

	private SceneManager 	_sceneMgr;
	private PrefManager 	_prefMgr;
	private bool			_bTimerAchievement;
	
	private int	_currentLevelConvertedHumans;
	private int	_lastZombieConversions;		// conversions in a row by _lastZombieToConvert
	private GameObject	_lastZombieToConvert;

	#region Achievement events
	public static event Action<string> AchievementEarned;	//achievement ID string

	private void OnAchievementEarned(string achievementID)
	{
		if (AchievementEarned != null)
		{
			AchievementEarned(achievementID);
		}
	}
	#endregion

	#region Achievement list strings
	static string[] _achievementIDs = new string[16] {
		"charlie1",
		"completeallfree",
		"completedistrict1",
		"completedistrict2",
		"completedistrict3",
		"eat90",
		"eat20",
		"sitidle1",		//hold idle in level without converting a human for 3 min
		"harvey1",
		"headbonker1",
		"buystoreitem1",
		"buystoreitem2",
		"humaneaten500",
		"humaneaten1",
		"humaneaten3",
		"zombieconvert1"
	};
	#endregion

	
	
	// Use this for initialization
	void Start () {
	
		//register for needed events
		SceneManager.LevelStarted += OnLevelStarted;
		StoreManager.itemPurchaseSuccess += OnItemPurchase;
		zombieWatcher.LevelWon += OnLevelWon;
		zombieWatcher.LevelLost += OnLevelLost;
		zombieWatcher.HumanDeath += OnHumanDeath;
		zombieWatcher.ZombieDeath += OnZombieDeath;
		Hammer.HarveyBreakObject += OnHarveyBreakObject;
		Zombie.ZombieBonk += OnZombieBonk;

		// Survives scene loads so counters and subscriptions carry across levels; the static
		// events are unsubscribed in OnDestroy.
		DontDestroyOnLoad(this);

	}

	void OnDestroy()
	{
		SceneManager.LevelStarted -= OnLevelStarted;
		StoreManager.itemPurchaseSuccess -= OnItemPurchase;
		zombieWatcher.LevelWon -= OnLevelWon;
		zombieWatcher.LevelLost -= OnLevelLost;
		zombieWatcher.HumanDeath -= OnHumanDeath;
		zombieWatcher.ZombieDeath -= OnZombieDeath;
		Hammer.HarveyBreakObject -= OnHarveyBreakObject;
		Zombie.ZombieBonk -= OnZombieBonk;
	}
	
	// returns true if the achievement is actually new
	private bool CheckAndAddAchievement(string achievement)
	{
		// Nothing is recorded until OnLevelStarted has fetched the PrefManager.
		if (_prefMgr != null)
		{
			// The trailing comma means only a whole ID matches, not one that merely starts another
			// ID.
			if (!_prefMgr.achievements.Contains(achievement + ","))
			{
				_prefMgr.achievements += achievement + ",";
				
				OnAchievementEarned(achievement);
				
				return true;
			}
		}

		//achievement already completed
		return false;
	}

	#region Scene Manager level events

	private void OnLevelStarted(object obj, EventArgs args)
	{
		_sceneMgr = SceneManager.getSceneManager();
		_prefMgr = PrefManager.getInstance();
		_currentLevelConvertedHumans = 0;
		// An already earned sitidle1 stops the idle check in Update for this level.
		_bTimerAchievement = _prefMgr.achievements.Contains("sitidle1");
	}
	#endregion

	#region Zombie achievements events
	
	private void OnHarveyBreakObject(string otherObject)
	{
		// count is read before the increment, so harvey1 needs more than 100 earlier breaks,
		// meaning the 102nd break at the soonest.
		int count = PlayerPrefs.GetInt("TotalHarveyBreaks", 0);
		PlayerPrefs.SetInt("TotalHarveyBreaks", count + 1);

		if (count > 100)
		{
			CheckAndAddAchievement("harvey1");
		}		
	}

	private void OnItemPurchase(string purchaseID)
	{
		// The invulnerable item earns buystoreitem2; any other purchase earns buystoreitem1.
		if (purchaseID == InventoryManager.invulnerableID)
		{
			CheckAndAddAchievement("buystoreitem2");
		}
		else
		{
			CheckAndAddAchievement("buystoreitem1");
		}
	}

	private void OnZombieBonk(GameObject zombieBonked)
	{
		int count = PlayerPrefs.GetInt("TotalBonks", 0);
		// The total is kept, but headbonker1 is granted on the first bonk.
		PlayerPrefs.SetInt("TotalBonks", ++count);
		
		CheckAndAddAchievement("headbonker1");
	}	
	
	#endregion
	
	#region zombieWatcherEvents
	
	private void OnHumanDeath(GameObject zombieWhoTouchedHuman)
	{
		int count = PlayerPrefs.GetInt("TotalConverted", 0);
		count++;
		PlayerPrefs.SetInt("TotalConverted", count);

		//if this zombie converted at least 3 humans and it's a chunker, then it's Charlie!*
		_currentLevelConvertedHumans++;
		_lastZombieConversions = (zombieWhoTouchedHuman == _lastZombieToConvert) ? _lastZombieConversions + 1 : 1;
		// The first conversion since this object started only records the zombie; a later
		// conversion by a different zombie earns zombieconvert1.
		if (_lastZombieToConvert == null)
		{
			_lastZombieToConvert = zombieWhoTouchedHuman;
		}
		else if (_lastZombieToConvert != zombieWhoTouchedHuman)
		{
			CheckAndAddAchievement("zombieconvert1");
		}

		//if the last zombie to convert human is the same as the last one AND is a chunker AND converts 3 humans in the same level AND hasn't been marked already
		//since Charlie must die in order to get the achievement, he only is marked once per game
		if (zombieWhoTouchedHuman == _lastZombieToConvert && 
		    _lastZombieConversions >= 3 && 
		    zombieWhoTouchedHuman.GetComponent<Chunker>() != null &&
		    CheckAndAddAchievement("charlie1"))
		{
			return;
		}

		_lastZombieToConvert = zombieWhoTouchedHuman;
		
		// Only the highest tier reached is checked; for example, a total of 600 only tries
		// humaneaten500.
		if (count >= 500)
		{
			CheckAndAddAchievement("humaneaten500");
		}		
		else if (count >= 3)
		{
			CheckAndAddAchievement("humaneaten3");
		}	
		else
		{
			CheckAndAddAchievement("humaneaten1");
		}	
	}	

	private void OnZombieDeath(GameObject humanWhoKilledZombie)
	{
	}

	#endregion


	#region Level won/lost events

	// when a level is won, update the game/level stats and check for specific level achievements
	private void OnLevelWon(string levelName, int humansConverted, int brainsEarned)
	{	
		//do brains eaten (all levels)
		int count = PlayerPrefs.GetInt("TotalBrains", 0) + humansConverted;
		// TotalBrains grows by humansConverted for each won level.
		PlayerPrefs.SetInt("TotalBrains", count);
		
		if (count >= 90)
		{
			CheckAndAddAchievement("eat90");
		}
		if (count >= 20)
		{
			CheckAndAddAchievement("eat20");
		}
		
		//do complete levels totals
		bool bDistrict1 = true;
		bool bDistrict2 = true;
		bool bDistrict3 = true;
		int nTotal1 = 0;
		int nTotal2 = 0;
		int nTotal3 = 0;
		// Levels 0-9, 10-19 and 20-29 form districts 1-3, so both PrefManager arrays must hold at
		// least 30 entries.
		for (int i = 0; i < 30; i++)
		{
			if (i < 10)
			{
				bDistrict1 = bDistrict1 && _prefMgr.levelComplete[i];
				nTotal1 += _prefMgr.levelBrainsCollected[i];
			}
			else if (i < 20)
			{
				bDistrict2 = bDistrict2 && _prefMgr.levelComplete[i];
				nTotal2 += _prefMgr.levelBrainsCollected[i];
			}
			else if (i < 30)
			{
				bDistrict3 = bDistrict3 && _prefMgr.levelComplete[i];
				nTotal3 += _prefMgr.levelBrainsCollected[i];
			}
		}

		// A district award needs 20 brains across its 10 levels, not every level complete.
		if (nTotal1 >= 20)
		{
			CheckAndAddAchievement("completedistrict1");
		}

		if (nTotal2 >= 20)
		{
			CheckAndAddAchievement("completedistrict2");
		}

		if (nTotal3 >= 20)
		{
			CheckAndAddAchievement("completedistrict3");
		}

		// completeallfree needs all 30 levels marked complete.
		if (bDistrict1 && bDistrict2 && bDistrict3)
		{
			CheckAndAddAchievement("completeallfree");
		}
	}

	private void OnLevelLost(string levelName)
	{
		Debug.Log("Achievement level lost: " + levelName);
	}

	#endregion


	// Update is called once per frame
	void Update () {
	
		// Skips the check before the first level start and once the idle condition has been seen.
		if (_sceneMgr == null || _bTimerAchievement)
		{
			return;
		}
		
		// 180 is the three minutes of the idle achievement, counted with no conversion and outside
		// the main menu.
		if (_currentLevelConvertedHumans == 0 && _sceneMgr.GetLevelTime() > 180 && (PrefManager.currentLevel != SceneManager.MainMenuName))
		{
			_bTimerAchievement = true;
			CheckAndAddAchievement("sitidle1");
			Debug.Log("Achievement sat in level for 3 minutes! " + PrefManager.currentLevel);
		}
	}
}
