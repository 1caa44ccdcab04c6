[System.Serializable]
public partial class CircleRotate1 : UnityEngine.MonoBehaviour {
    public virtual void Update() {
        // Spins about local Y at 15 degrees per second, independent of frame rate.
        this.transform.Rotate(UnityEngine.Vector3.up * UnityEngine.Time.deltaTime * 15);
    }
}
