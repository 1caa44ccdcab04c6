// Stand-in for the localization package: the game's English strings, read once from English.txt
// (KEY=text lines, "\n" for a newline) beside the program.
using System;
using System.Collections.Generic;
using System.IO;

public static class Language
{
	static Dictionary<string, string> texts;

	// The text of key, or string.Empty for an unknown key.
	public static string Get(string key)
	{
		if (texts == null)
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "English.txt")))
			{
				int eq = line.IndexOf('=');
				if (eq > 0) d[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
			}
			texts = d;
		}
		string text;
		return texts.TryGetValue(key, out text) ? text : string.Empty;
	}
}
