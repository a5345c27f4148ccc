/*
 * Ways the app can be launched, each tagged through a Description attribute with its upper-case
 * name.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary> the launch method
  ///</summary>
  public enum LaunchType
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("NORMAL")]
    Normal,
    [Description("INVITE")]
    Invite,
    [Description("COORDINATED")]
    Coordinated,
    [Description("DEEPLINK")]
    Deeplink,
  }
}
