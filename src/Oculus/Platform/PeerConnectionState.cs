/*
 * Peer connection states: unknown, connected, timed out or closed, each tagged with its upper-case
 * name.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>the connection state type
  ///</summary>
  public enum PeerConnectionState
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("CONNECTED")]
    Connected,
    [Description("TIMEOUT")]
    Timeout,
    [Description("CLOSED")]
    Closed,
  }
}
