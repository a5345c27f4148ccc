/*
 * Shows a numbered slate on screen for marking video recordings. The visibility key toggles a thin
 * strip showing the slate number. The slate key plays a one-second beep at 1000 Hz and shows a
 * large panel with the number, frame count and clock time for 150 frames, after which the number
 * advances and is saved to PlayerPrefs.
 */
using UnityEngine;
using System;

namespace EvbeDex
{
  public class VideoSlate : MonoBehaviour
  {
    public KeyCode visibilityKey = KeyCode.S;
    public KeyCode slateKey = KeyCode.G;

    private int framesLeft;
    private Texture2D bgTexture;
    private GUIStyle guiStyle = new GUIStyle();
    private bool showSlateNumber;
    /// <summary>
    /// Persisted under slateNumber, so numbering continues across sessions.
    /// </summary>
    private int slateNumber = 1;
    private AudioSource audioSource;

    void Awake()
    {
      bgTexture = new Texture2D(1, 1);
      bgTexture.SetPixel(0, 0, new Color(255, 255, 255));
      bgTexture.Apply();
      guiStyle.normal.background = bgTexture;
      slateNumber = PlayerPrefs.GetInt("slateNumber", 1);
      audioSource = gameObject.AddComponent<AudioSource>();
      audioSource.spatialBlend = 0;
      audioSource.clip = SynthesizedAudio.GenerateSineBeep(aFrequency: 1000, aLength: 1, aFadeOut: 0.25f);
    }

    void Update()
    {
      if (Input.GetKeyDown(this.visibilityKey))
      {
        showSlateNumber = !showSlateNumber;
      }

      if (Input.GetKeyDown(this.slateKey))
      {
        audioSource.Play();
        // Pressing the key again during a slate restarts the 150-frame count without advancing the
        // number.
        framesLeft = 150;
      }
      else if (framesLeft > 0)
      {
        // On the frame the count reaches zero, the slate closes, the strip is hidden and the next
        // number is stored.
        if (--framesLeft == 0)
        {
          showSlateNumber = false;
          ++slateNumber;
          PlayerPrefs.SetInt("slateNumber", slateNumber);
          PlayerPrefs.Save();
        }
      }
    }

    void OnGUI()
    {
      var showingSlate = framesLeft > 0;

      if (!showingSlate && !showSlateNumber)
        return;

      guiStyle.fontSize = 100;
      guiStyle.normal.textColor = new Color(0.0f, 0.0f, 0.0f);
      guiStyle.alignment = TextAnchor.MiddleCenter;
      guiStyle.normal.background = bgTexture;
      guiStyle.normal.textColor = Color.black;
      Rect rect;
      var text = "Slate " + slateNumber;
      if (showingSlate)
      {
        // On a 1080-pixel-high screen this panel starts at y 270 and is 540 high, while the strip
        // starts at y 486 and is 108 high.
        rect = new Rect(0, Screen.height * 0.25f, Screen.width, Screen.height * 0.5f);
        text += "\nFrame " + Time.frameCount + "\n" + DateTime.Now.ToString("HH:mm:ss");
      }
      else
      {
        rect = new Rect(0, Screen.height * 0.45f, Screen.width, Screen.height * 0.1f);
      }
      GUI.Label(rect, text, guiStyle);
    }
  }
}
