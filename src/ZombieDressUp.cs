/*
 * Keeps the dress-up slots in step with ownership and choice: at each level start a slot is
 * enabled, sprite shown, only if StoreManager reports its item owned, and a click marks the
 * clicked slot alone.
 */
using UnityEngine;

/// <summary>
/// The store's dress-up panel: owned items can be picked, and the clicked slot is marked.
/// </summary>
public class ZombieDressUp : MonoBehaviour {
	
	public DressingSlotHelper[] slots;
	
	void Awake () {
		DressingSlotHelper.ItemClicked += OnItemClicked;
		SceneManager.LevelStarted += OnLevelStarted;
	}
	
	/// <summary>
	/// The events are static, so leaving them here stops a destroyed panel from being called.
	/// </summary>
	void OnDestroy () {
		DressingSlotHelper.ItemClicked -= OnItemClicked;
		SceneManager.LevelStarted -= OnLevelStarted;
	}
	
	void OnLevelStarted (object sender, System.EventArgs args) {
		RefreshAvailableItems();
	}
	
	public void RefreshAvailableItems () {
		foreach (DressingSlotHelper slot in slots) {
			slot.CanEnable = StoreManager.CheckPlayerOwnsItem(slot.purchaseID);
			slot.ItemSprite.active = slot.CanEnable;
		}
	}
	
	void OnItemClicked (object sender, System.EventArgs args) {
		foreach (DressingSlotHelper slot in slots) {
			// This is a reference comparison, so only the slot that raised the click is checked
			// and highlighted, and every other slot is cleared.
			bool picked = slot == (DressingSlotHelper)sender;
			slot.Checkbox.active = picked;
			slot.Highlight.active = picked;
		}
	}
}
