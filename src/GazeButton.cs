/*
 * Base class for anything the crosshair can select. The crosshair loop calls IsSelectable while
 * searching, OnStartGaze, GetGazeTimerLength and OnStopGaze around the dwell, and OnSelect on
 * selection. These defaults make every button selectable, pass the caller's timeout through and
 * ask for a restart.
 */
using UnityEngine;

// Defines a gaze target. It needs an IsSelectable() method and an OnSelect() method in turn.
// It also may optionally have a GetGazeTimerLength() to be different from the default, and also
// OnStartGaze (called when the viewer starts looking at the object) and OnStopGaze (when the viewer
// stops looking at the object).
public class GazeButton : MonoBehaviour {

  public enum PostSelectAction {
    Restart,            // Keep going - gaze selection cross hair will restart selecting whatever object is in front of
    // it even if it's the same object.
    WaitForLookAway,    // Require at least a little look away before looking at the object again
  };

  // Indicates whether the gaze button is selectable.
  public virtual bool IsSelectable(GameObject obj) {
    return true;
  }

  // Called when the button is selected. Returns what the crosshair should do afterwards.
  public virtual PostSelectAction OnSelect(GameObject obj) {
    // With Restart, the crosshair can refocus the same object right away, so a held gaze selects
    // it again after another full timeout.
    return PostSelectAction.Restart;
  }

  // How long the cursor timer is. Override to have the object different from the default timer (specified by the player)
  public virtual float GetGazeTimerLength(GameObject obj, float defaultTime) { 
    return defaultTime;
  }

  // Called when the gaze cursor is pointing at the object
  public virtual void OnStartGaze() {}

  // Called is the gaze cursor just looks away
  public virtual void OnStopGaze(){}
};
