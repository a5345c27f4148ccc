/*
 * Result of a media share: unknown, shared or canceled, each tagged with its upper-case name.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>the result of the sharing operation
  ///</summary>
  public enum ShareMediaStatus
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("SHARED")]
    Shared,
    [Description("CANCELED")]
    Canceled,
  }
}
