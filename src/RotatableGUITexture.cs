using UnityEngine;

/// <summary>
/// Together with OnDrawGizmos, this lets the texture be previewed in the editor.
/// </summary>
[ExecuteInEditMode()]
[AddComponentMenu("Rendering/Rotatable GUI Texture")]
public class RotatableGUITexture : MonoBehaviour {
	
	public Texture2D texture;
	public Color color = Color.white;
	public float angle = 0f;
	
	public Vector2 pivotOffsetFromCenter;
	public Vector2 pixelOffset;												// Offset of the texture from the normal position tied to transform.position in pixels
	
	public Vector2 pixelSize;												// Size of the textures in pixels. This is set
	private Vector2 pos;
	private Vector2 size;													// on Start() to be the same as the pixel-size of the texture itself
	
	private Rect rect;														// we convert pos and size into rect in EveryFrame
	private Vector2 pivot;
	
	void Start () 
	{
		if (texture)
		{
			UpdateSettings();
		}
	}
	
	void UpdateSettings()
	{
		// A zero pixelSize means the texture's own pixel size is used.
		if (pixelSize == Vector2.zero)
		{
			size = new Vector2(texture.width, texture.height);
		}
		else
		{
			size = pixelSize;
		}
		
		// position ignores transform.localScale as GUI changes in pixel size only when the display size changes.
		pos = new Vector2(Screen.width * transform.position.x, Screen.height * (1.0f - transform.position.y));
		// pixelOffset.y points up the screen, so it is subtracted in GUI space. Example: position
		// (0.5, 0.25) on an 800x600 screen gives (400, 450).
		pos.x += pixelOffset.x;
		pos.y -= pixelOffset.y;
		
		// Create rect
		rect = new Rect(pos.x - size.x * 0.5f, pos.y - size.y * 0.5f, size.x, size.y);
		
		// Create pivot
		pivot = new Vector2(rect.xMin + rect.width * 0.5f, rect.yMin + rect.height * 0.5f);
		pivot.x += pivotOffsetFromCenter.x;
		pivot.y -= pivotOffsetFromCenter.y;
	}
	void OnDrawGizmos()
	{
		OnGUI();
	}
	
	void OnGUI ()
	{
		if (!texture)
		{ 
			return; 
		}
		// Recomputed every pass only in the editor. In a player the layout comes from Start alone,
		// so a texture set later is drawn with an empty rect.
		if (Application.isEditor)
		{
			UpdateSettings();
		}
		
		// Backup the original matrix so that we can reset it later
		Matrix4x4 oldMatrix = GUI.matrix;
		
		// Rotate around the pivot point
		GUIUtility.RotateAroundPivot(angle, pivot);
		
		// Draw the texture onto the new rect
		GUI.depth = (int)(-100*transform.position.z);
		// A larger z gives a lower depth, which draws on top. For example, z 0.5 gives depth -50.
		GUI.color = color;
		GUI.DrawTexture(rect,texture);
		
		// Reset the matrix
		GUI.matrix = oldMatrix;					
	}
}
