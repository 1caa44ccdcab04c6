using UnityEngine;

/// <summary>
/// A zombie the player steers. It walks the path it is given and converts the humans it touches.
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
	
	// Moves towards the next point at its speed, keeping its own height.
	protected void Update () {
		if (path == null)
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
	
	// A touched human is converted: it stops counting as a human and the watcher records it.
	protected virtual void Touched (GameObject other) {
		if (other.CompareTag("Human")) {
			other.tag = "Untagged";
			zombieWatcher watcher = GameObject.Find("zombie_watcher").GetComponent<zombieWatcher>();
			watcher.StartCoroutine(watcher.trackHumanDeaths(gameObject));
		}
	}
}
