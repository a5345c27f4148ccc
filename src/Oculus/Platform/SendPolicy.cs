/*
 * Message send policy; Unreliable comes first, so it is the default 0, and Unknown is last.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>Represents send policy type
  ///</summary>
  public enum SendPolicy
  {
    [Description("UNRELIABLE")]
    Unreliable,
    [Description("RELIABLE")]
    Reliable,
    [Description("UNKNOWN")]
    Unknown,
  }
}
