/*
 * Who may watch a livestream; Unknown comes first, so an unset value reads as Unknown.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary> the audience
  ///</summary>
  public enum LivestreamingAudience
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("PUBLIC")]
    Public,
    [Description("FRIENDS")]
    Friends,
    [Description("ONLY_ME")]
    OnlyMe,
  }
}
