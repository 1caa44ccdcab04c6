/*
 * Provides a summary object that logs an error when it starts and destroys itself when
 * closeSummary is called.
 */
using UnityEngine;

public class levelSummary : MonoBehaviour {

	private zombieApocalypse main_script;

	void Start()
	{
		Debug.LogError("SHOULD NOT BE USED");
	}


	public void initializeSummary(string summaryState)
	{

	}

	public void closeSummary()
	{
		Destroy(this.gameObject);
	}
}
