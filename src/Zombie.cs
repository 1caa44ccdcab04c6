using UnityEngine;

/// <summary>
/// A zombie the player steers. It walks the path it is given, converts the humans it touches and eats bait brains.
/// </summary>
public class Zombie : MonoBehaviour {
	
	public enum ZombieType { Creeper, Chunker, Hammer, Lunger, Lurker, Screamer }
	
	public float speed = 2f;
	public TweakableData tweakables;
	
	public static event System.Action<GameObject> ZombieBonk;
	
	private Vector3[] path;
	private int nextPoint;
	
	protected void Start () {
		if (tweakables == null) {
			tweakables = TweakableData.getTweakableData();
		}
	}
	
	// Moves towards the next point at its speed, keeping its own height; stands still while paused.
	protected void Update () {
		if (path == null || PauseMenu.isPaused)
			return;
		Vector3 target = path[nextPoint];
		target.y = transform.position.y;
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if (transform.position == target && ++nextPoint >= path.Length) {
			path = null;
		}
	}
	
	/// <summary>
	/// Walks the points in order; null stops the zombie where it is.
	/// </summary>
	public void SetPath (Vector3[] points) {
		path = points;
		nextPoint = 0;
	}
	
	public void Tapped () {
		if (ZombieBonk != null) {
			ZombieBonk(gameObject);
		}
	}
	
	protected void OnTriggerEnter (Collider other) {
		Touched(other.gameObject);
	}
	
	protected void OnCollisionEnter (Collision collision) {
		Touched(collision.gameObject);
	}
	
	// A touched human becomes a zombie, a bait brain is eaten, a hunter kills this zombie; the watcher records deaths.
	protected virtual void Touched (GameObject other) {
		if (other.CompareTag("Human")) {
			other.tag = "Zombie";
			other.AddComponent<Zombie>();
			zombieWatcher watcher = GameObject.Find("zombie_watcher").GetComponent<zombieWatcher>();
			watcher.StartCoroutine(watcher.trackHumanDeaths(gameObject));
		} else if (other.CompareTag("BaitBrain")) {
			SceneManager.getSceneManager().awardedBaitBrains++;
			SceneManager.getSceneManager().UpdateBrainIcons();
			Destroy(other);
		} else if (other.CompareTag("Hunter")) {
			zombieWatcher watcher = GameObject.Find("zombie_watcher").GetComponent<zombieWatcher>();
			watcher.StartCoroutine(watcher.trackZombieDeaths(other));
			Destroy(gameObject);
		}
	}
}
