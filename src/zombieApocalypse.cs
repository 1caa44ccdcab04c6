/*
 * Keeps level statistics and per-level best scores in one object that survives scene loads. Humans
 * defeated, zombies lost and the starting zombie count give the zombies remaining, and those
 * counts and the bait brains from SceneManager give the score and the brain rating. Scores are
 * indexed by the loaded level's build index, with maxLevels entries.
 */
using UnityEngine;

public class zombieApocalypse : MonoBehaviour {

	public int numHumansDefeated = 0;
	public int numStartingZombies = 0;
	public int numZombiesLost = 0;

	public levelData				[] levelScores;

	public bool						game_paused;
	
	private string levelToLoad = "dana_levelSelect";

	public int maxLevels = 200;

	void Start()
	{
		// Rebuilt on every Start, so stored best scores begin empty and any index at or above
		// maxLevels is out of range.
		levelScores = new levelData[maxLevels];
		
		for(int i=0; i<maxLevels; i++) //clear all high scores
		{
			levelScores[i] = new levelData();
		}

		DontDestroyOnLoad(gameObject);
	}


	public void Awake()
	{
	}



	public class levelData
	{
		public double highScore;
		public int brainsEarned;
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void setNextLevel(string level)
	{
		levelToLoad = level;
	}

	public string getNextLevel()
	{
		return levelToLoad;
	}

	public void setNumHumansDefeated ()
	{
		numHumansDefeated++;

	}

	public int getNumHumansDefeated()
	{
		return numHumansDefeated;
	}

	public void setNumZombiesLost ()
	{
		Debug.Log ("Zombie Killed!");
		numZombiesLost++;
	}

	public int getNumZombiesRemaining()
	{
		// Each defeated human counts as one more zombie: 3 starting, 4 defeated and 1 lost leaves
		// 6.
		return numHumansDefeated - numZombiesLost + numStartingZombies;
	}

	public int getNumZombiesLost ()
	{
		return numZombiesLost;
	}

	public double getLevelScore()
	{
		// 500 per human plus 1000 per bait brain, multiplied by the zombies remaining. With 4
		// humans, 1 brain, 3 starting and 1 lost: (2000 + 1000) * 6 = 18000.
		double score = numHumansDefeated * 500;

		score += SceneManager.getSceneManager().awardedBaitBrains * 1000;

		score = score * (numHumansDefeated - numZombiesLost + numStartingZombies);
		
		return score;
	}

	/// <summary>
	/// Leaves numStartingZombies as it is; setStartingZombies clears the records and then recounts.
	/// </summary>
	public void clearRecords(){
		numHumansDefeated = 0;
		numZombiesLost = 0;
		levelToLoad = "dana_levelSelect";
	}

	public void setStartingZombies()
	{
		clearRecords();
		numStartingZombies = GameObject.FindGameObjectsWithTag("Zombie").Length;
		Debug.Log("Starting with: " + numStartingZombies);
	}

	public bool checkHighScore()
	{
		bool isHighScore = false;

		if( levelScores[Application.loadedLevel].highScore < getLevelScore() )
		{
		    isHighScore = true;
		    levelScores[Application.loadedLevel].highScore = getLevelScore();
		}

		Debug.Log("Check High Scores: " + isHighScore + "  " + levelScores[Application.loadedLevel].highScore + "  " + getLevelScore());

		return isHighScore;
	}

	public double getHighScore(int levelIndex)
	{
		return levelScores[levelIndex].highScore;
	}

	public int getBrainsEarned()
	{
		double thresholdScore;
		float  threshold1 = .25f;
		float  threshold2 = .50f;
		float  threshold3 = .75f;
		int numBrains = 0;

		// The same formula without losses gives the best score possible. In the example above that
		// is 3000 * 7 = 21000, and 18000 is more than 75% of it (15750), so 3 brains.
		thresholdScore = numHumansDefeated * 500;

		thresholdScore += SceneManager.getSceneManager().awardedBaitBrains * 1000;

		thresholdScore = thresholdScore * (numHumansDefeated + numStartingZombies);

		if( getLevelScore() > (thresholdScore*threshold3) )
		{
			numBrains = 3;
		}
		else if( getLevelScore() > (thresholdScore*threshold2) )
		{
			numBrains = 2;
		}
		else if( getLevelScore() > (thresholdScore*threshold1) )
		{
			numBrains = 1;
		}

		return numBrains;
	}

	public int getHighScoreBrainsEarned(int levelIndex)
	{
		return levelScores[levelIndex].brainsEarned;
	}

	public void saveHighScore(int levelIndex)
	{
		levelScores[levelIndex].highScore = getLevelScore();
		levelScores[levelIndex].brainsEarned = getBrainsEarned();
	}


	/// <summary>
	/// Toggles rather than sets, so callers must pair their calls.
	/// </summary>
	public void setPause()
	{
		if(game_paused)
		{
			game_paused = false;
		}
		else
		{
			game_paused = true;
		}
	}

	public bool getPause()
	{
		return game_paused;
	}
}
