/*
 * Gaze button that undoes the last logged move and sinks briefly while doing it.
 */
using UnityEngine;
using System.Collections;

public class UndoButton : GazeButton
{

    SolitaireView gameView;
    GameState gameState;
    bool isPressed = false;
    GlowHandler glow;

    public Vector3 pressedOffset = new Vector3(0, -0.0065f, 0);

    public float pressTime = 0.5f;
    
    /// <summary>
    /// Uses whichever active SolitaireView and GameState FindObjectOfType returns first.
    /// </summary>
    public void Start()
    {
        gameView = FindObjectOfType<SolitaireView>();
        gameState = FindObjectOfType<GameState>();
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
        // Blocked while the press animation runs, outside play, and when the log is empty, which
        // keeps Undo from popping an empty log.
        return (!isPressed && gameState.IsPlaying && gameView.CanUndo());
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        // StartCoroutine runs the press up to its first wait at once, so the button has already
        // sunk when Undo runs in this same call.
        SoundManager.instance.PlayUndo();
        StartCoroutine(AnimatePress());
        gameView.Undo();
        return PostSelectAction.Restart;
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
