// Stand-in for the MiniJSON package: parses JSON with the framework's System.Text.Json into
// Hashtable (objects), ArrayList (arrays), string, double, bool and null.
using System.Collections;
using System.Text.Json;

public static class MiniJsonExtensions
{
	// A JSON object as a Hashtable; null when the text is not valid JSON or not an object.
	public static Hashtable hashtableFromJson(this string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement) as Hashtable;
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = ToObject(p.Value);
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement i in e.EnumerateArray()) a.Add(ToObject(i));
				return a;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
