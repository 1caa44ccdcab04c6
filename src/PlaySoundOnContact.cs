using UnityEngine;

public class PlaySoundOnContact : MonoBehaviour {
	
	public bool PlayOnce = false;
    public AudioClip sound;
	public float DelayBetweenSounds;
	/// <summary>
	/// A null or empty tag matches any collider.
	/// </summary>
	public string tagCollider = null;
	
	private float lastContactTime = 0.0f;
    private SceneManager sceneMgr = null;
    private bool HasPlayed = false;
	
	void Start() {
		sceneMgr = SceneManager.getSceneManager();
		lastContactTime = Time.timeSinceLevelLoad;
	}
	
	void OnCollisionEnter(Collision collision) {
		if(tagCollider == null || tagCollider.Length == 0 || collision.collider.tag == tagCollider)
        {
			InvokeSound();
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(tagCollider == null || tagCollider.Length == 0 || other.tag == tagCollider)
        {
			InvokeSound();
		}
	}
	
	void ReportCollision(object other) {
		// The argument must be a GameObject; the cast throws otherwise.
		GameObject go = (GameObject) other;
		if(tagCollider == null || tagCollider.Length == 0 || go.tag == tagCollider)
        {
			InvokeSound();
		}
	}
	
	void InvokeSound() {
		
		// Don't invoke the sounds at the very beginning.
		if(Time.timeSinceLevelLoad < 0.1f) {
			// Invoke didn't work for me when I was only slightly
			// over 0, so I'm just checking for over .1 instead
			// This works as expected for the examples I have used.
			return;
		}
		
		// Sounds are throttled. With DelayBetweenSounds 0.5, contacts at 2.0 s and 2.3 s play only
		// once. Start sets lastContactTime, so the first sound also needs that gap after Start.
		if(Time.timeSinceLevelLoad - lastContactTime >= DelayBetweenSounds)
        {
			if (PlayOnce)
            {
				if (HasPlayed)
                {
					return;
				}
				else
                {
					// This is set only when a sound actually plays, so throttled contacts do not
					// use up the single play.
					HasPlayed = true;
				}
			}
			sceneMgr.PlayAudioClip(sound, transform.position, 1.0f);
			lastContactTime = Time.timeSinceLevelLoad;
		}
	}
}
