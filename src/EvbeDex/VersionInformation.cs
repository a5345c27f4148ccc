/*
 * The application version, as RGVersion holds it.
 */
namespace EvbeDex
{
  public static class VersionInformation
  {
    public const string Version = RGVersion.VERSION;
  }
}
