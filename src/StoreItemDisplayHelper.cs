using UnityEngine;

/// <summary>
/// One store row. StoreManager fills its widgets; the row's buy button, two levels below it,
/// sends BuyStoreItem with itself to the StoreManager.
/// </summary>
public class StoreItemDisplayHelper : MonoBehaviour {
	
	public StoreManager.StoreItem currentItem;
	
	public UILabel title;
	public UILabel description;
	public UISprite icon;
	public UISprite costicon;
	public UILabel cost;
	public UISprite bannerSprite;
	public UILabel banner;
	public UILabel buy;
	public GameObject counterRoot;
	public UILabel counter;
	
	// The counter keeps the state StoreManager gave it before showing the row.
	public void Show () {
		bool counterShown = counterRoot.active;
		gameObject.SetActiveRecursively(true);
		counterRoot.SetActiveRecursively(counterShown);
	}
	
	public void Hide () {
		gameObject.SetActiveRecursively(false);
	}
}
