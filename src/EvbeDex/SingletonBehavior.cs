/*
 * Base for a behaviour reached through a static Instance: the first instance to wake keeps it
 * until destroyed, and later ones see that Instance is not themselves.
 */
using UnityEngine;

namespace EvbeDex
{
  public class SingletonBehavior<T> : MonoBehaviour where T : SingletonBehavior<T>
  {
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
      if (Instance == null)
      {
        Instance = (T)this;
      }
    }
  }
}
