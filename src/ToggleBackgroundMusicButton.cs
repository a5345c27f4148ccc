/*
 * Gaze radio button that turns the shared SoundManager's background music on or off, lights a
 * radio lamp while music plays and sinks briefly when pressed. A press coroutine blocks
 * reselection until the button is back in place.
 */
using UnityEngine;
using System.Collections;


public class ToggleBackgroundMusicButton : GazeButton
{

	public SpriteRenderer radioLight;

    public Vector3 pressedOffset = new Vector3(0, 0, -0.0065f);

    public float pressTime = 0.5f;

    SolitaireView gameView;
    GameState gameState;
    bool isPressed = false;

    SoundManager soundManager;

    GlowHandler glow;
    
    public override bool IsSelectable(GameObject obj)
    {
        return !isPressed;
    }

    /// <summary>
    /// Only lights the lamp when music is already playing; otherwise the lamp keeps its state from
    /// the scene.
    /// </summary>
    void Start()
    {
        soundManager = SoundManager.instance;

        if (soundManager.BackgroundMusicIsPlaying)
        {
            radioLight.enabled = true;
        }



        glow = GetComponentInChildren<GlowHandler>();
    }

    public override void OnStartGaze()
    {
        if (glow)
        {
            glow.ShowGlow();
        }
    }

    public override void OnStopGaze()
    {
        if (glow)
        {
            glow.HideGlow();
        }
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        SoundManager manager = SoundManager.instance;

        // In both branches the song name is read while music is playing: before stopping it and
        // after starting it.
        if (manager.BackgroundMusicIsPlaying)
        {
            EvbeDex.Tracking.Track("nav_music_disable")
                .AddParameter("song", manager.GetCurrentlyPlayingSongForTracking())
                .Submit();
            manager.StopBackgroundMusic();
            radioLight.enabled = false;
        }
        else
        {
            manager.StartBackgroundMusic();
            EvbeDex.Tracking.Track("nav_music_enable")
                .AddParameter("song", manager.GetCurrentlyPlayingSongForTracking())
                .Submit();
            radioLight.enabled = true;
        }
        manager.PlayRadioButtonPress();
        StartCoroutine(AnimatePress());
        return PostSelectAction.WaitForLookAway;
    }

    /// <summary>
    /// Offsets the local position for pressTime seconds, then restores the stored position;
    /// isPressed keeps IsSelectable false during that time.
    /// </summary>
    IEnumerator AnimatePress()
    {
        isPressed = true;

        Vector3 originalPosition = gameObject.transform.localPosition;
        gameObject.transform.localPosition += pressedOffset;

        yield return new WaitForSeconds(pressTime);

        gameObject.transform.localPosition = originalPosition;
        isPressed = false;
    }

}
