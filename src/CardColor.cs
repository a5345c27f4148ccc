/// <summary>
/// Card colour with explicit values 1 and 2, so the default value 0 matches no member.
/// </summary>
public enum CardColor {
  Black = 1, Red = 2
}
