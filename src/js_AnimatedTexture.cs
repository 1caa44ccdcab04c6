[System.Serializable]
public partial class js_AnimatedTexture : UnityEngine.MonoBehaviour {
    public int uvAnimationTileX;
    public int uvAnimationTileY;
    public float framesPerSecond;
    public js_AnimatedTexture() {
        uvAnimationTileX = 3;
        uvAnimationTileY = 5;
        framesPerSecond = 15;
    }
    public virtual void Update() {
        // Example: at 2.5 s and 15 fps, index is 37. With the default 3x5 grid, 37 % 15 = 7.
        int index = (int)(UnityEngine.Time.time * framesPerSecond);
        index = index % (uvAnimationTileX * uvAnimationTileY);
        UnityEngine.Vector2 size = new UnityEngine.Vector2(1f / uvAnimationTileX, 1f / uvAnimationTileY);
        int uIndex = index % uvAnimationTileX;
        // For index 7, uIndex is 7 % 3 = 1 and vIndex is 7 / 3 = 2, giving column 1 and row 2.
        int vIndex = index / uvAnimationTileX;
        // UV origin is bottom-left, so rows count down from the top. For index 7, the offset is
        // (1/3, 1 - 0.2 - 0.4) = (0.333, 0.4).
        UnityEngine.Vector2 offset = new UnityEngine.Vector2(uIndex * size.x, 1f - size.y - vIndex * size.y);
        this.renderer.material.SetTextureOffset("_MainTex", offset);
        this.renderer.material.SetTextureScale("_MainTex", size);
    }
}
