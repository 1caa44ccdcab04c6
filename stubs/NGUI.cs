// Stand-in for the NGUI widget package: widgets keep their text, colour and sprite on their object
// (nothing is drawn); tables, panels, buttons and tweens do their work on transforms and messages.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";

	public void SetScale(float s) { transform.localScale = new Vector3(s, s, 1f); }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public Vector2 pixelSize = new Vector2(64f, 64f);	// the sprite's size in pixels (no atlas here)

	public void MakePixelPerfect() { transform.localScale = new Vector3(pixelSize.x, pixelSize.y, 1f); }
}

public class UITexture : UIWidget
{
	public Material material;
	public bool changed;	// set when the widget asks to be redrawn

	public void MarkAsChanged() { changed = true; }
}

// Lays the active children out in order, one under another, cellHeight apart.
public class UITable : MonoBehaviour
{
	public float cellHeight = 100f;

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.active) continue;
			t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
			y -= cellHeight;
		}
	}
}

// A scrolling panel: ResetPosition goes back to where it started, MoveRelative scrolls it.
public class UIDraggablePanel : MonoBehaviour
{
	Vector3 startPosition;

	void Awake() { startPosition = transform.localPosition; }

	public void ResetPosition() { transform.localPosition = startPosition; }

	public void MoveRelative(Vector3 relative) { transform.localPosition = transform.localPosition + relative; }
}

public class UIDragObject : MonoBehaviour { }

// On a click sends functionName to target (its own object when none) with the button's object.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	public void OnClick()
	{
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

// Moves a factor between 0 and 1 over duration seconds each frame and hands it to OnUpdate.
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public float duration = 1f;
	public Style style = Style.Once;
	float factor;
	float direction = 1f;

	public void Play(bool forward)
	{
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the play direction.
	public void Reset() { factor = direction < 0f ? 1f : 0f; }

	protected void Update()
	{
		factor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		bool finished = false;
		if (style == Style.Loop) factor -= (float)System.Math.Floor(factor);
		else if (style == Style.PingPong)
		{
			if (factor > 1f) { factor = 2f - factor; direction = -1f; }
			else if (factor < 0f) { factor = -factor; direction = 1f; }
		}
		else if (direction > 0f ? factor >= 1f : factor <= 0f)
		{
			factor = Mathf.Clamp01(factor);
			finished = true;
		}
		OnUpdate(factor);
		if (finished) enabled = false;
	}

	protected abstract void OnUpdate(float f);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = Color.Lerp(from, to, f);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}
