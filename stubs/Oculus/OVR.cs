/*
 * Stand-in for the Oculus SDK's runtime (not served by any registry here): OVRInput,
 * OVRManager and OVRTrackedRemote with the members CrosshairTimer uses, and Oculus.Platform's
 * Core, Entitlements, Request, Message and Application. No headset or platform service is on this
 * machine: the host sets the controller state, platform answers arrive on the next frame, and the
 * entitlement check always answers with an error, so the licence check stays in force.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class OVRInput
{
  [Flags]
  public enum Controller { None = 0, LTouch = 1, RTouch = 2, LTrackedRemote = 0x01000000, RTrackedRemote = 0x02000000, Active = unchecked((int)0x80000000) }
  public enum Button { PrimaryIndexTrigger = 0x00002000, Back = 0x00200000 }
  public enum Handedness { Unsupported = 0, LeftHanded = 1, RightHanded = 2 }

  /// <summary>Controller state the host sets: which are connected, the dominant hand, presses.</summary>
  public static Controller connected = Controller.None;
  public static Handedness dominantHand = Handedness.RightHanded;
  static readonly HashSet<Button> down = new HashSet<Button>();
  public static void PressButton(Button button) => down.Add(button);
  internal static void EndFrame() => down.Clear();

  public static Handedness GetDominantHand() => dominantHand;
  public static bool IsControllerConnected(Controller controller) => (connected & controller) != 0;
  public static bool GetDown(Button button, Controller controller) => connected != Controller.None && down.Contains(button);
}

public class OVRManager : MonoBehaviour
{
  /// <summary>How often the platform's quit confirmation was asked for.</summary>
  public static int quitConfirmations;
  public static void PlatformUIConfirmQuit() => quitConfirmations++;
}

public class OVRTrackedRemote : MonoBehaviour
{
  public LineRenderer lineRenderer;
}

namespace Oculus.Platform.Models
{
  public class Error
  {
    public int Code { get; internal set; }
    public int HttpCode { get; internal set; }
    public string Message { get; internal set; }
  }
}

namespace Oculus.Platform
{
  using Oculus.Platform.Models;

  public class Message
  {
    public delegate void Callback(Message message);
    readonly Error error;
    internal Message(Error error) { this.error = error; }
    public bool IsError => error != null;
    public Error GetError() => error;
  }

  public class Request
  {
    readonly Message answer;
    internal Request(Message answer) { this.answer = answer; }
    public Request OnComplete(Message.Callback callback)
    {
      Engine.Post(() => callback(answer));
      return this;
    }
  }

  public class ApplicationOptions { }

  public static class Core
  {
    public static Request AsyncInitialize(string appId = null) => new Request(new Message(null));
  }

  public static class Entitlements
  {
    public static Request IsUserEntitledToApplication() =>
      new Request(new Message(new Error { Code = 1, HttpCode = 0, Message = "No entitlement: this machine has no platform service" }));
  }

  public static class Application
  {
    /// <summary>Apps asked to launch, so the host can print them.</summary>
    public static readonly List<ulong> launched = new List<ulong>();
    public static Request LaunchOtherApp(ulong appID, ApplicationOptions deeplink_options = null)
    {
      launched.Add(appID);
      return new Request(new Message(null));
    }
  }
}
