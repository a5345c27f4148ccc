/*
 * Audio clips generated in code.
 */
using UnityEngine;

namespace EvbeDex
{
  public static class SynthesizedAudio
  {
    const int sampleRate = 44100;

    /// <summary>
    /// A mono sine tone of aFrequency Hz lasting aLength seconds, whose volume falls linearly to
    /// silence over its last aFadeOut seconds.
    /// </summary>
    public static AudioClip GenerateSineBeep(float aFrequency, float aLength, float aFadeOut)
    {
      int sampleCount = Mathf.CeilToInt(sampleRate * aLength);
      int fadeSamples = Mathf.CeilToInt(sampleRate * aFadeOut);
      float[] samples = new float[sampleCount];
      for (int i = 0; i < sampleCount; i++)
      {
        float volume = Mathf.Min(1f, (sampleCount - i) / (float)Mathf.Max(1, fadeSamples));
        samples[i] = volume * Mathf.Sin(2f * Mathf.PI * aFrequency * i / sampleRate);
      }
      AudioClip clip = AudioClip.Create("SineBeep" + aFrequency, sampleCount, 1, sampleRate, false);
      clip.SetData(samples, 0);
      return clip;
    }
  }
}
