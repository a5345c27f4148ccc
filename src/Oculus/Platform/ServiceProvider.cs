/*
 * External service providers known to the platform, each mapped to its upper-case name by a
 * Description attribute; Unknown is 0.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary> the provider type
  ///</summary>
  public enum ServiceProvider
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("DROPBOX")]
    Dropbox,
    [Description("FACEBOOK")]
    Facebook,
    [Description("GOOGLE")]
    Google,
    [Description("INSTAGRAM")]
    Instagram,
    [Description("REMOTE_MEDIA")]
    RemoteMedia,
  }
}
