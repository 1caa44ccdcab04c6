using UnityEngine;

/// <summary>
/// Plays its animation on click unless a component on the same object (such as DistrictInfo)
/// answers AnimateOnClickConditional by setting conditionalResponse to false.
/// </summary>
public class AnimateOnClick : MonoBehaviour {
	
	public bool conditionalResponse;
	public string animationName;
	
	public void OnClick () {
		conditionalResponse = true;
		SendMessage("AnimateOnClickConditional", this, SendMessageOptions.DontRequireReceiver);
		if (conditionalResponse) {
			GetComponent<Animation>().Play(animationName);
		}
	}
}
