[System.Serializable]
public partial class CircleRotate2 : UnityEngine.MonoBehaviour {
    public virtual void Update() {
        // Down times -2 equals up times 2, so this turns 2 degrees per second about local Y, the
        // same direction as CircleRotate1.
        this.transform.Rotate(UnityEngine.Vector3.down * UnityEngine.Time.deltaTime * -2);
    }
}
