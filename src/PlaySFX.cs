[System.Serializable]
public partial class PlaySFX : UnityEngine.MonoBehaviour {
    public float audioVolume;
    public UnityEngine.AudioClip collisionSoundEffect;
    public PlaySFX() {
        audioVolume = 1;
    }
    /// <summary>
    /// Reassigns volume and clip on the attached AudioSource on every call, so it plays this clip
    /// even if another was set. Play restarts the clip if it is already playing.
    /// </summary>
    public virtual void playSound() {
        UnityEngine.Debug.Log("Animation event called");
        this.audio.volume = audioVolume;
        this.audio.clip = collisionSoundEffect;
        this.audio.Play();
    }
}
