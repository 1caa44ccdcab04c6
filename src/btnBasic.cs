/*
 * Acts as a clickable GUITexture button that reacts to a left-button release over itself and
 * dispatches on its own object name. It can load the next or current level, open the menu, close a
 * level summary or open the pause menu. It responds only while showing its first texture, so
 * setBtnState controls whether it is active.
 */
using UnityEngine;

public class btnBasic : MonoBehaviour {

	private zombieApocalypse main_script;
	private string levelToLoad;

	//button props
	public Texture2D[] btn_textures;

	private GUILayer guiHit;

	//In Level Names
	public string strMainMenu = "MainMenu";
	public string strLevelSelect = "03-LevelSelect";


	private Vector3 showPosition = new Vector3(0.93f, 0.05f, 50f);
	/// <summary>
	/// An x of 100 places the button far outside the visible area; showBtn and hideBtn swap between
	/// the two positions.
	/// </summary>
	private Vector3 hidePosition = new Vector3(100f, 0.05f, 50f);

	public void Awake()
	{
	}

	public void Update()
	{
		if(Input.GetMouseButtonUp(0))
		{
			guiHit = Camera.main.GetComponent(typeof(GUILayer)) as GUILayer;

			// Requires texture 0 and a hit on this very object, so several buttons in the scene
			// each handle only their own clicks.
			if (guiTexture.texture == btn_textures[0] && guiHit.HitTest(Input.mousePosition)) 
			{
				if(guiHit.HitTest(Input.mousePosition).name == gameObject.name)
				{
					switch(guiHit.HitTest(Input.mousePosition).name)
					{
			 			case "btn_next": 
								// Uses the next build index when that level can be loaded,
								// otherwise falls back to the level select scene.
								int nextLevel = Application.loadedLevel + 1;
								

								if (Application.CanStreamedLevelBeLoaded(nextLevel))
								{
									Application.LoadLevel(nextLevel);									
								}
								else
								{
									Application.LoadLevel(strLevelSelect);									
								}
							break;
					   	case "btn_retry":
							/*
							 * clean up - so if button is pressed after  level summary finishes,
							 * don't send to level because records would be cleared
							 */
						if(GameObject.Find("levelSummary") == null)
						{
						    main_script =GameObject.Find("zombie_apocalypse").GetComponent<zombieApocalypse>();
						    main_script.clearRecords();
						}

						Application.LoadLevel(Application.loadedLevel);
						break;
						case "btn_menu":
						Application.LoadLevel(strMainMenu);



						break;

						case "btn_close":

						if(GameObject.Find("levelSummary") != null)
						{
						    levelSummary summary = GameObject.Find("levelSummary").GetComponent<levelSummary>();
						    summary.closeSummary();
						}
						break;

						case "btn_pause":
						
						if(GameObject.Find("levelSummary") == null)
						{
						    zombieWatcher watcher = GameObject.Find("zombie_watcher").GetComponent<zombieWatcher>();


						    GameObject pauseMenu = GameObject.Find("Pause");
						
						    pauseMenu.GetComponent<PauseMenu>().Show();

						    // Switching to texture 2 makes the texture-0 check fail, so the button
						    // ignores clicks until setBtnState sets it back.
						    guiTexture.texture = btn_textures[2];
						}
						break;



					}
				}
			}
		}
	}

	public void showBtn()
	{
		transform.position = showPosition;
	}

	public void hideBtn()
	{
		transform.position = hidePosition;
	}

	public void setBtnDestination(string level)
	{
		levelToLoad = level;

		Debug.Log("Set Destination: " + levelToLoad);
	}

	public void setBtnState(int textureID)
	{
		// textureID must be a valid index into btn_textures.
		guiTexture.texture = btn_textures[textureID];

		Debug.Log("Set Button " + name + " Texture: " + btn_textures[textureID]);
	}

}
