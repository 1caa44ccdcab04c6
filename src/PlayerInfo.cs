/*
 * Grants a bonus to the PlayerPrefs money total when the game starts on a later calendar day,
 * growing it with each consecutive day and adding a large bonus at a streak threshold. Start must
 * check the bonus before SaveLastPlayTime overwrites the stored date, because the day difference
 * is measured against that date.
 */
using UnityEngine;
using System;

public class PlayerInfo : MonoBehaviour {
	public int DailyBonus;
	public float CumulativeMultiplier;
	public int SecretLargeBonus;
	public int DaysToLargeBonus;

	// Use this for initialization
	void Start () {
		CheckForDailyBonus();
		SaveLastPlayTime();
	}

	void CheckForDailyBonus()
	{
		int daysSince = DaysSinceLastPlayed();
		
		if (daysSince >= 1)
		{
			if ( (DailyBonus > 0) || (SecretLargeBonus > 0) )
			{
				//give the appropriate bonus based on the length
				//of time they've played continuously
				
				if (daysSince == 1)
				{
					// A gap of exactly one day extends the streak; longer gaps restart it at 1.
					daysSince = PlayerPrefs.GetInt("NumContinuousPlayDays") + 1;
				}
				else
				{
					daysSince = 1;
				}
				
				PlayerPrefs.SetInt("NumContinuousPlayDays", daysSince);
				Debug.Log ("Player has played continuously for "+daysSince+ " days");
				
				//starting on day 2, get additional bonuses based on CumulativeMultiplier
				float multiplier = ((daysSince-1) * CumulativeMultiplier) + 1;
				// With DailyBonus 100 and CumulativeMultiplier 0.5, day 3 gives a multiplier of 2
				// and a bonus of 200; the cast drops any fraction.
				int   bonus 	= (int) (DailyBonus * multiplier);
				
				if (daysSince >= DaysToLargeBonus)
				{
					Debug.Log ("Player wins large bonus of " + SecretLargeBonus);
					bonus += SecretLargeBonus;
					// Reaching DaysToLargeBonus resets the streak to 0, so the next consecutive
					// day counts as day 1 again.
					PlayerPrefs.SetInt("NumContinuousPlayDays", 0);
				}
				
				Debug.Log ("Player total daily bonus of " + bonus);
				int currMoney = PlayerPrefs.GetInt("PlayerMoney") + bonus;
				PlayerPrefs.SetInt("PlayerMoney", currMoney);
			}
			
		}
	}

	void SaveLastPlayTime()
	{
		DateTime currentDate = System.DateTime.Now;
		
		PlayerPrefs.SetInt("LastPlayedDay", currentDate.Day);
		PlayerPrefs.SetInt("LastPlayedMonth", currentDate.Month);
		PlayerPrefs.SetInt("LastPlayedYear", currentDate.Year);
		PlayerPrefs.Save();
	}
	
	int DaysSinceLastPlayed()
	{
		DateTime currentDate = System.DateTime.Now;	
		
		int lastPlayedDay = PlayerPrefs.GetInt("LastPlayedDay", 0);
		int lastPlayedMonth = PlayerPrefs.GetInt("LastPlayedMonth", 0);
		int lastPlayedYear = PlayerPrefs.GetInt("LastPlayedYear", 0);
		
		if ( (lastPlayedDay == 0) || (lastPlayedMonth == 0) || (lastPlayedYear==0) )
		{
			// If any stored date part is missing, as on a first run, the result is 0 days and no
			// bonus is given.
			return 0;
		}
		
		//we create a date, and then use System.DateTime.Subtract to get
		//the difference in days
		
		DateTime lastPlayed = new DateTime(lastPlayedYear, lastPlayedMonth, lastPlayedDay);
		// The current time includes the time of day while lastPlayed is midnight, so the whole-day
		// count equals the calendar-day difference; for example, 10:00 the next day gives 1.
		TimeSpan difference = currentDate.Subtract(lastPlayed);
		
		Debug.Log("DaysSinceLastPlayed = " + difference.Days);
		return difference.Days;
	}
}
