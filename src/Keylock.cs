/*
 * Checks a digit code entered through child buttons. Each button sends ButtonClick with its digit,
 * and the digit is stored at the next position. Once as many digits as storedCode holds have
 * arrived, a full match deactivates this object and loads levelToLoad; a mismatch starts over at
 * position 0. A code of -1 clears the entry and resets the buttons.
 */
using UnityEngine;

public class Keylock : MonoBehaviour {
	
	public string levelToLoad;
	
	public int[] storedCode;
	public bool debugEnabled;
	private int[] enteredCode;
	private int index;
	
	void Awake() {
		// The entry buffer takes its length from storedCode at Awake, so later changes to
		// storedCode's length are not matched.
		enteredCode = new int[storedCode.Length];
	}
	
	void ButtonClick(int code) {
		if (enteredCode.Length <= 0) {
			return;
		}
		
		if (code == -1) {
			index = 0;
			this.gameObject.BroadcastMessage("ResetButton");
		} else {
			enteredCode[index++] = code;
			
			if (index == enteredCode.Length) {
				int i;
				for (i = 0; i < enteredCode.Length; i++) {
					if (storedCode[i] != enteredCode[i]) {
						break;
					}
				}
		
				if (i == enteredCode.Length) {
					this.gameObject.SetActiveRecursively(false);
					Application.LoadLevel(levelToLoad);
				} else {
					index = 0;
				}
			}
		}
	}
	
}
