// Stand-in for the iTween animation package: each tween is an iTween component on its target that
// advances with Time.deltaTime and removes itself when done. Only ValueTo, ColorFrom and Stop are here.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutCubic }

	bool isColor, done;
	float time, elapsed;
	double from, to;
	string onUpdate;
	Color colorFrom, colorTo;

	// Counts from "from" to "to" over "time" seconds, sending each value as a float to the
	// "onUpdate" method. It runs alongside any other tween on the target.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.from = Convert.ToDouble(args["from"]);
		t.to = Convert.ToDouble(args["to"]);
		t.time = Convert.ToSingle(args["time"]);
		t.onUpdate = (string)args["onUpdate"];
	}

	// Sets the GUITexture to color and brings it back to its own colour over time seconds.
	public static void ColorFrom(GameObject target, Color color, float time)
	{
		GUITexture gt = target.GetComponent<GUITexture>();
		iTween running = target.GetComponent<iTween>();
		// A flash over a running flash returns to the same colour as the first.
		Color own = (running != null && running.isColor && !running.done) ? running.colorTo : gt.color;
		iTween t = Get(target);
		t.colorFrom = color;
		t.colorTo = own;
		t.time = time;
		gt.color = color;
	}

	// A new colour tween replaces the running one.
	static iTween Get(GameObject target)
	{
		iTween t = target.GetComponent<iTween>();
		if (t == null || t.done || !t.isColor) t = target.AddComponent<iTween>();
		t.isColor = true;
		t.elapsed = 0f;
		return t;
	}

	// Stops every tween on the target.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) { t.done = true; Destroy(t); }
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = 1f - (1f - p) * (1f - p) * (1f - p);	// easeOutCubic
		if (isColor)
			GetComponent<GUITexture>().color = Color.Lerp(colorFrom, colorTo, e);
		else
		{
			double v = p >= 1f ? to : from + (to - from) * e;
			gameObject.SendMessage(onUpdate, (float)v);
		}
		if (p >= 1f) { done = true; Destroy(this); }
	}
}
