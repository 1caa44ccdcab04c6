// Stand-in for the Unity engine's built-in components: camera, GUI elements and immediate-mode GUI,
// textures and materials, animation and audio (recorded, not played), colliders and ray casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A camera looking straight down on the floor (x to the right, z up the screen).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c && c.enabled) return c;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            // The ray always points straight down from a point on an orthographic grid and ignores
            // the camera's rotation and projection, unlike Unity, which casts along the camera's
            // view.
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 origin = transform.position + new Vector3((p.x - Screen.width / 2f) * unit, 0, (p.y - Screen.height / 2f) * unit);
            return new Ray(origin, Vector3.down);
        }
    }

    public class GUILayer : Behaviour
    {
        /// <summary>The GUITexture under a screen point, the one nearest the front (largest z) first.</summary>
        public GUIElement HitTest(Vector3 screenPosition)
        {
            GUIElement best = null;
            foreach (Object o in Object.FindObjectsOfType(typeof(GUIElement)))
            {
                GUIElement e = (GUIElement)o;
                if (e.enabled && e.GetScreenRect().Contains(screenPosition) && (!best || e.transform.position.z > best.transform.position.z)) best = e;
            }
            return best;
        }
    }

    public class GUIElement : Behaviour
    {
        /// <summary>
        /// The base gives an empty rect, so a GUIText is never hit here, unlike Unity, where its
        /// text bounds count.
        /// </summary>
        public virtual Rect GetScreenRect() { return new Rect(); }
    }

    /// <summary>Placed in viewport units by its transform: the scale gives its share of the screen, pixelInset adds pixels.</summary>
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public override Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            return new Rect(Screen.width * (p.x - s.x / 2) + pixelInset.x, Screen.height * (p.y - s.y / 2) + pixelInset.y,
                            Screen.width * s.x + pixelInset.width, Screen.height * s.y + pixelInset.height);
        }
    }

    public class GUIText : GUIElement
    {
        public string text = "";
    }

    public class Texture : Object
    {
        internal Vector2 size;
        public virtual int width { get { return (int)size.x; } }
        public virtual int height { get { return (int)size.y; } }
    }

    public enum TextureFormat { Alpha8, ARGB4444, RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { size = new Vector2(width, height); }
        /// <summary>
        /// Format and mipmap are ignored here, while Unity creates the texture with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
        public Texture mainTexture;
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }
        public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
        public void SetTextureScale(string property, Vector2 scale) { scales[property] = scale; }
        public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
        public Vector2 GetTextureScale(string property) { Vector2 v; return scales.TryGetValue(property, out v) ? v : new Vector2(1, 1); }
    }

    public class Renderer : Component
    {
        Material own;
        /// <summary>
        /// With no material set, this gives a new blank material, whereas Unity copies the
        /// renderer's shared material.
        /// </summary>
        public Material material { get { return own ?? (own = new Material(null)); } set { own = value; } }
    }

    /// <summary>Records the clips played.</summary>
    public class Animation : Behaviour
    {
        [NonSerialized] public List<string> played = new List<string>();
        /// <summary>
        /// This always returns true here, even for a clip that does not exist, whereas Unity
        /// returns false when the clip cannot be played.
        /// </summary>
        public bool Play(string clip) { played.Add(clip); return true; }
    }

    public class AudioClip : Object { }

    /// <summary>Records each sound played, with its volume.</summary>
    public class AudioSource : Behaviour
    {
        public struct Played { public AudioClip clip; public float volume; public Vector3 position; }
        public static List<Played> played = new List<Played>();
        public float volume = 1;
        public AudioClip clip;
        /// <summary>
        /// Nothing is heard: the clip, volume and position go into one list shared by every source.
        /// </summary>
        public void Play() { played.Add(new Played { clip = clip, volume = volume, position = transform.position }); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            played.Add(new Played { clip = clip, volume = volume, position = position });
        }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }

    /// <summary>An axis-aligned box around the transform's position: center and size, scaled by localScale.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Min { get { return Box(-0.5f); } }
        internal Vector3 Max { get { return Box(0.5f); } }
        Vector3 Box(float side)
        {
            // The box ignores the transform's rotation and any parent's scale, while Unity's
            // colliders turn and scale with the whole hierarchy.
            Vector3 s = transform.localScale, p = transform.position + center;
            return new Vector3(p.x + side * size.x * s.x, p.y + side * size.y * s.y, p.z + side * size.z * s.z);
        }
        internal bool Overlaps(Collider o)
        {
            Vector3 a = Min, b = Max, c = o.Min, d = o.Max;
            return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
        }
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }

        /// <summary>The nearest collider box on the mask's layers that the ray enters; a miss leaves the hit empty.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            float best = distance;
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = (Collider)o;
                float t;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0 || !Enter(ray, c.Min, c.Max, out t) || t > best) continue;
                best = t;
                hit.collider = c;
                hit.point = ray.origin + ray.direction * t;
            }
            return hit.collider != null;
        }

        static bool Enter(Ray r, Vector3 min, Vector3 max, out float t)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            // A ray that starts inside a box hits it at distance 0 here, whereas Unity's Raycast
            // does not report colliders the ray starts in.
            t = near;
            return near <= far;
        }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Layer names are fixed in this table, whereas Unity reads them from the project's
        /// settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "Floor", "PathInput" };
        public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
    }

    /// <summary>Immediate-mode GUI: what OnGUI draws is recorded in drawn for the frame.</summary>
    public static class GUI
    {
        public class Drawn { public string kind; public Rect rect; public Texture texture; public string text; public Matrix4x4 matrix; public Color color; public int depth; }
        public static List<Drawn> drawn = new List<Drawn>();
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static int depth;

        static void Record(string kind, Rect rect, Texture texture, string text)
        {
            drawn.Add(new Drawn { kind = kind, rect = rect, texture = texture, text = text, matrix = matrix, color = color, depth = depth });
        }
        public static void DrawTexture(Rect position, Texture image) { Record("texture", position, image, null); }
        public static string TextArea(Rect position, string text) { Record("textarea", position, null, text); return text; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Record("scrollview", position, null, null);
            return scrollPosition;
        }
        public static void EndScrollView() { }
    }

    public static class GUIUtility
    {
        /// <summary>Turns GUI.matrix by angle degrees (clockwise on screen) about the pivot.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            double a = angle * Math.PI / 180;
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            GUI.matrix = Matrix4x4.Make(1, 0, pivot.x, 0, 1, pivot.y) * Matrix4x4.Make(c, -s, 0, s, c, 0)
                       * Matrix4x4.Make(1, 0, -pivot.x, 0, 1, -pivot.y) * GUI.matrix;
        }
    }
}
