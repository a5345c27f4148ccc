/*
 * Easing curves for animations.
 */
using UnityEngine;

namespace EvbeDex
{
  public static class Interpolation
  {
    /// <summary>
    /// Smoothstep applied depth times to the progress clamped to 0..1; each pass flattens the
    /// start and the end further, and a depth of 0 leaves the progress linear.
    /// </summary>
    public static float EaseInEaseOut(float progress, int depth)
    {
      float t = Mathf.Clamp01(progress);
      for (int i = 0; i < depth; i++)
      {
        t = t * t * (3f - 2f * t);
      }
      return t;
    }
  }
}
