/*
 * Shared card-game types: a card location given as texture coordinates, world position and surface
 * normal, plus the suit enum and jester animation indices with -1 for none.
 */
using UnityEngine;


public struct CardPosition {
  public Vector2 uv;
  public Vector3 world;
  public Vector3 normal;
}

public enum CardSuit {
  Diamonds = 1, Hearts = 2, Clubs = 0, Spades = 3
}

public enum JesterAnimationIndex {
  NullAnimation = -1,
  FloatAnimation = 0,
  IdleSittingAnimation = 1,
  IdleAndPoint = 2,
  JumpFromDeck = 3,
  Intro = 4,
  InteractAnimation = 5,
  Winning = 6
}
