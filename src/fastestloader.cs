[System.Serializable]
public partial class fastestloader : UnityEngine.MonoBehaviour {
    public string MyFirstScene;
    public fastestloader() {
        MyFirstScene = "aaa_main";
    }
    /// <summary>
    /// Waits one frame before enabling the camera and another before starting the loader coroutine.
    /// </summary>
    public virtual System.Collections.IEnumerator Start() {
        yield return null;
        this.gameObject.camera.enabled = true;
        yield return null;
        this.StartCoroutine("LoadFirstScene");
    }
    public virtual System.Collections.IEnumerator LoadFirstScene() {
        while (UnityEngine.Time.frameCount < 2) yield return null;
        // Loads synchronously once frameCount reaches 2, so the camera has drawn before the scene
        // switch.
        UnityEngine.Application.LoadLevel(MyFirstScene);
    }
}
