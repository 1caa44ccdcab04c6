using UnityEngine;
using System.Collections;
using System.Globalization;

public class UpdateCurrency : MonoBehaviour {
	// The value will count up and count down smoothly to this value. Change this value and let this script take care of the counting.
	private int currVal;
	Hashtable iTweenHT = new Hashtable();
	
	// This function will change the value immediately without counting up or down.
	public void SetImmediate (float newVal)
	{
		currVal = Mathf.RoundToInt(newVal); 
		UILabel m_label = GetComponent <UILabel>();
		// Invariant grouping, so 12345 shows as "12,345" in every locale.
		if(m_label) m_label.text = currVal.ToString("N0", CultureInfo.InvariantCulture);
	}
	
	// This function will make the number count up or down to the set number.
	public void SetCountTo (int newVal, float duration)
	{
		// Each step goes through SetImmediate. currVal follows the count, so a new call mid-tween
		// starts from the value on screen.
		iTween.Stop(gameObject);
		iTweenHT.Clear();
		iTweenHT.Add("from",currVal);
		iTweenHT.Add("to",newVal);
		iTweenHT.Add("time",duration);
		iTweenHT.Add("easetype", iTween.EaseType.easeOutCubic);
		iTweenHT.Add("onUpdate","SetImmediate");
		iTween.ValueTo(gameObject, iTweenHT);
	}
}
