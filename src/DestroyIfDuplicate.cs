/*
 * Keeps at most one live GameObject per uniqueKey by recording keys in a static set and destroying
 * any later object whose key is already there.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DestroyIfDuplicate : MonoBehaviour
{

  static HashSet<string> existingObjects = new HashSet<string>();

  [SerializeField]
  [Tooltip("For keeping track of whether an object already exists. For one key, there will be only one game object")]
  private string uniqueKey = Guid.NewGuid().ToString();

  private bool isAllowedInstance;

  private void Awake()
  {
    isAllowedInstance = existingObjects.Add(uniqueKey);
    if (!isAllowedInstance)
    {
      Debug.LogFormat("Duplicate instance of {0} - destroying it", this);
      DestroyImmediate(this.gameObject);
    }
  }

  void OnDestroy()
  {
    // Only the kept instance frees its key, so destroying a duplicate leaves the key held by the
    // original.
    if (isAllowedInstance)
    {
      Debug.LogFormat("Removed the one and only instance of {0}", this);
      existingObjects.Remove(uniqueKey);
    }
  }

  public override string ToString()
  {
    return base.ToString() + " with key \"" + uniqueKey + "\"";
  }
}
