/*
 * Shows a tip that pauses the game while it is open and closes when its close button is released
 * over.
 */
using UnityEngine;

public class tipWindow : MonoBehaviour {
	
	public string tip;
	public string tipTitle;

	public Texture2D tipImage;
	public GUIText tipText;
	public GUIText tipTitleText;
	public GUITexture tipImageTexture;

	private zombieApocalypse main_script;

	void Awake()
	{
	}

	// Update is called once per frame
	void Update () 
	{
		// Retries each frame until the persistent game object exists, then toggles pause once. The
		// close button toggles it again, so the two calls must pair up for the game to resume.
		if(main_script == null)
		{
			if (GameObject.Find("zombie_apocalypse") != null)
			{
				main_script = GameObject.Find("zombie_apocalypse").GetComponent<zombieApocalypse>();
				main_script.setPause();
			}
		}

		//check if tip is touched
		if(Input.GetMouseButtonUp(0))
		{
			Debug.Log ("Check Button");
			GUILayer guiLayer = Camera.main.GetComponent<GUILayer>();
			if (guiLayer.HitTest(Input.mousePosition)) 
			{
				Debug.Log (guiLayer.HitTest(Input.mousePosition).name);
				switch(guiLayer.HitTest(Input.mousePosition).name)
				{
					case "gui_closeTip":
						// Uses main_script found above; it is still null if the game object never
						// appeared.
						main_script.setPause();
						Destroy(this.gameObject);
						break;
				}
			}
		}
	}


}
