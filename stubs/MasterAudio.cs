/*
 * Stand-in for the DarkTonic Master Audio plug-in (not served by any registry here): the static
 * calls SoundManager makes, keeping per-group state (playing, volume, play count, fades reached
 * over time) that the host can print. No sound is made.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
  public class MasterAudio : MonoBehaviour
  {
    public class Group
    {
      public bool playing;
      public int plays;
      float from = 1, to = 1, fadeStart, fadeTime;
      bool stopAfterFade;
      public float volume
      {
        get
        {
          float t = fadeTime <= 0 ? 1 : Mathf.Clamp01((Time.time - fadeStart) / fadeTime);
          if (t >= 1 && stopAfterFade) { playing = false; stopAfterFade = false; }
          return from + (to - from) * t;
        }
      }
      internal void Fade(float target, float time, bool stop)
      {
        from = volume; to = target; fadeStart = Time.time; fadeTime = time; stopAfterFade = stop;
      }
      public override string ToString() => (playing ? "playing" : "stopped") + " volume " + volume.ToString("F2") + " plays " + plays;
    }

    public static readonly Dictionary<string, Group> groups = new Dictionary<string, Group>();
    static Group Get(string name)
    {
      if (!groups.TryGetValue(name, out var g)) groups[name] = g = new Group();
      return g;
    }

    public static void PlaySound(string sType) { var g = Get(sType); g.playing = true; g.plays++; }
    public static void PlaySound3DAtTransform(string sType, Transform sourceTrans) => PlaySound(sType);
    public static void StopAllOfSound(string sType) => Get(sType).playing = false;
    public static void FadeOutAllOfSound(string sType, float fadeTime) => Get(sType).Fade(0, fadeTime, true);
    public static void SetGroupVolume(string sType, float volumeLevel) => Get(sType).Fade(volumeLevel, 0, false);
    public static void FadeSoundGroupToVolume(string sType, float newVolume, float fadeTime) => Get(sType).Fade(newVolume, fadeTime, false);
  }
}
