/*
 * Declares a delegate for fix methods taking an object, a last-in-set flag and a selected index.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.OVR.Scripts
{
  public delegate void FixMethodDelegate ( Object obj , bool isLastInSet , int selectedIndex );
}
