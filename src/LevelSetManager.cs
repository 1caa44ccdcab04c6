/*
 * Holds the district packs set up in the inspector, each with a name key, a purchase identifier
 * and level names. Awake stores the instance and subscribes to level starts, and OnDestroy removes
 * that subscription.
 */
using UnityEngine;

public class LevelSetManager : MonoBehaviour {

    /// <summary>
    /// Serializable lets LevelPack entries be edited inside the districts array in the inspector.
    /// </summary>
    [System.Serializable]
    public class LevelPack
    {
        public string levelNameKey;
        public string inAppPurchase;
        public string[] levelNames;
    }

    public LevelPack[] districts;

    private bool[] availableDistricts;
    private LevelSetManager _instance;
	
    private void Awake()
    {
        _instance = this;

        // required for lazy initialization
        SceneManager.LevelStarted += OnLevelStarted;
    }

    void OnDestroy()
    {
        SceneManager.LevelStarted -= OnLevelStarted;
    }

    void OnLevelStarted(object obj, System.EventArgs args)
    {        
    }

    private static void UnlockLevel(string purchaseID)
    {
    }

}
