using UnityEngine;

/// <summary>
/// Holds prefabs that code spawns; guiTimer is the object with GUITimer.
/// </summary>
public class PrefabManager : MonoBehaviour {
	
	public GameObject guiTimer;
	
	private static PrefabManager _instance;
	
	public static PrefabManager getPrefabManager()
	{
		return _instance;
	}
	
	void Awake () {
		_instance = this;
	}
}
