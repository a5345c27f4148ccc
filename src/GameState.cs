/*
 * Holds the game's mode and switches it by enabling and disabling the SolitaireView, WinAnimation
 * and PredealAnimation components on the same object, and by sending the JesterPositionAnimator
 * singleton to a numbered waypoint. Idle runs only the predeal animation, a started or resumed
 * game runs only the view, and finishing runs only the win animation. Restarting turns all three
 * off, fades the screen and reloads the scene. Awake must have run before any Switch method is
 * called, because those methods use the components it caches.
 */
using UnityEngine;
using System.Collections;

public class GameState : MonoBehaviour
{
    private SolitaireView solitaireView;
    private WinAnimation  winAnimation;
    private PredealAnimation predealAnimation;

    private bool isPlaying;

    public bool ShowingPromotion { get; set; }

    /// <summary>
    /// Reports false while a promotion is shown even when a game is in progress, so gaze buttons
    /// that check it stop accepting input.
    /// </summary>
    public bool IsPlaying { get { return isPlaying && !ShowingPromotion; } }

    void Awake ()
    {
        solitaireView  = GetComponent<SolitaireView>();
        winAnimation   = GetComponent<WinAnimation>();
        predealAnimation  = GetComponent<PredealAnimation>();
    }
    
    public void SwitchToIdle ()
    {
        isPlaying = false;
        solitaireView.enabled = false;
        winAnimation.enabled  = false;
        predealAnimation.enabled = true;
        JesterPositionAnimator.instance.StartAnimation( 1 );
    }

    public void SwitchToStartedNewGame ()
    {
        JesterPositionAnimator.instance.StartAnimation( 2 );
        SetStartedState();
    }

    public void SwitchToResumedExistingGame()
    {
        EvbeDex.Tracking.Track("play_game_resume").Submit();
        
        // A resumed game jumps straight to waypoint 2, whereas a new game animates there.
        JesterPositionAnimator.instance.TeleportToWaypoint( 2 );
        SetStartedState();
    }

    void SetStartedState ()
    {
        isPlaying = true;
        solitaireView.enabled = true;
        winAnimation.enabled  = false;
        predealAnimation.enabled = false;
    }

    public void SwitchToFinished ()
    {
        isPlaying = false;
        solitaireView.enabled = false;
        winAnimation.enabled  = true;
        predealAnimation.enabled = false;
        JesterPositionAnimator.instance.StartAnimation( 3 );
    }

    public void SwitchToRestarting ()
    {
        isPlaying = false;
        solitaireView.enabled = false;
        winAnimation.enabled  = false;
        predealAnimation.enabled = false;

        StartCoroutine( RestartCoroutine() );
    }

    /// <summary>
    /// Every fader is told to fade out, and the loop yields one frame before each check, so the
    /// scene reloads only once every fader reports Done. With no faders the scene reloads at once.
    /// Reloading the active scene by name resets every object in it.
    /// </summary>
    IEnumerator RestartCoroutine ()
    {
        // Fade screen first:
        var faders = FindObjectsOfType<EvbeDex.Fader>();
        if (faders.Length > 0)
        {
            foreach (var fader in faders)
            {
                fader.FadeOut();
            }
            bool allFadersDone = false;
            do
            {
                yield return null;
                allFadersDone = true;
                for (int i = 0; i < faders.Length; i++)
                {
                    allFadersDone = allFadersDone && faders[i].Done;
                }
            } while (!allFadersDone);
        }
        
        UnityEngine.SceneManagement.SceneManager.LoadScene( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
    }
}
