// Stand-in for the iTween animation package: each tween is an iTween component on its target that
// advances with Time.deltaTime and removes itself when done. Only ValueTo and ColorFrom are here.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutCubic }

	bool isColor, done;
	float time, elapsed;
	double from, to;
	bool ints;		// from and to were ints, so the values sent are ints
	string onUpdate;
	Color colorFrom, colorTo;

	// Counts from "from" to "to" over "time" seconds, sending each value to the "onUpdate" method.
	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween t = Get(target, false);
		t.ints = args["from"] is int && args["to"] is int;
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
		iTween t = Get(target, true);
		t.colorFrom = color;
		t.colorTo = own;
		t.time = time;
		gt.color = color;
	}

	// A new tween of the same kind replaces the running one.
	static iTween Get(GameObject target, bool isColor)
	{
		iTween t = target.GetComponent<iTween>();
		if (t == null || t.done || t.isColor != isColor) t = target.AddComponent<iTween>();
		t.isColor = isColor;
		t.elapsed = 0f;
		return t;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float p = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float e = 1f - (1f - p) * (1f - p) * (1f - p);	// easeOutCubic
		if (isColor)
			GetComponent<GUITexture>().color = Color.Lerp(colorFrom, colorTo, e);
		else
		{
			double v = p >= 1f ? to : from + (to - from) * e;
			gameObject.SendMessage(onUpdate, ints ? (object)(int)Math.Round(v) : (object)(float)v);
		}
		if (p >= 1f) { done = true; Destroy(this); }
	}
}
