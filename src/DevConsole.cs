/*
 * Keeps log lines in a static buffer, shown in a scrollable text area near the bottom of the
 * screen once anything is logged. The static log methods also forward to Unity's log. Non-debug
 * builds disable the component at Start.
 */
using UnityEngine;

public class DevConsole : MonoBehaviour
{
	private static bool showConsole = false;
	private Vector2 scrollPos = new Vector2 (0,0);
	
	private static string text = "PotZ Dev Console - Here Be Errors\n";
	
	void Start()
	{
		// A disabled behaviour gets no OnGUI calls, but LogError and LogInfo are static and still
		// append to the buffer.
		if(!Debug.isDebugBuild) {
			enabled = false;
		}
	}
	void OnGUI()
	{
		if(showConsole) {
			// The visible area is 25% of the screen wide and 15% high, while the content is a full
			// screen high, so it scrolls vertically.
			scrollPos = GUI.BeginScrollView(new Rect(150f, 0.85f*Screen.height, 0.25f*Screen.width, 0.15f*Screen.height),
			                                scrollPos,new Rect(0,0,0.22f*Screen.width,Screen.height));
			GUI.TextArea(new Rect(0,0,0.23f*Screen.width,Screen.height),text);
			GUI.EndScrollView();
		}
	}
	public static void LogError(string line)
	{
		showConsole = true;
		text += "ERROR: " + line + "\n";
		Debug.LogError(line);
	}
	public static void LogInfo(string line)
	{
		showConsole = true;
		text += "Info: " + line + "\n";
		Debug.Log(line);
	}
}
