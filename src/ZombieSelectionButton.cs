/*
 * Acts as a button for one zombie type, and its behaviour depends on the deployment mode in
 * TweakableData. Preplaced mode hides it. AssignRolesToPreplaced hides the Chunker button, and a
 * click selects the type if any are available. PurchaseAndDeploy buys one zombie with the scene's
 * money, then refreshes the on-screen counters. A grey tint with a red flash means refused, and a
 * green flash means success.
 */
using UnityEngine;

public class ZombieSelectionButton : MonoBehaviour {
	
	public Zombie.ZombieType zombieType;
	
	// Use this for initialization
	void Start () {
		
		// The Chunker button is hidden in role-assignment mode, matching ZombieTypeCounter.
		switch (TweakableData.getTweakableData().zombieDeployment) {
		case TweakableData.ZombieDeploymentType.Preplaced:
            GetComponent<GUITexture>().enabled = false;
			break;
		case TweakableData.ZombieDeploymentType.AssignRolesToPreplaced:
			if (zombieType == Zombie.ZombieType.Chunker) {
				GetComponent<GUITexture>().enabled = false;
			}
			break;
		case TweakableData.ZombieDeploymentType.PurchaseAndDeploy:
			break;
		}
			
	}
	
	void OnMouseDown ()
	{
		SceneManager sceneManager = SceneManager.getSceneManager();
		switch (TweakableData.getTweakableData().zombieDeployment) {
		case TweakableData.ZombieDeploymentType.PurchaseAndDeploy:
			// The sum of the six available counts is the shared limit on purchases.
			int totalZombies = 0;
			totalZombies += sceneManager.availableChunkers;
			totalZombies += sceneManager.availableHammers;					
			totalZombies += sceneManager.availableLungers;
			totalZombies += sceneManager.availableLurkers;
			totalZombies += sceneManager.availableScreamers;
            totalZombies += sceneManager.availableCreepers;
			
			// Only a total of exactly 10 blocks buying. Example: 4 Chunkers and 6 Lungers refuse
			// any purchase.
			if (totalZombies == 10) {
                                    // ColorFrom fades from red back to the grey, half-transparent
                                    // colour just set.
                                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                                    iTween.ColorFrom(gameObject, Color.red, 2f);
                                    return;
			}
			
			// Costs are 20 for Chunker, Hammer and Screamer, 10 for Lunger and Lurker, and 5 for
			// Creeper. Money is checked before it is spent, so it never goes below zero here.
			switch (zombieType) {
				case Zombie.ZombieType.Chunker:
					if (sceneManager.availableMoney < 20) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 20;
					sceneManager.availableChunkers++;
					break;
				case Zombie.ZombieType.Hammer:
					if (sceneManager.availableMoney < 20) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 20;
					sceneManager.availableHammers++;
					break;
				case Zombie.ZombieType.Lunger:
					if (sceneManager.availableMoney < 10) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 10;
					sceneManager.availableLungers++;
					break;
				case Zombie.ZombieType.Lurker:
					if (sceneManager.availableMoney < 10) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 10;
					sceneManager.availableLurkers++;
					break;
				case Zombie.ZombieType.Screamer:
					if (sceneManager.availableMoney < 20) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 20;
					sceneManager.availableScreamers++;
					break;
				case Zombie.ZombieType.Creeper:
					if (sceneManager.availableMoney < 5) {
                    gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                    iTween.ColorFrom(gameObject, Color.red, 2f);
                    return;
					}
					sceneManager.availableMoney -= 5;
					sceneManager.availableCreepers++;
					break;
			}
            // After a purchase, every object tagged ZombieCounter and the single ScoreCounter
            // redraw from the new scene counts.
            gameObject.GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            iTween.ColorFrom(gameObject, Color.green, 2f);
            GameObject[] gos = GameObject.FindGameObjectsWithTag("ZombieCounter");
            foreach (GameObject go in gos) {
                go.GetComponent<ZombieTypeCounter>().Refresh();
            }

            GameObject.FindGameObjectWithTag("ScoreCounter").GetComponent<ScoreCounter>().Refresh();

			break;
		case TweakableData.ZombieDeploymentType.AssignRolesToPreplaced:
    // Role assignment only needs a positive count of the type. The count is not reduced here.
    bool canDeploy = false;
			switch (zombieType) {
				case Zombie.ZombieType.Chunker:
					canDeploy = sceneManager.availableChunkers > 0;
					break;
				case Zombie.ZombieType.Hammer:
					canDeploy = sceneManager.availableHammers > 0;
					break;
				case Zombie.ZombieType.Lunger:
					canDeploy = sceneManager.availableLungers > 0;
					break;
				case Zombie.ZombieType.Lurker:
					canDeploy = sceneManager.availableLurkers > 0;
					break;
				case Zombie.ZombieType.Screamer:
					canDeploy = sceneManager.availableScreamers > 0;
					break;
				case Zombie.ZombieType.Creeper:
					canDeploy = sceneManager.availableCreepers > 0;
					break;
			}
    if (canDeploy) {
					// The chosen type is handed to the scene manager, and only the flash is
					// handled here.
					sceneManager.setZombieType (zombieType);
      iTween.ColorFrom(gameObject, Color.green, 2f);
    } else {
      iTween.ColorFrom(gameObject, Color.red, 2f);
    }
			break;
		}
		
		
	}
}
