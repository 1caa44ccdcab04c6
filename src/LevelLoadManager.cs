/*
 * Fills one district's level slots. Slot k of stage s maps to level index (s-1)*slots.Length+k,
 * which gives the scene name, completion and brains for each slot. The brains for that range are
 * summed into the counter.
 */
using UnityEngine;

public class LevelLoadManager : MonoBehaviour
{
    public UILabel header;
    public UILabel brainsCounter;
    public GameObject[] slots;

    public void SetupStage(int nCurrentStage)
    {
        PrefManager prefMgr = SceneManager.getSceneManager().prefManager;

        int nLevels = slots.Length;
        if (nCurrentStage < 1)
        {
            nCurrentStage = 1;			// start at 1 not 0
        }
        int nTotal = 0;

        // Example: 10 slots and stage 2 give indices 10 to 19; a stage below 1 is treated as 1.
        int nStart = (nCurrentStage - 1) * nLevels;
        int nEnd = (nCurrentStage) * nLevels;
        for (int loop = nStart; loop < nEnd; loop++)
        {
            nTotal += prefMgr.levelBrainsCollected[loop];
        }

        header.text = Language.Get("DISTRICT_0" + nCurrentStage.ToString());
        // The maximum is fixed at 30, which equals 3 brains per slot only when there are 10 slots.
        brainsCounter.text = nTotal.ToString() + "/30";

        for (int loop = 0; loop < nLevels; loop++)
        {
            int nLoaded = ((nCurrentStage - 1) * nLevels) + loop;
            slots[loop].GetComponent<LevelSlotHelper>().SetupLevel(SceneManager.levelSequence[nLoaded].ToString(), nCurrentStage, loop + 1, prefMgr.levelComplete[nLoaded], false, -1, prefMgr.levelBrainsCollected[nLoaded]);
        }

        SceneManager.getSceneManager().ShowSmallAds();
    }


}
