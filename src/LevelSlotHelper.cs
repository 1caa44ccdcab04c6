/*
 * One level button on the level-select screen. Start finds its three brain icons and its number
 * label by path under this object's name. SetupLevel hides all of them, then shows the stage-level
 * label and as many icons as brains were earned. A click hides ads and loads targetScene after a
 * short delay.
 */
using UnityEngine;

public class LevelSlotHelper : MonoBehaviour
{
    public string targetScene;

    public GameObject goLevelNum;

    private GameObject[] goBrains = new GameObject[3];

    private int stageNum = 1;
    private int levelNum = 1;

    // Use this for initialization
    void Start()
    {
        // Find matches "name/child" paths, so the result depends on this slot's name being unique
        // in the scene.
        goBrains[0] = GameObject.Find(this.gameObject.name + "/slot_brain01");
        goBrains[1] = GameObject.Find(this.gameObject.name + "/slot_brain02");
        goBrains[2] = GameObject.Find(this.gameObject.name + "/slot_brain03");

        goLevelNum = GameObject.Find(this.gameObject.name + "/Text_LevelNumber");
    }


    private void Reset()
    {
        for (int loop = 0; loop < goBrains.Length; loop++)
        {
            goBrains[loop].SetActiveRecursively(false);
        }

        goLevelNum.SetActiveRecursively(false);

    }

    public void SetupLevel(string levelToLoad, int nStage, int nLevel, bool bComplete, bool bNext, int nStars, int nBrains)
    {
        // Hiding everything first stops icons from a previous setup showing through when the slot
        // is reused for another stage.
        Reset();

        // An empty name keeps the previous targetScene.
        if (levelToLoad.Length > 0)
        {
            targetScene = levelToLoad;
        }

        stageNum = nStage;
        levelNum = nLevel;

        goLevelNum.SetActiveRecursively((nLevel > 0));
        UILabel levelLabel = goLevelNum.GetComponent<UILabel>();
        levelLabel.text = nStage.ToString() + "-" + nLevel.ToString();

        // nBrains picks icons by index, so any value above 3 throws and a value of 0 or less shows
        // none.
        for (int loop = 0; loop < nBrains; loop++)
        {
            goBrains[loop].SetActiveRecursively(true);
        }
    }
    void OnClick()
    {
        SceneManager.getSceneManager().HideAds();
        // Ads are hidden first; the load starts 0.25 seconds later.
        Invoke("DelayLoadLevel", 0.25f);
    }

    void DelayLoadLevel()
    {
        SceneManager.getSceneManager().LoadSpecificLevel(targetScene, 0.5f);
    }

}	
