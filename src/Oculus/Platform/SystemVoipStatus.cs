/*
 * System VoIP states, each carrying its upper-case name in a Description attribute. Values follow
 * declaration order: Unknown 0, Unavailable 1, Suppressed 2, Active 3.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary> used to indicate the status of the system level VoIP in a multi-app,
  ///multi-process VoIP environment. Only one process in that environment
  ///may use the system VoIP at any given time. Once a process has allocated
  ///the system VoIP, that process can safely make a call, upload diagnostics,
  ///send recordings, and register for push notification (respectively) with that
  ///allocation flag. Notifications to VoIP status transitions should be handled
  ///to enable or disable application features for which the system VoIP is needed.
  ///</summary>
  public enum SystemVoipStatus
  {
    /// <summary>
    /// Unknown is first, so an unset field reads as Unknown rather than any real status.
    /// </summary>
    [Description("UNKNOWN")]
    Unknown,
    /// Not currently applicable. Future versions might support this.
    [Description("UNAVAILABLE")]
    Unavailable,
    /// This means the system VoIP thread is not presently running because the
    /// running application has not tried to allocate it, which it can
    /// do whenever it wants to use the system VoIP resource.
    [Description("SUPPRESSED")]
    Suppressed,
    /// This means the system VoIP thread is running and calls are possible.
    [Description("ACTIVE")]
    Active,
  }
}
