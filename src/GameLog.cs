/*
 * Undo history: a stack of serialized game states, which is itself stored as one ';'-joined
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// This class keeps track of only those states that can be immediately
/// returned to, that is, just the most primitive undo functionality.
/// </summary>
public class GameLog
{

    private Deck deck;
    Stack<string> previousStates = new Stack<string>();

    public GameLog(Deck deck)
    {
        this.deck = deck;
    }

    public static GameLog Deserialize(Deck deck, string data)
    {
        var instance = new GameLog(deck);
        if (data == String.Empty) return instance;
        // Stack(items) pushes in array order, so the last saved entry becomes the top and the
        // round trip with Serialize keeps the order; a state containing ';' would split into extra
        // entries.
        var items = data.Split(new char[] { ';' });
        instance.previousStates = new Stack<string>(items);
        return instance;
    }

    public string Serialize()
    {
        return string.Join(";", this.previousStates.Reverse().ToArray());
    }


    public void PushState(SolitaireGame game)
    {
        this.previousStates.Push(game.Serialize());
    }

    public bool IsEmpty()
    {
        return this.previousStates.Count == 0;
    }

    public SolitaireGame PopState()
    {
        // Throws on an empty log, so check IsEmpty first.
        var stateString = this.previousStates.Pop();
        return SolitaireGame.Deserialize(this.deck, stateString);
    }

}
