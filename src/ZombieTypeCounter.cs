/*
 * Shows how many zombies of one type are available, read from the scene manager. It is hidden
 * under the same deployment-mode rules as ZombieSelectionButton. ZombieSelectionButton calls
 * Refresh after each purchase.
 */
using UnityEngine;

public class ZombieTypeCounter : MonoBehaviour {
	
	public Zombie.ZombieType zombieType;
	
	// Use this for initialization
	void Start () {
		switch (TweakableData.getTweakableData().zombieDeployment) {
		case TweakableData.ZombieDeploymentType.Preplaced:
            GetComponent<GUIText>().enabled = false;
			break;
		case TweakableData.ZombieDeploymentType.AssignRolesToPreplaced:
			if (zombieType == Zombie.ZombieType.Chunker) {
				GetComponent<GUIText>().enabled = false;
			}
			break;
		case TweakableData.ZombieDeploymentType.PurchaseAndDeploy:
			break;
		}
		
		// Fills the text once at start, even when the counter is hidden.
		Refresh();
	}
	
	public void Refresh ()
	{
		SceneManager sceneManager = SceneManager.getSceneManager();
		GUIText guiText = GetComponent<GUIText>();
		// Each type reads its own available count. A type not in the switch leaves the text
		// unchanged.
		switch (zombieType) {
        case Zombie.ZombieType.Creeper:
            guiText.text = sceneManager.availableCreepers.ToString();
            break;
		case Zombie.ZombieType.Chunker:
			guiText.text = sceneManager.availableChunkers.ToString();
			break;
		case Zombie.ZombieType.Hammer:
			guiText.text = sceneManager.availableHammers.ToString();
			break;
		case Zombie.ZombieType.Lunger:
			guiText.text = sceneManager.availableLungers.ToString();
			break;
		case Zombie.ZombieType.Lurker:
			guiText.text = sceneManager.availableLurkers.ToString();
			break;
		case Zombie.ZombieType.Screamer:
			guiText.text = sceneManager.availableScreamers.ToString();
			break;
		}
	}
}
