using UnityEngine;

/// <summary>
/// A floor entrance (tagged Floor-Entrance): a swipe from it deploys one available zombie along
/// the swipe.
/// </summary>
public class EntranceArea : MonoBehaviour {
	
	public GameObject[] zombiePrefabs;	// indexed by (int)Zombie.ZombieType
	
	public void Deploy (Vector3[] points) {
		SceneManager sceneManager = SceneManager.getSceneManager();
		// The selected kind when one is left, else the first kind in ZombieType order that has one.
		Zombie.ZombieType kind = sceneManager.selectedZombieType;
		for (int i = 0; ChangeAvailable(sceneManager, kind, 0) <= 0; i++) {
			if (i > (int)Zombie.ZombieType.Screamer)
				return;
			kind = (Zombie.ZombieType)i;
		}
		ChangeAvailable(sceneManager, kind, -1);
		
		GameObject zombie = (GameObject)Instantiate(zombiePrefabs[(int)kind], points[0], Quaternion.identity);
		zombie.GetComponent<Zombie>().SetPath(points);
		
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("ZombieCounter")) {
			go.GetComponent<ZombieTypeCounter>().Refresh();
		}
	}
	
	// Adds delta to the SceneManager's count of the kind and returns the new count.
	static int ChangeAvailable (SceneManager sceneManager, Zombie.ZombieType kind, int delta) {
		switch (kind) {
		case Zombie.ZombieType.Creeper:
			return sceneManager.availableCreepers += delta;
		case Zombie.ZombieType.Chunker:
			return sceneManager.availableChunkers += delta;
		case Zombie.ZombieType.Hammer:
			return sceneManager.availableHammers += delta;
		case Zombie.ZombieType.Lunger:
			return sceneManager.availableLungers += delta;
		case Zombie.ZombieType.Lurker:
			return sceneManager.availableLurkers += delta;
		default:
			return sceneManager.availableScreamers += delta;
		}
	}
}
