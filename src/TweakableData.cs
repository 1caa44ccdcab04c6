using UnityEngine;

/// <summary>
/// The level's tunables, on one object in the scene.
/// </summary>
public class TweakableData : MonoBehaviour {
	
	public enum ZombieDeploymentType { Preplaced, AssignRolesToPreplaced, PurchaseAndDeploy }
	
	public float gridSpacing = 1f;
	public ZombieDeploymentType zombieDeployment;
	public float zombiePathLength;	// zero or less means no limit
	
	private static TweakableData _instance;
	
	public static TweakableData getTweakableData()
	{
		return _instance;
	}
	
	void Awake () {
		_instance = this;
	}
}
