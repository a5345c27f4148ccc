/*
 * Gaze toggle for the stored one- or three-card draw preference, present only before play begins.
 * Start sets the idle animation that matches the preference. Each selection plays the transition
 * away from the current mode, flips the preference and tracks the new mode name. Update destroys
 * the button as soon as GameState reports play.
 */
using UnityEngine;

public class ThreeCardDrawButton : GazeButton
{

    GameState gameState;
    Animator animator;
    
    GlowHandler glow;


    public void Start()
    {
        gameState = GetComponentInParent<GameState>();
        animator = GetComponent<Animator>();

        if (SolitaireView.ShouldStartGameWithThreeCardDraw)
        {
            animator.SetTrigger("SpreadIdle");
        }
        else
        {
            animator.SetTrigger("AlignedIdle");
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

    void Update()
    {
        if (gameState.IsPlaying)
        {
            Destroy(gameObject);
        }
    }

    public override bool IsSelectable(GameObject obj)
    {
        return (!gameState.IsPlaying && !CardView.CardsAreBeingAnimated());
    }

    public override PostSelectAction OnSelect(GameObject obj)
    {
        GetComponentInParent<SoundManager>().PlayAmountOfCardsToDrawSwitch();
        // The trigger is chosen from the old value, before it is flipped below: three-card draw
        // plays Align and one-card draw plays Spread.
        if (SolitaireView.ShouldStartGameWithThreeCardDraw)
        {
            animator.SetTrigger("Align");
        }
        else
        {
            animator.SetTrigger("Spread");
        }

        // StartRandomGame reads this value, so it sets the draw amount of the next dealt game.
        SolitaireView.ShouldStartGameWithThreeCardDraw = !SolitaireView.ShouldStartGameWithThreeCardDraw;
        EvbeDex.Tracking.Track("nav_game_mode_change")
            .AddParameter("game_mode", SolitaireView.GameModeName)
            .Submit();
        return PostSelectAction.WaitForLookAway;
    }
}
