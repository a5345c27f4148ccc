/*
 * A gaze button that restarts the game. It glows while looked at, accepts selection only during
 * play when no card animation is running, and when selected plays a sound, records the reset and
 * tells GameState to restart.
 */
using System;
using UnityEngine;

public class RestartButton : GazeButton
{
	private GameState      gameState;
	private GlowHandler    glow;
	public Vector3 pressedOffset = new Vector3(0.0f, -0.0065f, 0.0f);

    public void Start ()
	{
        // Found anywhere in the scene, rather than among the parents.
        gameState   = UnityEngine.Object.FindObjectOfType<GameState>();
		// The glow is optional, and the gaze handlers check it for null.
		glow        = GetComponentInChildren<GlowHandler>();
    }

    public override void OnStartGaze()
    {
        if (glow)
        {
            glow.ShowGlow();
        }
    }

    public override void OnStopGaze ()
	{
        if (glow)
        {
            glow.HideGlow();
        }		
	}
	
	public override bool IsSelectable(UnityEngine.GameObject obj)
	{
		return gameState.IsPlaying && !CardView.CardsAreBeingAnimated();
	}

	/// <summary>
	/// Handle being selected.
	/// </summary>
	public override PostSelectAction OnSelect( GameObject obj )
	{
		// Visual feedback: "Press" the button
		gameObject.transform.localPosition += pressedOffset;
        SoundManager.instance.PlayRestart();
        // The press offset is not undone here, because switching to restarting reloads the scene,
        // which resets the button.
        Restart();
		// Block whatever button follows the game restarting. Just sits and waits:
		return PostSelectAction.WaitForLookAway;
	}
	
	void Restart()
	{
	    SolitaireTracking.TrackResetGame();
		// SwitchToRestarting sets isPlaying to false, so IsSelectable refuses further presses
		// while the fade runs.
		gameState.SwitchToRestarting();
	}
}
