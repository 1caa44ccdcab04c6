using UnityEngine;

/// <summary>
/// The Hammer zombie kind: it also breaks the Breakable objects it touches.
/// </summary>
public class Hammer : Zombie {
	
	public static event System.Action<string> HarveyBreakObject;
	
	protected override void Touched (GameObject other) {
		base.Touched(other);
		if (other.CompareTag("Breakable")) {
			if (HarveyBreakObject != null) {
				HarveyBreakObject(other.name);
			}
			Destroy(other);
		}
	}
}
