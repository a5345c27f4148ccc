using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>the achievement type
  ///</summary>
  public enum AchievementType
  {
    /// The achievement type was not set or is unknown.
    [Description("UNKNOWN")]
    Unknown,
    /// Simple achievements can be earned once.
    [Description("SIMPLE")]
    Simple,
    /// Bitfield achievements can be earned many times and are associated with a
    /// bitfield of a specified length.
    [Description("BITFIELD")]
    Bitfield,
    /// Count achievements can be earned many time   and are associated with a
    /// single count.
    [Description("COUNT")]
    Count,
  }
}
