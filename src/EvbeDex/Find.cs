/*
 * Lookups in a GameObject hierarchy: a descendant by name (inactive ones included), a component
 * on a child given by path, and a component that is added when missing.
 */
using UnityEngine;

namespace EvbeDex
{
  public static class Find
  {
    public static GameObject ChildByName(Component parent, string name)
    {
      return ChildByName(parent.transform, name);
    }

    public static GameObject ChildByName(Transform parent, string name)
    {
      foreach (Transform child in parent)
      {
        if (child.name == name)
        {
          return child.gameObject;
        }
        GameObject found = ChildByName(child, name);
        if (found != null)
        {
          return found;
        }
      }
      return null;
    }

    public static T ComponentOnChild<T>(Transform parent, string path) where T : Component
    {
      Transform child = parent.Find(path);
      return child == null ? null : child.GetComponent<T>();
    }

    public static T ComponentOrCreate<T>(GameObject gameObject) where T : Component
    {
      T component = gameObject.GetComponent<T>();
      return component != null ? component : gameObject.AddComponent<T>();
    }
  }
}
