/*
 * Informational log messages.
 */
using UnityEngine;

namespace EvbeDex
{
  public static class Log
  {
    /// <summary>
    /// Passes the text unchanged to Unity's Debug.Log, at the ordinary informational level.
    /// </summary>
    public static void Message(string message)
    {
      Debug.Log(message);
    }
  }
}
