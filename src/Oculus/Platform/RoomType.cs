/*
 * Kinds of room: matchmaking, moderated, private or solo, with Unknown as value 0.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>the room type
  ///</summary>
  public enum RoomType
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("MATCHMAKING")]
    Matchmaking,
    [Description("MODERATED")]
    Moderated,
    [Description("PRIVATE")]
    Private,
    [Description("SOLO")]
    Solo,
  }
}
