/*
 * Stat-change approach, with upper-case names in Description attributes; Unknown is 0, so an unset
 * value reads as Unknown.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>
  ///How the stat will change over time.
  ///`UNKNOWN`: indicate error or not specified.
  ///`TRAILING`: the stat is mostly static over time (average skill, xp, etc...)
  ///`SWINGY`: the stat will need to be constantly updated (ping, win streak, etc...)
  ///</summary>
  public enum MatchmakingStatApproach
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("TRAILING")]
    Trailing,
    [Description("SWINGY")]
    Swingy,
  }
}
