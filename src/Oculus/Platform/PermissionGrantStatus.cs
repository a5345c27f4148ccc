/*
 * Outcome of a permission request: unknown, granted, denied or blocked, with Unknown as the
 * default 0.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>the result of the permission
  ///</summary>
  public enum PermissionGrantStatus
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("GRANTED")]
    Granted,
    [Description("DENIED")]
    Denied,
    [Description("BLOCKED")]
    Blocked,
  }
}
