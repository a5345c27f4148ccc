/*
 * Stand-in for UnityEngine's rendering, physics, animation, audio and text components (Unity is
 * not served by any registry here). Nothing is drawn: renderers, materials and textures keep their
 * state so it can be printed; colliders and Physics.Raycast do real ray-triangle and ray-box hits;
 * Animator and AudioSource record what was asked of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  /// <summary>
  /// Imitates Unity's rendering, physics, audio, animation and GUI types: nothing is drawn or
  /// heard, state is only stored or recorded, and Physics.Raycast keeps the nearest hit among the
  /// colliders of active objects whose layer passes the mask.
  /// </summary>
  public class Mesh : Object
  {
    public Vector3[] vertices = new Vector3[0];
    public int[] triangles = new int[0];
    public Vector2[] uv = new Vector2[0];
    internal override Object CloneObject()
    {
      var copy = (Mesh)base.CloneObject();
      copy.vertices = (Vector3[])vertices.Clone(); copy.triangles = (int[])triangles.Clone(); copy.uv = (Vector2[])uv.Clone();
      return copy;
    }
  }

  public class MeshFilter : Component
  {
    Mesh m_Mesh;
    public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    // Like Unity, the first read of mesh gives this filter its own copy.
    bool owned;
    public Mesh mesh
    {
      get { if (!owned && m_Mesh != null) { m_Mesh = Instantiate(m_Mesh); owned = true; } return m_Mesh; }
      set { m_Mesh = value; owned = true; }
    }
  }

  public class Texture : Object
  {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
  }

  public class Texture2D : Texture
  {
    readonly Dictionary<(int, int), Color> pixels = new Dictionary<(int, int), Color>();
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public void SetPixel(int x, int y, Color color) => pixels[(x, y)] = color;
    /// <summary>
    /// Apply does nothing here, whereas in Unity it uploads the pixels set with SetPixel to the
    /// GPU.
    /// </summary>
    public void Apply() { }
    // Reads the size from a PNG header; the pixels are not decoded, since nothing is drawn.
    public bool LoadImage(byte[] data)
    {
      // Only PNG data is accepted here; Unity's LoadImage also takes JPG, which gives false in
      // this stub.
      if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
      width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
      height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
      return true;
    }
  }

  public class Sprite : Object
  {
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    /// <summary>
    /// The pivot argument is ignored and not kept, unlike Unity, whose sprites store it.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
      new Sprite { texture = texture, rect = rect, name = texture.name };
  }

  public class Material : Object
  {
    readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    public Texture mainTexture;
    public Color color = Color.white;
    public Material(string name) { this.name = name; }
    /// <summary>
    /// Only name, main texture and colour are copied, not values set with SetFloat, unlike Unity's
    /// copy constructor; CloneObject goes through here, so instantiated materials lose them too.
    /// </summary>
    public Material(Material source) { name = source.name; mainTexture = source.mainTexture; color = source.color; }
    public void SetFloat(string property, float value) => floats[property] = value;
    public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
    internal override Object CloneObject() => new Material(this);
  }

  public class Renderer : Component
  {
    public bool enabled = true;
    Material[] m_Materials = new Material[0];
    public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
    public Material sharedMaterial
    {
      get => m_Materials.Length > 0 ? m_Materials[0] : null;
      set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
    }
    // Like Unity, reading material gives this renderer its own copy of the first material, named "<name> (Instance)".
    bool owned;
    public Material material
    {
      get
      {
        if (!owned) { if (m_Materials.Length == 0) m_Materials = new[] { new Material("Default") }; else { var source = m_Materials[0]; m_Materials[0] = Instantiate(source); m_Materials[0].name = source.name + " (Instance)"; } owned = true; }
        return m_Materials[0];
      }
      set { sharedMaterial = value; owned = true; }
    }
  }

  public class MeshRenderer : Renderer { }
  public class SpriteRenderer : Renderer
  {
    public Sprite sprite;
    public Color color = Color.white;
  }
  public class LineRenderer : Renderer { }

  public class TextMesh : Component
  {
    public string text = "";
    public Color color = Color.white;
  }

  public abstract class Collider : Component
  {
    public bool enabled = true;
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
      hitInfo = default;
      if (!enabled || !gameObject.activeInHierarchy || !LocalHit(ray, out hitInfo) || hitInfo.distance > maxDistance) return false;
      hitInfo.collider = this;
      return true;
    }
    internal abstract bool LocalHit(Ray ray, out RaycastHit hit);
  }

  public class BoxCollider : Collider
  {
    public Vector3 center = Vector3.zero;
    public Vector3 size = Vector3.one;
    // Slab test in the box's local space.
    internal override bool LocalHit(Ray ray, out RaycastHit hit)
    {
      hit = default;
      var o = transform.InverseTransformPoint(ray.origin) - center;
      var d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
      float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
      int axis = 0;
      for (int i = 0; i < 3; i++)
      {
        float half = size[i] / 2;
        if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -half || o[i] > half) return false; continue; }
        float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
        if (t1 > t2) (t1, t2) = (t2, t1);
        if (t1 > tMin) { tMin = t1; axis = i; }
        tMax = Math.Min(tMax, t2);
      }
      // A collider scaled to zero (NaN in local space) is not hit.
      if (float.IsNaN(tMin) || float.IsNaN(tMax) || tMax < Math.Max(tMin, 0)) return false;
      float t = Math.Max(tMin, 0);
      var local = o + d * t + center;
      hit.point = transform.TransformPoint(local);
      hit.distance = Vector3.Distance(ray.origin, hit.point);
      var n = Vector3.zero; n[axis] = -Math.Sign(d[axis]);
      hit.normal = transform.TransformDirection(n);
      return true;
    }
  }

  public class MeshCollider : Collider
  {
    public Mesh sharedMesh;
    // Möller–Trumbore against every triangle in world space, keeping the nearest hit.
    internal override bool LocalHit(Ray ray, out RaycastHit hit)
    {
      hit = default;
      if (sharedMesh == null) return false;
      var v = sharedMesh.vertices.Select(p => transform.TransformPoint(p)).ToArray();
      var tris = sharedMesh.triangles;
      float best = float.PositiveInfinity;
      // Triangles are hit from both sides here, whereas Unity's physics queries skip back faces
      // unless Physics.queriesHitBackfaces is set.
      for (int i = 0; i + 2 < tris.Length; i += 3)
      {
        Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
        Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
        float det = Vector3.Dot(e1, p);
        if (Math.Abs(det) < 1e-12f) continue;
        float inv = 1f / det;
        var s = ray.origin - a;
        float u = Vector3.Dot(s, p) * inv;
        if (u < 0 || u > 1) continue;
        var q = Vector3.Cross(s, e1);
        float w = Vector3.Dot(ray.direction, q) * inv;
        if (w < 0 || u + w > 1) continue;
        float t = Vector3.Dot(e2, q) * inv;
        if (t < 0 || t >= best) continue;
        best = t;
        hit.distance = t;
        hit.point = ray.GetPoint(t);
        hit.normal = Vector3.Cross(e1, e2).normalized;
        hit.triangleIndex = i / 3;
        if (sharedMesh.uv.Length == sharedMesh.vertices.Length)
        {
          var uv = sharedMesh.uv;
          hit.textureCoord = uv[tris[i]] * (1 - u - w) + uv[tris[i + 1]] * u + uv[tris[i + 2]] * w;
        }
      }
      return best < float.PositiveInfinity;
    }
  }

  public static class Physics
  {
    public const int DefaultRaycastLayers = ~(1 << 2);
    public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
      hitInfo = default;
      bool found = false;
      foreach (var go in Engine.objects.ToArray())
      {
        if (!go || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
        foreach (var collider in go.GetComponents<Collider>())
          if (collider.Raycast(ray, out var hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
          {
            hitInfo = hit;
            found = true;
          }
      }
      return found;
    }
  }

  public class Camera : Behaviour
  {
    public static Camera main =>
      Engine.AllObjects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
        .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
  }

  public class Animator : Behaviour
  {
    /// <summary>What the animator was asked, in order, so the host can print it.</summary>
    public readonly List<string> calls = new List<string>();
    public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
    public void SetTrigger(string name) => calls.Add("trigger " + name);
    public void SetInteger(string name, int value) { integers[name] = value; calls.Add(name + "=" + value); }
    public void Play(string stateName) => calls.Add("play " + stateName);
  }

  public class AudioClip : Object
  {
    float[] data = new float[0];
    public int samples { get; private set; }
    public int channels { get; private set; }
    public int frequency { get; private set; }
    public float length => frequency > 0 ? samples / (float)frequency : 0;
    /// <summary>
    /// The stream argument is ignored.
    /// </summary>
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
      new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
    public bool SetData(float[] source, int offsetSamples)
    {
      Array.Copy(source, 0, data, offsetSamples * channels, Math.Min(source.Length, data.Length - offsetSamples * channels));
      return true;
    }
    public bool GetData(float[] target, int offsetSamples)
    {
      Array.Copy(data, offsetSamples * channels, target, 0, Math.Min(target.Length, data.Length - offsetSamples * channels));
      return true;
    }
  }

  public class AudioSource : Behaviour
  {
    /// <summary>Clips played, in order, so the host can print them.</summary>
    public static readonly List<string> played = new List<string>();
    float playEnd = -1;
    public AudioClip clip;
    /// <summary>
    /// Starts at 1, fully 3D, here; an AudioSource added in Unity starts at 0.
    /// </summary>
    public float spatialBlend = 1;
    public float volume = 1;
    public bool isPlaying => Time.time < playEnd;
    public void Play() { played.Add(clip?.name); playEnd = Time.time + (clip?.length ?? 0); }
    public void Stop() { playEnd = -1; }
    public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot?.name);
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => played.Add(clip?.name + " at " + position);
  }

  public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

  public class GUIStyleState
  {
    public Texture2D background;
    public Color textColor;
  }

  public class GUIStyle
  {
    public GUIStyleState normal = new GUIStyleState();
    public int fontSize;
    public TextAnchor alignment;
  }

  public static class GUI
  {
    /// <summary>Labels drawn in the last frame's OnGUI, so the host can print them.</summary>
    public static readonly List<string> labels = new List<string>();
    public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text + " @ " + position);
  }

  public static class Screen
  {
    /// <summary>
    /// Settable and fixed at these sizes here, while Unity's Screen.width and height are read-only
    /// and report the actual window.
    /// </summary>
    public static int width { get; set; } = 1440;
    public static int height { get; set; } = 1600;
  }
}
