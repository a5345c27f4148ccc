/*
 * Room membership lock state: unknown, locked or unlocked.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum RoomMembershipLockStatus
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("LOCK")]
    Lock,
    [Description("UNLOCK")]
    Unlock,
  }
}
