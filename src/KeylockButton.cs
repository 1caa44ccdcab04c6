/*
 * One digit button for Keylock. A press sends keyToSend to rootTarget and plays the scale tween,
 * and the clicked latch blocks further presses until ResetButton runs. ResetButton restores an 80
 * by 60 scale, rewinds the tween and releases the latch.
 */
using UnityEngine;

public class KeylockButton : MonoBehaviour {
	
	public GameObject rootTarget;
	
	public UILabel label;
	public GameObject background;
	
	public int keyToSend;

	bool clicked;

	// Use this for initialization
	void Start () {
	
		background.GetComponent<TweenScale>().enabled = false;
		label.text = keyToSend.ToString();
		clicked = false;
		
	}
	
	void OnPress() {
		
		if (!clicked) {
			rootTarget.SendMessage("ButtonClick", keyToSend);
	
			background.GetComponent<TweenScale>().enabled = true;
		
			clicked = true;
		}
		
	}
	
	void ResetButton() {
	
		background.GetComponent<UISprite>().transform.localScale = new Vector3(80f, 60f, 1);
		background.GetComponent<TweenScale>().Reset();
		background.GetComponent<TweenScale>().enabled = false;
		clicked = false;
	}
	
	
	
}
