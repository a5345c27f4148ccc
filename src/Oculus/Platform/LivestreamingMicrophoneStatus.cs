/*
 * Livestream microphone state; Unknown is first, so it is the default value 0.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary> the microphone status
  ///</summary>
  public enum LivestreamingMicrophoneStatus
  {
    [Description("UNKNOWN")]
    Unknown,
    [Description("MICROPHONE_ON")]
    MicrophoneOn,
    [Description("MICROPHONE_OFF")]
    MicrophoneOff,
  }
}
