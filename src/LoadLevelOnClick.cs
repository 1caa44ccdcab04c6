using UnityEngine;

// Simple helper class that allows you to load a level on the click of a button.
[AddComponentMenu("Scripts/Click to Load Level (NGUI-OnClick)")]
public class LoadLevelOnClick : MonoBehaviour
{
    public string targetScene;
    public bool loadAsync = false;

    /// <summary>
    /// NGUI sends OnClick to this object; the scene name comes from the inspector.
    /// </summary>
    public void OnClick()
    {
        SceneManager.getSceneManager().LoadSpecificLevel(targetScene, 0.25f);
        
    }
}
