/// <summary>
/// Holds the application version string as a compile-time constant; being abstract, the class
/// cannot be instantiated.
/// </summary>
public abstract class RGVersion {

  // A string of major.minor, or major.minor.incremental format.
  public const string VERSION = "1.4.59895";

}
