/*
 * Tracks one level's humans and zombies and announces wins, losses and deaths through static
 * events. Start creates the persistent game object if it is absent, counts the Human-tagged
 * objects and resets the game records. The track methods update the counts, raise the events and,
 * after delayBeforeLevelSummary, show the win or loss screen on the Pause menu.
 */
using UnityEngine;
using System.Collections;

public class zombieWatcher : MonoBehaviour
{
	public GameObject zombie_apocalypse_prefab;
	private GameObject zombieApocalypse_temp;

	//quantify human and zombie war
	private int numHumans;
	private int _maxHumans;
	private zombieApocalypse main_script;

	public float delayBeforeLevelSummary;
	
	private levelSummary levelSummary_script;

	private GameObject pauseMenu;

	public GameObject level_summary_prefab;
	
	/// <summary>
	/// The arguments are the current level, the starting human count and the bait brains awarded.
	/// </summary>
	public static event System.Action<string, int, int> LevelWon;
	public static event System.Action<string> LevelLost;
	public static event System.Action<GameObject> ZombieDeath;
	public static event System.Action<GameObject> HumanDeath;

	void OnLevelWon(){
		if (LevelWon != null) {
			LevelWon(PrefManager.currentLevel, _maxHumans, SceneManager.getSceneManager().awardedBaitBrains);
		}
	}

	void OnLevelLost(){
		if (LevelLost != null) {
			LevelLost(PrefManager.currentLevel);
		}
	}

	void OnZombieDeath(GameObject attacker){
		if (ZombieDeath != null) {
			ZombieDeath(attacker);
		}
	}

	void OnHumanDeath(GameObject attacker){
		if (HumanDeath != null) {
			HumanDeath(attacker);
		}
	}


	public void Start()
	{
		//instantiate zombbie apocalyps if it doesn't exist
		if (GameObject.Find("zombie_apocalypse") == null)
		{
			zombieApocalypse_temp = (GameObject) Instantiate(zombie_apocalypse_prefab, Vector3.zero, Quaternion.identity);
			// The name must match, because the Find below and other scripts locate the object by
			// that name.
			zombieApocalypse_temp.name = "zombie_apocalypse";
		}
		
		pauseMenu = GameObject.Find("Pause");
		numHumans = GameObject.FindGameObjectsWithTag("Human").Length;
		_maxHumans = numHumans;
		main_script = GameObject.Find("zombie_apocalypse").GetComponent<zombieApocalypse>();
		main_script.setStartingZombies();
	}


	/// <summary>
	/// A coroutine: nothing runs, not even the counters, until it is started with StartCoroutine.
	/// </summary>
	public IEnumerator trackHumanDeaths(GameObject attacker)
	{
		main_script.setNumHumansDefeated();
		
		numHumans--;

		OnHumanDeath(attacker);
		
		// The win is raised before the wait, so listeners hear about it at once and the screen
		// appears only after the delay.
		if (numHumans <= 0) 
		{
			OnLevelWon ();

			yield return new WaitForSeconds(delayBeforeLevelSummary);
			pauseMenu.GetComponent<PauseMenu>().ShowWonGame();
		}
	}

	
	public IEnumerator trackZombieDeaths(GameObject attacker)
	{
		main_script.setNumZombiesLost();
		OnZombieDeath(attacker);
		
		// The loss comes when the zombies remaining, starting count plus humans defeated minus
		// zombies lost, reach zero or below.
		if (main_script.getNumZombiesRemaining() <= 0) 
		{
			OnLevelLost();

			yield return new WaitForSeconds(delayBeforeLevelSummary);

			pauseMenu.GetComponent<PauseMenu>().ShowLostGame();
		}
	}

}
