// Test helper: starts the application afresh in this process, as the start does, and drives it.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Session
{
    /// <summary>A new run with empty PlayerPrefs (or the given folder's), and no web host unless given.</summary>
    public static void Fresh(string dataPath = null, string webHost = null)
    {
        Engine.Reset();
        Reset("EvbeDex.SimpleTracking", "started", false);
        Reset("EvbeDex.Tracking", "tracker", null);
        Reset("EvbeDex.Tracking", "installationId", null);
        Reset("EvbeDex.HTTPTracking", "baseUrl", null);
        Reset("CardView", "globalOngoingAnimations", 0);
        Reset("CardView", "CardViewAnimationListeners", null);
        Reset("SoundManager", "backgroundMusicIsPlaying", false);
        LoaderGDPR.HasAccepted = false;
        OVRInput.connected = OVRInput.Controller.None;
        OVRInput.dominantHand = OVRInput.Handedness.RightHanded;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath ?? Directory.CreateTempSubdirectory("solitaire").FullName);
        Environment.SetEnvironmentVariable("UNITY_WEB_HOST", webHost);
        PlayerPrefs.Reload();
        Scenes.Register();
    }

    static void Reset(string type, string field, object value) =>
        typeof(SolitaireView).Assembly.GetType(type).GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);

    public static void Load(string scene, float seconds = 1f) { SceneManager.LoadScene(scene); Program.Run(seconds); }

    /// <summary>Looks at the object until the crosshair's dwell selects it.</summary>
    public static void Select(string name, float seconds = 1.5f) { Assert.True(Program.Gaze(name), name); Program.Run(seconds); }

    public static SolitaireView View => UnityEngine.Object.FindObjectOfType<SolitaireView>();
    public static GameState State => UnityEngine.Object.FindObjectOfType<GameState>();
    public static string Game => View.SolitaireGame.Serialize();

    public static void NewGame(bool threeCards = false)
    {
        Load(Scenes.Game);
        if (threeCards) Select("ThreeCardDrawButton");
        Select("Deck");
        Program.Run(4f);
    }

    /// <summary>Runs frames until the condition holds, letting real time pass for web requests (at most 10 s).</summary>
    public static void RunUntil(Func<bool> condition)
    {
        for (var watch = Stopwatch.StartNew(); !condition() && watch.Elapsed.TotalSeconds < 10;) { Engine.Frame(); System.Threading.Thread.Sleep(2); }
    }

    /// <summary>Quits the application and runs frames until tracking has let it quit.</summary>
    public static void Quit() { Application.Quit(); RunUntil(() => Application.hasQuit); }

    public static void Key(KeyCode key, float seconds = 0.5f) { Input.PressKey(key); Program.Run(seconds); }
}

/// <summary>The stand-in server of stubs/server, on a free port, with its own batch log.</summary>
sealed class Server : IDisposable
{
    readonly Process process;
    public readonly string Log = Path.GetTempFileName();
    public readonly string Host;

    public Server()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Host = "http://127.0.0.1:" + port;
        string root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        process = Process.Start(new ProcessStartInfo("python3", $"{root}/stubs/server/server.py --port {port} --log {Log}") { RedirectStandardOutput = true });
        process.StandardOutput.ReadLine();
    }

    public string Received => File.ReadAllText(Log);

    public void Dispose() { process.Kill(); process.WaitForExit(); }
}
