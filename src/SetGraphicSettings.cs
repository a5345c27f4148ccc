/*
 * On Awake, sets 4x anti-aliasing and an XR eye texture resolution scale of 2.0.
 */
using UnityEngine.XR;

public class SetGraphicSettings : UnityEngine.MonoBehaviour
{
    private void Awake()
    {
        UnityEngine.QualitySettings.antiAliasing = 4;
        XRSettings.eyeTextureResolutionScale = 2.0f;
    }
}
