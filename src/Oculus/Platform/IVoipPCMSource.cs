/*
 * Interface for a voice PCM source that fills a caller's buffer, takes a sender ID and reports its
 * buffered size.
 */
using System;

namespace Oculus.Platform {
  public interface IVoipPCMSource {
    int GetPCM( float[] dest , int length );
    void SetSenderID( UInt64 senderID );
    void Update();
    int PeekSizeElements();
  }

}
