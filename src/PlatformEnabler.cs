/*
 * Switches sets of scene objects on or off at Awake according to which store build Globals
 * reports. It checks Nook, retail, Google and Kindle in that order, so the first true flag wins.
 * Disabling runs before enabling, so an object listed in both arrays ends up active. When no flag
 * is set, nothing changes.
 */
using UnityEngine;

public class PlatformEnabler : MonoBehaviour {
		
	public GameObject[] nookEnable;
	public GameObject[] nookDisable;
	
	public GameObject[] googleEnable;
	public GameObject[] googleDisable;

	public GameObject[] amazonEnable;
	public GameObject[] amazonDisable;
    
    public GameObject[] retailEnable;
    public GameObject[] retailDisable;
	
	// Use this for initialization
	void Awake () {
		
		// Per-object logging happens only in the editor.
		bool debugOut = Application.isEditor;
		
		GameObject[] platformEnable  = null;
		GameObject[] platformDisable = null;
		
		
		bool isNook = Globals.isNookBuild;
		if(isNook) {
			platformEnable  = nookEnable;
			platformDisable = nookDisable;
		} else if(Globals.isRetailBuild) {
            platformEnable = retailEnable;
            platformDisable = retailDisable;
        } else if(Globals.isGoogleBuild) {
			platformEnable  = googleEnable;
			platformDisable = googleDisable;
		} else
		if(Globals.isKindleBuild) {
			platformEnable  = amazonEnable;
			platformDisable = amazonDisable;
		}
		
		if( platformDisable != null ) {
			foreach(GameObject go in platformDisable) {
				if(debugOut) {
					Debug.Log("Disabling object for platform build " + go.name );
				}
				go.SetActiveRecursively(false);
			}
		}
		if( platformEnable != null ) {
			foreach(GameObject go in platformEnable) {
				if(debugOut) {
					Debug.Log("Enabling object for platform build " + go.name );
				}
				go.SetActiveRecursively(true);
			}
		}
		
	}
}
