/*
 * The start: does the host's part that Unity would do. It registers the scenes, loads the loader
 * scene, runs frames, and reads typed commands that aim the gaze, press the trigger or keys, let
 * time pass and print the state; after each command it prints what changed. Type "help".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// The help command prints this text as it stands; the seconds it names match the Run calls in
    /// Main's switch, for example 1.5 s after a successful gaze.
    /// </summary>
    const string Help = @"Commands:
  gaze <object>         aim the gaze (or the controller) at a named object, then 1.5 s pass
  away                  look up at nothing, then 0.5 s pass
  trigger               press the controller trigger (or the editor trigger key), then 0.5 s pass
  back                  press the controller's back button
  key <K>               press a key (W, Q, E, 1, 2, 3, S, G, ...), then 0.5 s pass
  wait <seconds>        let time pass
  controller right|left|lefthanded|none   connect a controller or none
  focus on|off          the application gains or loses focus
  pause on|off          the application is paused or resumed
  state                 print the whole state
  find <text>           list active objects whose name contains text
  quit                  quit the application";

    public static void Main(string[] args)
    {
        // Registration comes first so that the Loader name has a builder when LoadScene asks for
        // it on the next line.
        Scenes.Register();
        SceneManager.LoadScene(Scenes.Loader);
        // One simulated second, about 72 frames at 72 per second, lets the loader scene wake and
        // start before the first command is read.
        Run(1f);
        Console.WriteLine("Started. Type help for the commands.");
        // Holds the snapshot printed last; after each command only the lines that differ from it
        // are reported.
        var before = Snapshot();
        string line;
        // The loop stops when the application has quit during the frames of a command, or when
        // ReadLine returns null at the end of input.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            // At most two parts: the command and the rest of the line as one argument, so a name
            // given to gaze or find may contain spaces. The line is trimmed first, and a blank
            // line yields no words and is skipped.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // With no argument the command sees an empty string; find then lists every active
            // object, since every name contains the empty string.
            string arg = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "help": Console.WriteLine(Help); break;
                // Time passes only when the named object was found, so a misspelt name leaves the
                // state unchanged.
                case "gaze": if (Gaze(arg)) Run(1.5f); break;
                // A pitch of -80 degrees about x turns the camera almost straight up, where no
                // collider is expected to be hit.
                case "away": Camera.main.transform.rotation = Quaternion.Euler(-80, 0, 0); Run(0.5f); break;
                case "trigger": Trigger(); Run(0.5f); break;
                case "back": OVRInput.PressButton(OVRInput.Button.Back); Run(0.1f); break;
                case "key": Input.PressKey(ParseKey(arg)); Run(0.5f); break;
                // The invariant culture makes "0.5" parse with a dot as the decimal separator,
                // whatever the system's language.
                case "wait": Run(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "controller": Controller(arg); Run(0.1f); break;
                // Focus is gained for any argument except "off", so a bare "focus" counts as on;
                // pause takes effect only for exactly "on".
                case "focus": Engine.Broadcast("OnApplicationFocus", arg != "off"); Run(0.1f); break;
                case "pause": Engine.Broadcast("OnApplicationPause", arg == "on"); Run(0.1f); break;
                case "state": foreach (var l in Snapshot()) Console.WriteLine(l); break;
                case "find": foreach (var go in Engine.AllObjects.Where(o => o.activeInHierarchy && o.name.Contains(arg))) Console.WriteLine(go.name + " at " + go.transform.position); break;
                // Quit need not take effect at once, so up to 720 frames, ten simulated seconds at
                // 72 per second, are run until hasQuit is set.
                case "quit": Application.Quit(); for (int i = 0; i < 720 && !Application.hasQuit; i++) Engine.Frame(); break;
                default: Console.WriteLine("Unknown command; type help"); break;
            }
            var after = Snapshot();
            // Lines that are new or changed are printed with "now".
            foreach (var l in after.Except(before)) Console.WriteLine("  now " + l);
            // A line is reported as gone only when no current line shares its key, the text before
            // the first ':' or '='; so when "scene: Loader" becomes "scene: Game", only the new
            // line is printed. A line with neither sign, such as "cards are moving", is keyed by
            // its whole text.
            foreach (var l in before.Except(after).Where(l => !after.Any(a => a.Split(':', '=')[0] == l.Split(':', '=')[0]))) Console.WriteLine("  gone " + l);
            before = after;
        }
        Console.WriteLine(Application.hasQuit ? "Application has quit." : "Input ended.");
    }

    /// <summary>Runs frames at 72 per second for the given simulated time, stopping if the application quits.</summary>
    public static void Run(float seconds)
    {
        // Time advances by one frame length per frame; a zero or negative duration runs no frames.
        for (float t = 0; t < seconds && !Application.hasQuit; t += Engine.frameTime) Engine.Frame();
    }

    /// <summary>
    /// Among active objects with this exact name, the one with a collider comes first, because the
    /// true key sorts ahead; ties keep their order in AllObjects, and null is returned when none
    /// match.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.AllObjects.Where(o => o.activeInHierarchy && o.name == name)
            .OrderByDescending(o => o.GetComponent<Collider>() != null).FirstOrDefault();

    /// <summary>Turns the camera, and any connected controller, so their rays meet the named object's collider.</summary>
    public static bool Gaze(string name)
    {
        var target = Find(name);
        if (target == null) { Console.WriteLine("No active object named " + name); return false; }
        var point = target.transform.position;
        // For a box collider the aim point is its centre turned into world space, so the ray meets
        // the collider rather than the object's pivot.
        if (target.GetComponent<BoxCollider>() is BoxCollider box) point = target.transform.TransformPoint(box.center);
        Camera.main.transform.LookAt(point);
        // Each tracked remote found is turned as well, so Snapshot's ray, taken from a remote when
        // one is present, meets the same point.
        foreach (var hand in UnityEngine.Object.FindObjectsOfType<OVRTrackedRemote>()) hand.transform.LookAt(point);
        return true;
    }

    public static void Trigger()
    {
        // With a controller connected, the trigger goes through OVRInput; otherwise the left mouse
        // button is pressed as the editor's trigger key.
        if (OVRInput.connected != OVRInput.Controller.None) OVRInput.PressButton(OVRInput.Button.PrimaryIndexTrigger);
        else Input.PressKey(KeyCode.Mouse0);
    }

    static void Controller(string which)
    {
        // "lefthanded" makes the left hand dominant and connects the left remote; "left" connects
        // the left remote but keeps the right hand dominant. Any other word, including "none",
        // connects nothing.
        OVRInput.dominantHand = which == "lefthanded" ? OVRInput.Handedness.LeftHanded : OVRInput.Handedness.RightHanded;
        OVRInput.connected = which == "right" ? OVRInput.Controller.RTrackedRemote
            : which == "left" || which == "lefthanded" ? OVRInput.Controller.LTrackedRemote : OVRInput.Controller.None;
    }

    /// <summary>
    /// A single digit becomes its Alpha key name, so "1" gives Alpha1; other names are matched
    /// ignoring case, so "w" gives W.
    /// </summary>
    static KeyCode ParseKey(string key) =>
        (KeyCode)Enum.Parse(typeof(KeyCode), key.Length == 1 && char.IsDigit(key[0]) ? "Alpha" + key : key, true);

    /// <summary>The state as lines; a command prints the lines that changed.</summary>
    public static List<string> Snapshot()
    {
        // The scene line always comes first and is always present.
        var lines = new List<string> { "scene: " + SceneManager.GetActiveScene().name };
        var view = UnityEngine.Object.FindObjectOfType<SolitaireView>();
        if (view != null && view.SolitaireGame != null) lines.Add("game: " + view.SolitaireGame.Serialize());
        var state = UnityEngine.Object.FindObjectOfType<GameState>();
        // This line appears only while cards move, so it shows as "now" when they start and as
        // "gone" when they stop.
        if (CardView.CardsAreBeingAnimated()) lines.Add("cards are moving");
        if (state != null) lines.Add("playing: " + state.IsPlaying + (state.ShowingPromotion ? ", showing promotion" : ""));
        var timer = UnityEngine.Object.FindObjectOfType<CrosshairTimer>();
        // The ray starts from the first tracked remote found, or from the main camera when there
        // is none.
        var pointer = UnityEngine.Object.FindObjectOfType<OVRTrackedRemote>()?.transform ?? Camera.main?.transform;
        // The ray uses the crosshair's own layer mask, so objects on the layers it excludes are
        // not reported.
        if (timer != null && Physics.Raycast(new Ray(pointer.position, pointer.forward), out RaycastHit hit, Mathf.Infinity, timer.layerForImpact))
            lines.Add((pointer == Camera.main.transform ? "looking at: " : "controller pointing at: ") + hit.collider.name);
        if (timer != null) lines.Add("crosshair: " + timer.InteractionState + ", selections by gaze " + CrosshairTimer.interactionCounts.gaze + ", by trigger " + CrosshairTimer.interactionCounts.button);
        // Card objects are skipped so that fifty-odd cards do not flood the list; their state
        // reaches the output through the serialized game line.
        foreach (var go in Engine.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<CardView>() == null))
        {
            // Only the most recent call on each animator is shown.
            foreach (var animator in go.GetComponents<Animator>()) if (animator.calls.Count > 0) lines.Add("animator " + go.name + ": " + animator.calls.Last());
            if (go.GetComponent<TextMesh>() is TextMesh mesh) lines.Add("text " + go.name + ": " + mesh.text);
            if (go.GetComponent<UnityEngine.UI.Text>() is UnityEngine.UI.Text text) lines.Add("text " + go.name + ": " + text.text);
            if (go.GetComponent<UnityEngine.UI.Image>() is UnityEngine.UI.Image image && image.sprite != null) lines.Add("image " + go.name + ": " + image.sprite.name);
            // A button is listed only while its collider is enabled, it is off layer 2 (Unity's
            // Ignore Raycast layer) and it carries a GazeButton.
            if (go.GetComponent<Collider>() is Collider collider && collider.enabled && go.layer != 2 && go.GetComponent<GazeButton>() != null) lines.Add("button " + go.name);
        }
        foreach (var group in DarkTonic.MasterAudio.MasterAudio.groups)
            lines.Add("sound " + group.Key + ": " + (group.Value.playing ? "playing" : "stopped") + ", volume " + group.Value.volume.ToString("0.00") + ", plays " + group.Value.plays);
        if (AudioSource.played.Count > 0) lines.Add("audio clips played: " + AudioSource.played.Count + ", last " + AudioSource.played.Last());
        // Line breaks in a label become spaces, so each label stays a single line for the diff in
        // Main.
        foreach (var label in GUI.labels) lines.Add("gui " + label.Replace('\n', ' '));
        foreach (var pref in PlayerPrefs.All) lines.Add("pref " + pref.Key + " = " + pref.Value);
        foreach (var app in Oculus.Platform.Application.launched) lines.Add("launched app " + app);
        if (OVRManager.quitConfirmations > 0) lines.Add("quit confirmations: " + OVRManager.quitConfirmations);
        return lines;
    }
}
