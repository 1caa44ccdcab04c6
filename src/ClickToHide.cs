[System.Serializable]
public partial class ClickToHide : UnityEngine.MonoBehaviour {
    public virtual void Update() {
        // Deactivating the object also stops this Update, so the hide happens only once.
        if (UnityEngine.Input.GetMouseButtonUp(0)) this.gameObject.active = false;
    }
}
