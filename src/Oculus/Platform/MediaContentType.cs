/*
 * Media content kind; Photo is the only value defined besides Unknown.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>the content type
  ///</summary>
  public enum MediaContentType
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("PHOTO")]
    Photo,
  }
}
