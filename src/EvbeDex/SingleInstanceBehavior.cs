/*
 * Base for a behaviour of which one instance runs at a time: a second instance that wakes while
 * the first still lives is destroyed.
 */
using UnityEngine;

namespace EvbeDex
{
  public class SingleInstanceBehavior<T> : MonoBehaviour where T : SingleInstanceBehavior<T>
  {
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
      if (Instance != null && Instance != this)
      {
        Debug.LogWarning("Second instance of " + typeof(T).Name + " - destroying it");
        Destroy(this);
        return;
      }
      Instance = (T)this;
    }
  }
}
