using UnityEngine;

/// <summary>
/// Shows the money left to buy zombies. ZombieSelectionButton calls Refresh after each purchase.
/// </summary>
public class ScoreCounter : MonoBehaviour {
	
	void Start () {
		Refresh();
	}
	
	public void Refresh () {
		GetComponent<GUIText>().text = SceneManager.getSceneManager().availableMoney.ToString();
	}
}
