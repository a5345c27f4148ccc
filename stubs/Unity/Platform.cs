/*
 * Stand-in for UnityEngine's player services (Unity is not served by any registry here):
 * Application, PlayerPrefs (kept in a JSON file), Debug (to the console), Resources (what the host
 * registers), SceneManager (builds the scenes the host registers), SystemInfo, QualitySettings,
 * XR settings, Assert and the inspector attributes the scripts carry.
 * Settings: UNITY_PERSISTENT_DATA_PATH (default ./persistent) and UNITY_PLAYERPREFS_PATH
 * (default <persistentDataPath>/PlayerPrefs.json).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
  /// <summary>
  /// Imitates UnityEngine player services for a host program outside Unity. PlayerPrefs values are
  /// read from the JSON file on first use and reach the disk only through Save, which
  /// Application.Quit calls after broadcasting OnApplicationQuit. Scene loads run as callbacks
  /// posted to the host engine's frame queue, and Resources and SceneManager only answer with what
  /// the host has registered.
  /// </summary>
  public enum RuntimePlatform { WindowsPlayer = 2, Android = 11, LinuxPlayer = 13 }

  public static class Application
  {
    public static string identifier { get; set; } = "";
    public static string productName { get; set; } = "";
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    public static bool isPlaying => true;
    public static string persistentDataPath =>
      Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "persistent");
    public static event Func<bool> wantsToQuit;
    /// <summary>Set once the application has quit; the host's frame loop stops then.</summary>
    public static bool hasQuit { get; private set; }

    internal static void ResetSession() { wantsToQuit = null; hasQuit = false; }

    public static void Quit()
    {
      if (hasQuit) return;
      if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(h => !h())) return;
      Engine.Broadcast("OnApplicationQuit");
      PlayerPrefs.Save();
      hasQuit = true;
      Debug.Log("Application quit");
    }
  }

  public static class PlayerPrefs
  {
    static Dictionary<string, JsonElement> values;
    static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_PATH")
      ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
    static Dictionary<string, JsonElement> Values
    {
      get
      {
        if (values == null)
          values = File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
            : new Dictionary<string, JsonElement>();
        return values;
      }
    }
    /// <summary>Forgets unsaved values and reads the file again, as a restarted player would.</summary>
    public static void Reload() => values = null;
    public static IReadOnlyDictionary<string, JsonElement> All => Values;

    public static bool HasKey(string key) => Values.ContainsKey(key);
    public static void DeleteKey(string key) => Values.Remove(key);
    public static void DeleteAll() => Values.Clear();
    public static int GetInt(string key, int defaultValue = 0) =>
      Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
    public static string GetString(string key, string defaultValue = "") =>
      Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
    public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);
    public static void Save()
    {
      Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
      File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
    public static void LogWarning(object message) => Log("Warning: " + message);
    public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
    public static void LogError(object message) => Log("Error: " + message);
    public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    /// <summary>
    /// This stub draws nothing, unlike Unity, which draws the line in the Scene view; the DrawRay
    /// overloads below are empty in the same way.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
  }

  public static class Resources
  {
    static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
    /// <summary>The host registers what the project's Resources folder would hold.</summary>
    public static void Register(string path, Object asset) => registered[path] = asset;
    public static T Load<T>(string path) where T : Object => Load(path) as T;
    public static Object Load(string path) => registered.TryGetValue(path, out var o) ? o : null;
  }

  public static class SystemInfo
  {
    public static string deviceModel => Environment.MachineName;
  }

  public static class QualitySettings
  {
    public static int antiAliasing { get; set; }
  }

  [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
  [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
  [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RequireComponent : Attribute
  {
    internal readonly Type m_Type;
    public RequireComponent(Type type) { m_Type = type; }
  }
}

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name { get; internal set; }
  }

  public static class SceneManager
  {
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static Scene active;
    /// <summary>The host registers, by name, the code that builds each scene.</summary>
    public static void Register(string name, Action build) => scenes[name] = build;
    public static Scene GetActiveScene() => active;

    public static void LoadScene(string name) => Engine.Post(() => Replace(name));

    // Loading takes a few frames; activation waits for allowSceneActivation, as in Unity.
    public static AsyncOperation LoadSceneAsync(string name)
    {
      var op = new AsyncOperation();
      bool loaded = false;
      op.isDoneCheck = () => loaded;
      void Tick()
      {
        op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
        if (op.progressValue >= 0.9f && op.allowSceneActivation) { Replace(name); loaded = true; }
        else Engine.Post(Tick);
      }
      Engine.Post(Tick);
      return op;
    }

    static void Replace(string name)
    {
      if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
      active = new Scene { name = name };
      Debug.Log("Loading scene " + name);
      Engine.ReplaceScene(build);
    }
  }
}

namespace UnityEngine.XR
{
  public static class XRSettings
  {
    public static float eyeTextureResolutionScale { get; set; } = 1f;
  }
  public static class XRDevice
  {
    // No headset is attached to this machine; the stand-in names itself.
    public static string model => "Stand-in headset";
  }
}

namespace UnityEngine.Assertions
{
  public class AssertionException : Exception { public AssertionException(string message) : base(message) { } }
  public static class Assert
  {
    public static void IsTrue(bool condition) { if (!condition) throw new AssertionException("Assertion failed"); }
  }
}

namespace UnityEngine.Serialization
{
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
  public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.Events
{
  public delegate void UnityAction();
}

namespace UnityEngine.EventSystems
{
  public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
  public class Graphic : EventSystems.UIBehaviour
  {
    public Color color = Color.white;
    /// <summary>The fade that CrossFadeAlpha applies, reached over its duration.</summary>
    public float canvasAlpha { get; private set; } = 1f;
    public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
    {
      if (duration <= 0 || !isActiveAndEnabled) { canvasAlpha = alpha; return; }
      StartCoroutine(Fade(canvasAlpha, alpha, duration, ignoreTimeScale));
    }
    System.Collections.IEnumerator Fade(float from, float to, float duration, bool unscaled)
    {
      float start = unscaled ? Time.unscaledTime : Time.time;
      for (float t = 0; t < 1; t = ((unscaled ? Time.unscaledTime : Time.time) - start) / duration)
      {
        canvasAlpha = from + (to - from) * t;
        yield return null;
      }
      canvasAlpha = to;
    }
  }
  public class Text : Graphic { public string text = ""; }
  public class Image : Graphic { public Sprite sprite; }
  public class Canvas : Behaviour { }
}
