/*
 * Fades the alpha of a set of sprite renderers, each frame, toward a glow target that ShowGlow and
 * HideGlow set. Renderers left empty in the inspector are taken from the children, and if none are
 * found the component disables itself.
 */
using UnityEngine;

public class GlowHandler : MonoBehaviour
{
    public SpriteRenderer[] renderers;
    private float glowAlpha;
    public float targetAlpha = 1.0f;
    public float lerpSpeed = 10.0f;

    void Awake ()
    {
        if (renderers.Length <= 0)
        {
            renderers = GetComponentsInChildren<SpriteRenderer>();
            if (renderers.Length <= 0)
            {
                enabled = false;
            }
        }
    }

    void Update ()
    {
        foreach (SpriteRenderer renderer in renderers)
        {
            Color color = renderer.color;
            // Each frame closes a share of the remaining gap. With lerpSpeed 10 and deltaTime
            // 0.016 it covers 16% of the gap, so the fade eases out rather than ending at a fixed
            // time.
            color.a = Mathf.Lerp( color.a, glowAlpha, Time.deltaTime * lerpSpeed );
            renderer.color = color;
        }
    }

    public void ShowGlow( )
    {
        glowAlpha = targetAlpha;
    }

    public void HideGlow ()
    {
        glowAlpha = 0.0f;
    }
}
