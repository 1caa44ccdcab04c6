/*
 * Draws a circular countdown centred on a screen position and destroys its own object once the
 * time is up. NewTimer creates it from a prefab and starts it. Progress from 0 to 1 turns a
 * half-disc texture through 180°: the full half during the first half of the time, then the empty
 * half.
 */
using UnityEngine;

public class GUITimer : MonoBehaviour {

	public Texture2D background;
	public Texture2D fullRightHalf;
	public Texture2D emptyRightHalf;
	
	float timeStarted;
	float timeEnding;
	
	Vector2 screenPos;
	
	public static GameObject NewTimer(float duration, Vector2 position)
	{
		GameObject go = (GameObject)Instantiate(PrefabManager.getPrefabManager().guiTimer, Vector3.zero, Quaternion.identity);
		go.GetComponent<GUITimer>().StartTimer(duration, position);
		return go;		
	}
	
	public void StartTimer(float duration, Vector2 position)
	{
		timeStarted = Time.time;
		timeEnding = timeStarted + duration;
		screenPos = position;
	}
	
	
	void OnGUI()
	{
		if (Time.time > timeEnding)
		{
			Destroy(gameObject);
			return;
		}
		
		// screenPos.y is measured from the bottom of the screen and is flipped for GUI
		// coordinates.
		Rect center = new Rect(screenPos.x - 0.5f * background.width, Screen.height -  screenPos.y - 0.5f * background.height, background.width, background.height);
		Matrix4x4 oldMatrix = GUI.matrix;
		
		GUI.DrawTexture(center, background);
		
		// Example: a 4 s timer 1 s in gives progress 0.25, which turns the full half by Lerp(0,
		// 180, 0.5) = 90°.
		float progress = Mathf.InverseLerp(timeStarted, timeEnding, Time.time);
		Rect quarterPosition = new Rect(screenPos.x - 0.5f * fullRightHalf.width, Screen.height -  screenPos.y - 3 - 0.5f * fullRightHalf.width, fullRightHalf.width, fullRightHalf.height);
		
		Vector2 point;
		if (progress < 0.5f)
		{
			point = new Vector2(quarterPosition.xMin + quarterPosition.width*0.5f, quarterPosition.yMin + quarterPosition.height*0.5f);
			GUIUtility.RotateAroundPivot(Mathf.Lerp(0, 180, 2*progress), point);
			GUI.DrawTexture (quarterPosition, fullRightHalf);
		} else {
			point = new Vector2(quarterPosition.xMin + quarterPosition.width*0.5f, quarterPosition.yMin + quarterPosition.height*0.5f);
			GUIUtility.RotateAroundPivot(Mathf.Lerp(0, 180, 2*progress - 1), point);
			GUI.DrawTexture (quarterPosition, emptyRightHalf);
		}
		
		// Restoring the matrix keeps the rotation from affecting later GUI drawing.
		GUI.matrix = oldMatrix;
		
	}
}
