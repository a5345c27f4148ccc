/*
 * Account kind whose Description names match the strings in its summary; Unknown is 0, so an unset
 * field reads as Unknown.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>
  ///Describes the type of account.
  ///- Oculus accounts will have OCULUS or UNKNOWN type.
  ///- Facebook Gameroom accounts will have FACEBOOK_GAMEROOM type only when running in a Gameroom context.
  ///</summary>
  public enum SdkAccountType
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("OCULUS")]
    Oculus,
    [Description("FACEBOOK_GAMEROOM")]
    FacebookGameroom,
  }
}
