/*
 * Fetches a JSON list of promoted games, fills a row of GameInfoPanel slots with each kept entry's
 * title, description, downloaded icon and platform link, and shows the thumbnail objects once at
 * least one entry is kept. Awake and Start hide the panels and thumbnails. Start then schedules
 * LoadMoreGames after delayedLoad seconds, which runs the loading coroutine only when
 * gameInfoDisplay has slots. MoreGamesClicked later reveals only panels that received a
 * description, and SingleGameInfoClicked opens the clickURL stored on the clicked panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreLORVEVIKGames : MonoBehaviour
{
    #region Ivars
    /// <summary>
    /// One parsed entry of the JSON list; when a panel's link is set, the code picks one of the
    /// three redirect fields by platform.
    /// </summary>
    private class gameEntry
    {
        public string name;
        public string id;
        public string description;
        public string iconURL;
        public string redirectURL;
        public string redirectURL_iOS;
        public string redirectURL_Android;
    }

    public GameObject[] thumbDisplayObjects;
    public UILabel moreGamesCountLabel;
    public GameObject AnimateTarget;
    public string AnimationOnShow;
    public string AnimationOnHide;
    /// <summary>
    /// Seconds that Start passes to Invoke before LoadMoreGames runs.
    /// </summary>
    public float delayedLoad = 0.0f;

    private string _moreGamesURL = "http://promo.example/promo/moregames/list.json.txt";
    private string _localID = "com.example.plightofzombie";
    /// <summary>
    /// Entries that reached a panel, rebuilt on every load; its count is written to
    /// moreGamesCountLabel.
    /// </summary>
    private List<gameEntry> _games;

    public GameInfoPanel[] gameInfoDisplay;
    #endregion

    #region Unity Methods
    // Called by Unity engine.
    void Awake()
    {
        if (gameInfoDisplay != null)
        {
            foreach (GameInfoPanel gip in gameInfoDisplay)
            {
                gip.gameObject.SetActiveRecursively(false);
            }
        }
    }
    
    // Called by Unity engine.
    void Start ()
    {
        if (thumbDisplayObjects != null)
        {
            foreach (GameObject go in thumbDisplayObjects)
            {
                go.SetActiveRecursively(false);
            }
        }
        
        if (AnimateTarget == null)
        {
            AnimateTarget = gameObject;
        }

        this.Invoke("LoadMoreGames", delayedLoad);
    }
    #endregion

    #region Private Methods
    void LoadMoreGames()
    {
        // gameInfoDisplay must be assigned; an empty array skips loading entirely, so the
        // thumbnails stay hidden.
        if (gameInfoDisplay.Length > 0)
        {
            StartCoroutine(_LoadMoreGames());
        }
        else
        {
            Debug.Log("GameInfoDisplay array is set to zero");
        }
    }

    // Loads the promoted games list, including the icon image of each item.
    private IEnumerator _LoadMoreGames ()
    {
        // Random.Range with integers excludes the upper bound, so the value is 10000 to 89999; it
        // makes each request address differ so a cached copy of the list is not reused.
        string url = _moreGamesURL + "?cachebreaker=" + Random.Range(10000,90000);
        WWW www = new WWW(url);
        
        yield return www;
        
        // On a failed download the coroutine ends without changes, leaving panels, label and
        // thumbnails as Awake and Start set them.
        if (www.error != null)
        {
            yield break;
        }
                
        int displayIndex = 0;
        
        // Parse the list into a Hashtable with the MiniJSON community library.
        Hashtable ht = MiniJsonExtensions.hashtableFromJson(www.text);
        ArrayList availGames = ht["games"] as ArrayList;
        _games = new List<gameEntry>();
        
        foreach (Hashtable entry in availGames)
        {
            bool bAdded = false;

            gameEntry newGame = new gameEntry();
            newGame.name = (string)entry["name"];
            newGame.id = (string)entry["id"];
            newGame.description = (string)entry["description"];
            newGame.iconURL = (string)entry["iconurl"];
            string iconWidth = (string)entry["iconwidth"];
            string iconHeight = (string)entry["iconheight"];
            newGame.redirectURL = (string)entry["redirecturl"];
            newGame.redirectURL_iOS = (string)entry["redirecturl_ios"];
            newGame.redirectURL_Android = (string)entry["redirecturl_android"];
            
            // Empty platform links become null so the platform choice near the end falls back to
            // redirectURL.
            if (newGame.redirectURL_iOS != null && newGame.redirectURL_iOS.Length == 0)
            {
                newGame.redirectURL_iOS = null;
            }

            if (newGame.redirectURL_Android != null && newGame.redirectURL_Android.Length == 0)
            {
                newGame.redirectURL_Android = null;
            }
            
            // Filters by id against _localID. An id containing ".news" is kept only if it contains
            // _localID + ".news", and any other id containing _localID is skipped. For example,
            // with _localID "a.b", ids "a.b.news" and "x.y" pass, while "x.y.news" and "a.b" are
            // skipped.
            if( newGame.id != null){
				if(newGame.id.Contains(".news") ){
					if( !newGame.id.Contains(_localID + ".news") ){
						// This is the news item, keep iterating and find the news items with app id including localID
						continue;
					}
				}else{
					if( newGame.id.Contains(_localID) ){
						// App id already exists, newer news, skip it
						continue;
					}
				}
			}
            
            if (newGame.iconURL != null && newGame.iconURL.Length == 0)
            {
                newGame.iconURL = null;
            }

            // An entry with an icon is kept only if the image downloads; a failed icon drops the
            // entry, and the next entry fills the same slot because displayIndex does not advance.
            if (newGame.iconURL != null)
            {
                WWW webImage = new WWW(newGame.iconURL);
                yield return webImage;

                if (webImage.error == null)
                {
                    // Use the UI sprite component on the game info display object for the icon.
                    Material tmpMat = new Material(gameInfoDisplay[displayIndex].icon.material);
                    // Each kept icon gets its own material copy and a fresh texture, so panels
                    // don't share one texture; LoadImageIntoTexture then replaces its contents
                    // with the downloaded image.
                    Texture2D tmpTex = new Texture2D(128, 128, TextureFormat.ARGB32, false);
                    tmpMat.mainTexture = tmpTex;
                    gameInfoDisplay[displayIndex].icon.material = tmpMat;
                    webImage.LoadImageIntoTexture(tmpTex);
                    // Since we got everything we need to display the promo item, we're done here.
                    _games.Add(newGame);
                    bAdded = true;
                }
            }
            else
            {
                _games.Add(newGame);
                bAdded = true;
            }
            
            if (bAdded)
            {
                gameInfoDisplay[displayIndex].title.text = newGame.name;
                gameInfoDisplay[displayIndex].description.text = newGame.description;
                
                if (newGame.iconURL != null)
                {
                    // Sizes arrive as strings; values of zero or below fall back to 72, and the
                    // result becomes the icon's local scale in x and y.
                    int nIconWidth = int.Parse(iconWidth);
                    int nIconHeight = int.Parse(iconHeight);
                    
                    if (nIconWidth <= 0)
                    {
                        nIconWidth = 72;
                    }
                    
                    if (nIconHeight <= 0)
                    {
                        nIconHeight = 72;
                    }
                    
                    gameInfoDisplay[displayIndex].icon.transform.localScale = new Vector3(nIconWidth, nIconHeight, 0.0f);
                    gameInfoDisplay[displayIndex].icon.MarkAsChanged();
                }

                // Android and iOS use their own link when it is present; otherwise, and on every
                // other platform, the generic redirectURL is used.
                if (Application.platform == RuntimePlatform.Android && newGame.redirectURL_Android != null)
                {
                    gameInfoDisplay[displayIndex].clickURL = newGame.redirectURL_Android;
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer && newGame.redirectURL_iOS != null)
                {
                    gameInfoDisplay[displayIndex].clickURL = newGame.redirectURL_iOS;
                }
                else
                {
                    gameInfoDisplay[displayIndex].clickURL = newGame.redirectURL;
                }
                
                displayIndex += 1;

                // Stops once every slot is filled, so entries after that point are never read.
                if (displayIndex >= gameInfoDisplay.Length)
                {
                    break;
                }
            }
        }

        // The count covers only kept entries, so it never exceeds the number of slots.
        moreGamesCountLabel.text = _games.Count.ToString();

        // Display thumb items only if we have game entries.
        if (_games.Count > 0 && thumbDisplayObjects != null)
        {
            foreach (GameObject go in thumbDisplayObjects)
            {
                go.SetActiveRecursively(true);
            }
        }
    }

    private void MoreGamesClicked()
    {
        foreach (GameInfoPanel gip in gameInfoDisplay)
        {
            // Panels without description text were never filled by the loader and stay hidden.
            if (gip.description.text.Length > 0)
            {
                gip.gameObject.SetActiveRecursively(true);
            }
        }
    }
    
    private void SingleGameInfoClicked(GameObject go)
    {
        GameInfoPanel gip = go.GetComponent<GameInfoPanel>();
        
        if (gip != null)
        {
            Application.OpenURL(gip.clickURL);
        }
    }
    #endregion
}
