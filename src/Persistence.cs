/*
 * Saves an in-progress game and its move log to PlayerPrefs and restores them at startup. Start
 * loads once and then tells GameState either to go idle or to resume. Pausing, quitting and
 * destruction each trigger a save, but saving does nothing until loading has finished. When no
 * game is being played, empty strings are saved, and the next load reads them as no game. The last
 * saved or loaded strings are kept so that an unchanged state is not written again.
 */
using UnityEngine;
using System;

public class Persistence : MonoBehaviour
{
    private SolitaireView solitaireView;
    private DeckView deckView;
    private GameState gameState;
    private bool hasLoaded;

    // used to know when we should skip saving ...
    // ... but it's not used consistently throughout the existing code so use sparingly
    private string knownSavedState;
    private string knownSavedLog;

    void Awake()
    {
        solitaireView = GetComponent<SolitaireView>();
        deckView = GetComponent<DeckView>();
        gameState = GetComponent<GameState>();
    }

    void Start()
    {
        Load();
    }

    void OnApplicationPause()
    {
        Save();
    }

    void OnDestroy()
    {
        Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void Save()
    {
        // Don't save the game state until we've loaded, because
        // game state changes due to loading could cause us to
        // save a game state we don't want!
        if (!hasLoaded)
        {
            return;
        }

        string newGameState;
        string newLog;

        // IsPlaying is also false while a promotion is shown, so a save at that moment writes
        // empty strings, just as it does for the idle scene.
        if (gameState.IsPlaying)
        {
            SolitaireGame game = solitaireView.SolitaireGame;
            newGameState = game.Serialize();
            newLog = solitaireView.GameLog.Serialize();
        }
        else
        {
            // Save empty string for log and state, meaning: no progress!
            // That is, restoring the idle scene.
            // This is the same as when no game has been played yet.
            newGameState = string.Empty;
            newLog = string.Empty;
        }

        // do an optimization to not update if the game log hasn't changed
        if (newGameState == knownSavedState && newLog == knownSavedLog)
        {
            EvbeDex.Log.Message("Not saving game");
            return;
        }
        
        // Both keys are written together and flushed with PlayerPrefs.Save, so a later Load sees a
        // game and log that match.
        PlayerPrefs.SetString("game", newGameState);
        PlayerPrefs.SetString("log", newLog);
        PlayerPrefs.Save();

        knownSavedState = newGameState;
        knownSavedLog = newLog;

    }


    void Load()
    {
        SolitaireGame game;
        GameLog log = null;

        // GetString returns an empty string for a key that was never set, so a fresh install takes
        // the same path as a saved idle state.
        string serializedState = PlayerPrefs.GetString("game");
        string serializedLog = PlayerPrefs.GetString("log");


        if (serializedState == string.Empty)
        {
            EvbeDex.Log.Message("Not restoring game, or app just installed (new user)");
            game = null;
        }
        else
        {
            try
            {
                game = SolitaireGame.Deserialize(deckView.Deck, serializedState);
                // Recorded only after a successful parse, so Save compares against what is
                // actually stored.
                knownSavedState = serializedState;
            }
            catch (Exception exception)
            {
                Debug.LogError("Persistence: Failed to deserialize game state " + serializedState + ": " + exception);
                game = null;
            }
            
            try
            {
                // The log is parsed even when the game failed to parse, and a log failure also
                // clears game. A game is therefore resumed only when both strings parse, and a
                // resumed game always comes with a non-null log.
                log = GameLog.Deserialize(deckView.Deck, serializedLog);
                knownSavedLog = serializedLog;
            }
            catch (Exception exception)
            {
                Debug.LogError("Persistence: Failed to deserialize game log " + serializedLog + ": " + exception);
                game = null;
            }
        }

        if (game == null)
        {
            // We are starting fresh.
            gameState.SwitchToIdle();
        }
        else
        {
            // We restored the game
            solitaireView.ResumeGame(game, log);
            // ResumeGame runs first so that the view holds the game before GameState enables it.
            gameState.SwitchToResumedExistingGame();
        }

        // Set only at the end, so Save stays a no-op until the restored or idle state is in place.
        hasLoaded = true;
    }
}
