using UnityEngine;

/// <summary>
/// The player's saved progress, one instance for the whole run: read from PlayerPrefs when created,
/// written back by WritePrefs.
/// </summary>
public class PrefManager
{
	private static PrefManager _instance;

	public static string currentLevel;		// name of the scene running

	public string achievements;				// earned IDs, each followed by a comma
	public bool[] levelComplete;			// one per level of SceneManager.levelSequence
	public int[] levelBrainsCollected;
	public string purchasedItems;			// "id:count,id:count"
	public string storeOfferItems;
	public bool gotoDistSelect;				// flags for the next main-menu start
	public bool gotoStore;

	// The same value PlayerInfo's daily bonus pays into.
	public int playerCoins
	{
		get { return PlayerPrefs.GetInt("PlayerMoney", 0); }
		set { PlayerPrefs.SetInt("PlayerMoney", value); }
	}

	public static PrefManager getInstance()
	{
		if (_instance == null)
		{
			_instance = new PrefManager();
		}
		return _instance;
	}

	private PrefManager()
	{
		achievements = PlayerPrefs.GetString("Achievements", "");
		purchasedItems = PlayerPrefs.GetString("PurchasedItems", "");
		storeOfferItems = PlayerPrefs.GetString("StoreOfferItems", "");

		string[] levels = SceneManager.levelSequence;
		levelComplete = new bool[levels.Length];
		levelBrainsCollected = new int[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			levelComplete[i] = PlayerPrefs.GetInt("Complete_" + levels[i], 0) > 0;
			levelBrainsCollected[i] = PlayerPrefs.GetInt("Brains_" + levels[i], 0);
		}
	}

	public void WritePrefs()
	{
		PlayerPrefs.SetString("Achievements", achievements);
		PlayerPrefs.SetString("PurchasedItems", purchasedItems);
		PlayerPrefs.SetString("StoreOfferItems", storeOfferItems);

		string[] levels = SceneManager.levelSequence;
		for (int i = 0; i < levels.Length; i++)
		{
			PlayerPrefs.SetInt("Complete_" + levels[i], levelComplete[i] ? 1 : 0);
			PlayerPrefs.SetInt("Brains_" + levels[i], levelBrainsCollected[i]);
		}
		PlayerPrefs.Save();
	}
}
