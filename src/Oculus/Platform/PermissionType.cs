/*
 * Permissions that can be requested: microphone or writing external storage, plus Unknown.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>the permission to request
  ///</summary>
  public enum PermissionType
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("MICROPHONE")]
    Microphone,
    [Description("WRITE_EXTERNAL_STORAGE")]
    WriteExternalStorage,
  }
}
