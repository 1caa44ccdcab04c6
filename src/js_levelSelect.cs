[System.Serializable]
public partial class js_levelSelect : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Only appears in the label text. The scene loaded below uses just the collider name.
    /// </summary>
    public string currentFloor = "floor01";
    public UnityEngine.GUIText levelText;
    UnityEngine.GameObject goTapjoyHelper;
    public virtual void Start() {
        levelText.text = "Current Floor: " + currentFloor;
        // The helper object is looked up once here and reused in Update to hide ads.
        this.goTapjoyHelper = UnityEngine.GameObject.Find("TapjoyHelpers");
        ((TapjoyHelpers)goTapjoyHelper.GetComponent(typeof(TapjoyHelpers))).LoadBannerAds(5, 5, true);
    }
    public virtual void Update() {
        // The ray is built every frame, but thanks to short-circuiting the raycast only runs on a
        // left-button release.
        UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Input.GetMouseButtonUp(0) && UnityEngine.Physics.Raycast(ray, out hit)) {
            string tag = hit.collider.tag;
            // The collider's tag decides the action: levelSelect loads a scene, floorSelect
            // changes the floor, and anything else only updates the label.
            if (tag == "levelSelect") {
                levelText.text = "Select Level: " + currentFloor + "_" + hit.collider.name;
                // Checks that the scene exists before hiding ads, so a missing level leaves the
                // ads and the current scene untouched.
                if (UnityEngine.Application.CanStreamedLevelBeLoaded("progression_" + hit.collider.name)) {
                    ((TapjoyHelpers)goTapjoyHelper.GetComponent(typeof(TapjoyHelpers))).HideAllAds();
                    UnityEngine.Application.LoadLevel("progression_" + hit.collider.name);
                } else levelText.text = "The Level: " + "progression_" + hit.collider.name + " does not exist!";
            } else if (tag == "floorSelect") {
                // The floor is taken from the clicked collider's name.
                currentFloor = hit.collider.name;
                levelText.text = "Current Floor: " + currentFloor;
            } else {
                // Any other tagged collider only changes the hint text.
                levelText.text = "Select Next Floor: " + hit.collider.name;
            }
        }
    }
}
