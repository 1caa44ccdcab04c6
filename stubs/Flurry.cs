// Stand-in for the Flurry analytics agent: keeps the session and every reported event in public fields.
using System.Collections.Generic;

public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public string apiKey;
	public string userID;
	public long continueSessionMillis;
	public bool sessionOpen;
	public int sessionsStarted;
	public List<string> events = new List<string>();
	public List<Dictionary<string, string>> eventParams = new List<Dictionary<string, string>>(); // one per event, null when none
	public List<string> openTimedEvents = new List<string>();
	public List<string> endedTimedEvents = new List<string>();

	public void setContinueSessionMillis(long millis) { continueSessionMillis = millis; }
	public void onStartSession(string key) { apiKey = key; sessionOpen = true; sessionsStarted++; }
	public void setUserID(string id) { userID = id; }
	public void onEndSession() { sessionOpen = false; }

	public void logEvent(string name) { logEvent(name, null); }

	/// <summary>
	/// This stub only keeps events in these lists. The real Flurry agent reports them to Flurry's
	/// analytics service.
	/// </summary>
	public void logEvent(string name, Dictionary<string, string> parameters)
	{
		events.Add(name);
		eventParams.Add(parameters == null ? null : new Dictionary<string, string>(parameters));
	}

	public void logTimedEvent(string name) { logEvent(name); openTimedEvents.Add(name); }

	public void endTimedEvent(string name)
	{
		if (openTimedEvents.Remove(name)) endedTimedEvents.Add(name);
	}
}
