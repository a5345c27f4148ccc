/*
 * Leaderboard row filter: none, friends only, or unknown.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>the filter type
  ///</summary>
  public enum LeaderboardFilterType
  {
    [Description("NONE")]
    None,
    [Description("FRIENDS")]
    Friends,
    [Description("UNKNOWN")]
    Unknown,
  }
}
