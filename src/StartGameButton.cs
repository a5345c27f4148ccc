/*
 * Gaze button that starts a new random game: its glow follows the gaze, selection is blocked while
 * GameState shows a promotion, and selecting deals a fresh game, switches GameState to a new game
 * and returns Restart.
 */
using UnityEngine;

public class StartGameButton : GazeButton
{
    
    GameState gameState;
    
    
    GlowHandler glow;

    void Start()
    {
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
        return !gameState.ShowingPromotion;
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        GetComponentInParent<SolitaireView>().StartRandomGame();
        GetComponentInParent<GameState>().SwitchToStartedNewGame();
        return PostSelectAction.Restart;
    }

}
