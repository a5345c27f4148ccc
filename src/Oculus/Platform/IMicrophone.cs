/*
 * Microphone capture interface: start, stop, and poll captured samples as a float array.
 */
namespace Oculus.Platform {
  public interface IMicrophone {
    void Start();
    void Stop();
    float[] Update();
  }
}
