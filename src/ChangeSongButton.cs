/*
 * A gaze button that glows while looked at, sinks by pressedOffset for pressTime when selected,
 * and skips to the next song if music is playing, reporting the new song to analytics. It cannot
 * be selected again until the press animation ends.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections;


public class ChangeSongButton : GazeButton  {

	SolitaireView gameView;
	GameState gameState;
	bool isPressed;

	public Vector3 pressedOffset = new Vector3(0, 0, -0.0065f);
	public float pressTime = 0.5f;

	GlowHandler glow;

	void Start()
	{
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

    public override bool IsSelectable(GameObject obj)
    {
    	return !isPressed;
    }

    public override PostSelectAction OnSelect(GameObject obj)  {

    	SoundManager.instance.PlayRadioButtonPress();

    	StartCoroutine(AnimatePress());

		SoundManager soundManager = SoundManager.instance;
    	if (soundManager.BackgroundMusicIsPlaying )
    	{
			// StartCoroutine runs the fade coroutine up to its first yield, and by that point the
			// new index is saved, so the tracked song is the new one.
			soundManager.PlayNextBackgroundMusic();
			EvbeDex.Tracking.Track("nav_music_change")
				.AddParameter("song", soundManager.GetCurrentlyPlayingSongForTracking())
				.Submit();
    	}

        return PostSelectAction.WaitForLookAway;
    }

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
