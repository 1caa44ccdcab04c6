/*
 * Holds the parts of one dressing slot. When CanEnable is true, a click raises the static
 * ItemClicked event with this slot as sender.
 */
using UnityEngine;

public class DressingSlotHelper : MonoBehaviour
{
    public GameObject Background;
    public GameObject Checkbox;
    public GameObject Highlight;
    public GameObject ItemSprite;

    public GameObject prefabItem;
    public string purchaseID;
    
	public bool CanEnable = false;
	
    public static event System.EventHandler ItemClicked;
    
    protected void OnItemClicked()
    {
        if (ItemClicked != null)
        {
            ItemClicked(this, new System.EventArgs());
        }
    }
    
    public void OnEnable()
    {
        // Each time the slot is enabled, the checkbox and highlight are turned off again.
        Checkbox.active = false;        
        Highlight.active = false;                     
    }
    
    public void OnClick()
    {
		if (!CanEnable)
			return;
			
        OnItemClicked();        
    }
}
