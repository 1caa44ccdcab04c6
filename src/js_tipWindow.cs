[System.Serializable]
public partial class js_tipWindow : UnityEngine.MonoBehaviour {
    public string tip;
    public string tipTitle;
    public UnityEngine.Texture2D tipImage;
    public UnityEngine.GUIText tipText;
    public UnityEngine.GUIText tipTitleText;
    public UnityEngine.GUITexture tipImageTexture;
    public virtual void Awake() {
        this.tipText.text = this.tip;
        this.tipTitleText.text = this.tipTitle;
        // The image is assigned only when an object named gui_tipImage is found in the scene.
        if (UnityEngine.GameObject.Find("gui_tipImage") != null) this.tipImageTexture.texture = this.tipImage;
        // GUIText and GUITexture positions use viewport space, so 0.5, 0.5 places the window at
        // screen centre.
        this.transform.position = new UnityEngine.Vector3(0.5f,0.5f,0);
    }
    public virtual void Update() {
        // Logs every frame, not only on clicks.
        UnityEngine.Debug.Log("Check Button");
        if (UnityEngine.Input.GetMouseButtonUp(0)) {
            UnityEngine.GUILayer layer = UnityEngine.Camera.main.GetComponent(typeof(UnityEngine.GUILayer)) as UnityEngine.GUILayer;
            // The hit test uses the main camera's GUILayer and returns the topmost GUI element
            // under the cursor, or null.
            if (layer.HitTest(UnityEngine.Input.mousePosition)) {
                UnityEngine.Debug.Log(layer.HitTest(UnityEngine.Input.mousePosition).name);
                string hitname = layer.HitTest(UnityEngine.Input.mousePosition).name;
                // Matching is by name alone, so any GUI element named gui_closeTip closes this
                // window, destroying its whole GameObject.
                if (hitname == "gui_closeTip") UnityEngine.Object.Destroy(this.gameObject);
            }
        }
    }
}
