/*
 * Fills in the district-select screen and reacts to level starts. SetupDistrictSelect adds up the
 * brains saved for every level, shows the total against the maximum, and places the total group by
 * platform. On level start, limited builds shift the grid and disable dragging on each slot, and a
 * pending request to open district select is carried out once.
 */
using UnityEngine;

public class DistrictLoadManager : MonoBehaviour {

    public GameObject[] slots;
    public UILabel totalAllBrains;
    public GameObject BrainsCountTotalGroup;
    public GameObject districtGrid;

    private void SetupDistrictSelect()
    {
        PrefManager prefMgr = SceneManager.getSceneManager().prefManager;

        // Each level holds at most 3 brains, so 30 entries give a maximum of 90 and a label such
        // as "45/90".
        int nTotal = prefMgr.levelBrainsCollected.Length * 3;
        int nCurrent = 0;
        foreach (int brains in prefMgr.levelBrainsCollected)
        {
            nCurrent += brains;
        }

        totalAllBrains.text = nCurrent.ToString() + "/" + nTotal.ToString();

        if (BrainsCountTotalGroup != null)
        {
            Vector3 pos = BrainsCountTotalGroup.transform.localPosition;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                pos.y = -230;
            }
            else
            {
                pos.y = 325;
            }

            BrainsCountTotalGroup.transform.localPosition = pos;
        }
    }

    // Use this for initialization
    void Start()
    {
        SceneManager.LevelStarted += OnLevelStarted;
    }

    void OnDestroy()
    {
        SceneManager.LevelStarted -= OnLevelStarted;
    }

    void OnLevelStarted(object obj, System.EventArgs args)
    {
        if (Globals.isLimitedBuild && districtGrid != null)
        {
            Vector3 pos = districtGrid.transform.localPosition;
            pos.x = -80;
            districtGrid.transform.localPosition = pos;

            foreach (GameObject slot in slots)
            {
                slot.GetComponent<UIDragObject>().enabled = false;
            }
        }

        // The flag is cleared before the click is sent, so the jump happens once per request. The
        // click needs an active object named PlayButton_bgrd, or Find returns null and SendMessage
        // throws.
        if (SceneManager.getSceneManager().prefManager.gotoDistSelect)
        {
            SceneManager.getSceneManager().prefManager.gotoDistSelect = false;
            GameObject.Find("PlayButton_bgrd").SendMessage("OnClick");
        }
    }
}
