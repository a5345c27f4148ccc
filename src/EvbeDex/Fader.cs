/*
 * Full-view fade. Each scene starts black and fades in; FadeOut goes back to black. The alpha moves
 * toward its target over fadeTime seconds, is written into the renderer's material colour when
 * there is one, and Done reports that the target has been reached.
 */
using UnityEngine;

namespace EvbeDex
{
  public class Fader : MonoBehaviour
  {
    public float fadeTime = 0.5f;

    private float alpha = 1f;
    private float targetAlpha = 1f;

    public float Alpha { get { return alpha; } }
    public bool Done { get { return alpha == targetAlpha; } }

    private void Start()
    {
      FadeIn();
    }

    public void FadeIn()
    {
      targetAlpha = 0f;
    }

    public void FadeOut()
    {
      targetAlpha = 1f;
    }

    private void Update()
    {
      float step = fadeTime > 0f ? Time.deltaTime / fadeTime : 1f;
      alpha = targetAlpha > alpha ? Mathf.Min(targetAlpha, alpha + step) : Mathf.Max(targetAlpha, alpha - step);
      Renderer fadeRenderer = GetComponent<Renderer>();
      if (fadeRenderer != null)
      {
        Color color = fadeRenderer.material.color;
        color.a = alpha;
        fadeRenderer.material.color = color;
      }
    }
  }
}
