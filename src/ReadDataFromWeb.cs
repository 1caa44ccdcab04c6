using UnityEngine;
using System.Collections;

/// <summary>
/// Reads a URL and raises DataReceived with its text; a failed request raises nothing.
/// </summary>
public class ReadDataFromWeb : MonoBehaviour {
	
	public static event System.Action<string> DataReceived;
	
	public void SendQuery (string url) {
		StartCoroutine(Query(url));
	}
	
	IEnumerator Query (string url) {
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null && DataReceived != null) {
			DataReceived(www.text);
		}
	}
}
