/*
 * Drives the crosshair and the selection loop. Each frame, Update picks the ray source: the
 * attached hand controller, or the main camera when none is attached. It then places the crosshair
 * and the controller line and refreshes the cursor's texture and fill. A coroutine started in
 * Start cycles forever: it waits for a selectable GazeButton under the ray, times the dwell or
 * catches a trigger press, calls OnSelect, then may wait for the ray to leave that button. Update
 * writes rayPosition and rayForward, and the coroutines resume after Update and read them through
 * GetGazedObject, so they test the current frame's ray. The state and progress fields carry the
 * loop's phase back to UpdateVisual, and GetGazedObject also shows, moves or hides the card glow
 * as a side effect.
 */
using System;
using System.Collections;
using UnityEngine;

public class CrosshairTimer : EvbeDex.SingleInstanceBehavior <CrosshairTimer> {

  /// <summary>
  /// Layers the selection raycast in GetGazedObject may hit; the crosshair-placement raycast in
  /// Update uses its own fixed mask instead.
  /// </summary>
  public LayerMask layerForImpact;
  /// <summary>
  /// Controller models that Update activates when a matching controller connects; their
  /// lineRenderer length is scaled to the hit distance.
  /// </summary>
  public OVRTrackedRemote rightHand;
  public OVRTrackedRemote leftHand;
  public Texture idleTexture;
  public Texture focusedTexture;
  public Texture leavingTexture;
  /// <summary>
  /// Origin and direction of the pointing ray, set from the camera in Start and refreshed every
  /// Update from the active hand or the camera.
  /// </summary>
  private Vector3 rayPosition;
  private Vector3 rayForward;

  /// <summary>
  /// Idle while searching for a target, Focused while the dwell timer runs, Leaving while waiting
  /// for the ray to leave a just-selected button; UpdateVisual picks one texture per phase.
  /// </summary>
  public enum State {
    Idle,
    Focused,
    Leaving,
  };

  [Tooltip("The timeout the crosshair will have if it is not specified on the GazeButton")]
  public float defaultGazeTimeout = 1.0f;
  /// <summary>
  /// Applied whenever selectedWithKey is still set from the last selection; with 3.0, a 1.0 s
  /// button timeout becomes 3.0 s.
  /// </summary>
  [Tooltip("How many times slower the gaze timeout is after you have used the key to select")]
  public float afterKeypressTimeoutFactor = 3.0f;
  /// <summary>
  /// Keys polled together with the controller trigger and back button by TriggerKeyIsPressed and
  /// BackKeyIsPressed.
  /// </summary>
  public KeyCode editorTriggerKey = KeyCode.Mouse0;
  public KeyCode editorBackKey = KeyCode.Space;
  public AudioClip focusSound;
  public AudioClip selectSound;

  // Counts the selections made with the gaze timer and with the trigger key
  public struct InteractionCounts {
    public int gaze;
    public int button;
  };
  /// <summary>
  /// Static, so the totals belong to the type rather than this object; Start increments exactly one
  /// counter per selection.
  /// </summary>
  public static InteractionCounts interactionCounts = new InteractionCounts();


  public State InteractionState {
    get {
      return state;
    }
  }

  // While a gaze button is being selected, stores the button and the object on which gaze is pointing
  class Target {
    public GazeButton button;
    public GameObject gameObject;
  };

  // While a gaze button is being selected, stores the selection state
  class SelectionState {
    public bool selected;         // Selected with either the timer or the keypress
    public bool selectedWithKey;  // Selected with keypress
    public bool waitForLookAway;  // Whether to wait for the user to look away before selecting again
  };

  private State state = State.Idle;

  /// <summary>
  /// Dwell fill from 0 to 1, written by the selection coroutines and sent to the crosshair material
  /// every frame.
  /// </summary>
  private float progress = 0;
  /// <summary>
  /// Controller whose pose drives the ray, or null to aim with the main camera.
  /// </summary>
  private OVRTrackedRemote currentActiveHand = null;
  private bool m_prevControllerConnected;
  private bool m_prevControllerConnectedCached;

  /// <summary>
  /// Runs as a coroutine: records the camera ray, waits one frame, creates the hidden glow, then
  /// loops forever. The same Target and SelectionState objects are reused on every pass. A
  /// selection made inside WaitForLookAway leaves selected true with a new target, so the next pass
  /// skips the focus and dwell waits and goes straight to Select.
  /// </summary>
  private IEnumerator Start() {
    rayForward = Camera.main.transform.forward;
    rayPosition = Camera.main.transform.position;
    yield return null;

    // GetGazedObject shows, moves and hides this object, so it has to exist before the loop below
    // starts polling.
    glow = Instantiate(Resources.Load<GameObject>("CardGlow"));
    glow.SetActive(false);

    SelectionState selectionState = new SelectionState();
    Target target = new Target();
    while (true) {
      // Reset on each pass so the cursor fill starts from zero.
      progress = 0;
      if (!selectionState.selected) {
        yield return StartCoroutine(WaitForFocus(target));
        yield return StartCoroutine(WaitForSelect(target, selectionState));
      }
      // When aiming with the camera, a trigger press in the same frame the dwell expires is
      // overwritten by the timer branch in WaitForSelect, so that selection counts as gaze.
      if (selectionState.selected) {
        if (selectionState.selectedWithKey) {
          interactionCounts.button++;
        } else {
          interactionCounts.gaze++;
        }
        Select(target, selectionState);
        yield return StartCoroutine(WaitForLookAway(target, selectionState));
      }
    }
  }

  /// <summary>
  /// Per frame, in order: back button, controller attach or detach, ray source, crosshair and line
  /// placement, then the cursor look.
  /// </summary>
  private void Update( ) {
    if ( BackKeyIsPressed() ) {
      // Asks the platform to show its quit confirmation.
      OVRManager.PlatformUIConfirmQuit();
    }

    // L-O-O-K for a new input device.
    // Left hand trumps right hand...
    bool justAttached = false;
    bool leftConnected = OVRInput.IsControllerConnected( OVRInput.Controller.LTrackedRemote ) || OVRInput.IsControllerConnected( OVRInput.Controller.LTouch );
    // The left controller attaches only for a left-handed user with a left controller connected;
    // justAttached then stops the right-hand check from taking over in the same frame.
    if ( ! leftHand.gameObject.activeSelf && OVRInput.GetDominantHand() == OVRInput.Handedness.LeftHanded ) {
      if ( leftConnected ) {
	leftHand.gameObject.SetActive( true );
	currentActiveHand = leftHand;
	justAttached = true;
      }
    }

    // Attaches the right controller when its object is inactive and a right controller is
    // connected, unless the left hand is the ray source and its controller is still connected.
    if ( ! justAttached && ! rightHand.gameObject.activeSelf && ! ( currentActiveHand == leftHand && leftConnected ) ) {
      if ( OVRInput.IsControllerConnected( OVRInput.Controller.RTrackedRemote ) || OVRInput.IsControllerConnected( OVRInput.Controller.RTouch ) ) {
	rightHand.gameObject.SetActive( true );
	currentActiveHand = rightHand;
	justAttached = true;
      }
    }

    // Didn't just attach ... did we just loose an input device?
    if ( ! justAttached && ( rightHand.gameObject.activeSelf || leftHand.gameObject.activeSelf ) ) {
      if ( ! OVRInput.IsControllerConnected( OVRInput.Controller.RTrackedRemote )
	   && ! OVRInput.IsControllerConnected( OVRInput.Controller.RTouch )
	   && ! leftConnected ) {
	rightHand.gameObject.SetActive( false );
	leftHand.gameObject.SetActive( false );
	currentActiveHand = null;
      }
    }

    if ( currentActiveHand == leftHand ) {
      rayForward = leftHand.transform.forward;
      rayPosition = leftHand.transform.position;
    } else if ( currentActiveHand == rightHand ) {
      rayForward = rightHand.transform.forward;
      rayPosition = rightHand.transform.position;
    } else {
      rayForward = Camera.main.transform.forward;
      rayPosition = Camera.main.transform.position;
    }

    // With no controller the crosshair floats 1 unit along the gaze ray; LookAt turns its forward
    // axis toward the ray origin, and the 180° turn about Y reverses it.
    if ( currentActiveHand == null ) {
      GetComponent<Renderer>().enabled = true;
      transform.position = rayPosition + rayForward * 1.0f;
      transform.LookAt(rayPosition);
      transform.Rotate(new Vector3(0f, 180f, 0f));
    } else {
      GetComponent<Renderer>().enabled = false;
    }

    Ray ray = new Ray(rayPosition, rayForward);
    RaycastHit hit;
    // This placement raycast reaches 100 units and ignores layer 10, separately from the
    // layerForImpact mask used for selection.
    if (Physics.Raycast(ray, out hit, 100, ~(1 << 10))) {
      if ( currentActiveHand != null ) {
	// The line's Z scale is the hit distance capped at 1; e.g. a hit at 0.4 gives 0.4 and a hit at
	// 3 gives 1.
	currentActiveHand.lineRenderer.transform.localScale = new Vector3(1, 1, Mathf.Min(hit.distance, 1.0f ) );
      }
      // On a UI hit the crosshair is shown at the hit point, facing the camera, even while a
      // controller is active.
      if (hit.transform.gameObject.layer == 5) {  // UI!
	transform.position = hit.point;
	transform.LookAt(Camera.main.transform.position);
	transform.Rotate(new Vector3(0f, 180f, 0f));
	GetComponent<Renderer>().enabled = true;
      }
    } else if ( currentActiveHand != null ) {
      // Nothing was hit, so the line goes back to full length and the crosshair is hidden.
      currentActiveHand.lineRenderer.transform.localScale = new Vector3(1, 1, 1);	  
      GetComponent<Renderer>().enabled = false;
    }
    
    UpdateVisual();
  }

  private void PlaySound(AudioClip clip) {
    if (GetComponent<AudioSource>()) {
      GetComponent<AudioSource>().PlayOneShot(clip);
    }
  }

  // Whether the gaze selection button is considered selectable. Normallly we only check that the button address isn't 0, but
  // once in a while we're on the border between two objects and have a non-zero button on a non-null object, that the defines
  // IsSelectable() method itself will return false for.
  private bool IsSelectable(GazeButton button, GameObject gameObject) {
    if (button == null) {
      return false;
    }
    // An override that throws is logged and treated as not selectable, so the exception does not
    // escape into the coroutine and end the selection loop.
    try {
      return(button.IsSelectable(gameObject));
    } catch (Exception e) {
      Debug.LogError("IsSelectable failed for " + button + ": " + e);
      return false;
    }
  }

  // Checks if the ray is currently hitting some object
  private bool LookingAtObject(GameObject gameObject) {
    GazeButton button = null;
    GameObject newObject = null;
    // Compares the hit object, not its button, so moving to another child of the same GazeButton
    // ends the dwell; a miss yields null, which differs from any focused target.
    GetGazedObject(out button, out newObject);
    return newObject == gameObject;
  }

  // Checks if a button interaction is occuring with the controller trigger or the editor trigger key
  private bool TriggerKeyIsPressed() {
    bool pressed = false;
    
    // GetDown and GetKeyDown report only the frame a press begins, so holding the trigger selects
    // once rather than every frame.
    pressed = pressed || OVRInput.GetDown(OVRInput.Button.PrimaryIndexTrigger, OVRInput.Controller.Active );
    pressed = pressed || Input.GetKeyDown(editorTriggerKey);
    return pressed;
  }

  private bool BackKeyIsPressed() {
    bool pressed = false;

    pressed = pressed || OVRInput.GetDown(OVRInput.Button.Back, OVRInput.Controller.Active );
    pressed = pressed || Input.GetKeyDown(editorBackKey);
    return pressed;
  }

  /// <summary>
  /// Returns the same 0 to 1 fill that UpdateVisual sends to the material.
  /// </summary>
  public float ImpactProgress() {
    return progress;
  }

  /// <summary>
  /// Highlight object created in Start and placed on the aimed card by GetGazedObject.
  /// </summary>
  GameObject glow;

  // Detects an object by raycast. Returns the gaze button we're pointing at - or null - and the object that it points to.
  public bool GetGazedObject(out GazeButton button, out GameObject gameObject) {
    // Casts an unlimited-range ray against layerForImpact and looks for a GazeButton on the hit
    // object or its parents. It returns true only when a button is found, and gameObject is still
    // set to the hit object when button is null.
    Ray ray = new Ray(rayPosition, rayForward);
    if (Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, layerForImpact)) {
      gameObject = hit.transform.gameObject;
      button = gameObject.GetComponentInParent<GazeButton>();
      // The glow goes only on buttons tagged Highlightable whose hit object's name does not
      // contain Place.
      if (button != null && button.CompareTag("Highlightable") && !gameObject.name.Contains("Place"))
      {
        glow.SetActive(true);
        var tr = gameObject.transform;
        var objectToCam = Camera.main.transform.position - tr.position;
        // Projecting the object-to-camera vector onto the object's forward axis picks the face
        // toward the camera, and the glow sits 0.001 units off that face rather than in the card's
        // plane. If the camera lies exactly in that plane, the projection is zero and the glow
        // sits at the object's position.
        var projected = Vector3.Project(objectToCam, tr.forward);
        glow.transform.SetPositionAndRotation(tr.position + (projected.normalized * 0.001f), tr.rotation);
      } else {
        glow.SetActive(false);
      }
      if (button == null) {
        return false;
      } else {        
        return true;
      }
    } else {
      glow.SetActive(false);
      button = null;
      gameObject = null;
      return false;
    }
  }

  // Waits for a selectable entity to receive the gaze
  private IEnumerator WaitForFocus(Target target) {
    // Polls once per frame until IsSelectable accepts the gazed button, writing each frame's
    // result into the shared target so WaitForSelect starts with the found button and object.
    state = State.Idle;

    for (;;) {
      GetGazedObject(out target.button, out target.gameObject);
      if (IsSelectable(target.button, target.gameObject)) {
        break;
      }
      yield return null;
    }
  }

  // Wait for the gaze timer to expire, or for the key to be pressed
  private IEnumerator WaitForSelect(Target target, SelectionState selectionState) {
    // Notifies the button, then each frame checks the trigger and advances the dwell until a
    // selection happens or the ray leaves target.gameObject; OnStopGaze runs in both cases.
    PlaySound(focusSound);
    target.button.OnStartGaze();
    state = State.Focused;

    float timeout = target.button.GetGazeTimerLength(target.gameObject, defaultGazeTimeout);
    if (selectionState.selectedWithKey) {
      // If the user already selected an item by typing a selection key, then the gaze selection
      // timeout is longer. So when an object is selected by typing, the user has to keep the cursor
      // focused on it longer. Note that it's still got the original timeout for gaze selection.
      timeout *= afterKeypressTimeoutFactor;
    }
    // Cleared so an earlier selection cannot end the loop at once; selectedWithKey is left alone,
    // so the longer timeout persists until a gaze selection clears it.
    selectionState.selected = false;

    float impactTime = 0;

    do {
      // Yielding before any check means the earliest possible selection comes one frame after
      // focus.
      yield return null;
      if (TriggerKeyIsPressed()) {
        this.glow.SetActive(false);
        selectionState.selected = true;
        selectionState.selectedWithKey = true;
      }
      // The dwell timer runs only while aiming with the camera, or for a zero timeout; with a
      // controller attached, only the trigger selects. Example: a 1.0 s timeout after a key
      // selection becomes 3.0 s, so after 0.75 s the progress is 0.25. A zero timeout selects on
      // the first checked frame, since impactTime is already >= 0.
      if ( currentActiveHand == null || timeout == 0.0f ) {
	impactTime += Time.deltaTime;
	if (impactTime >= timeout) {
	  selectionState.selected = true;
	  selectionState.selectedWithKey = false;
	  this.progress = 1;
	} else {
	  progress = impactTime / timeout;
	}
      } else {
	// Resetting here means a controller that attaches mid-dwell discards the partial fill.
	impactTime = 0;
	progress = 0;
      }
    } while (!selectionState.selected && LookingAtObject(target.gameObject));

    target.button.OnStopGaze();
    // Stops the audio source whether the dwell ended by selection or by looking away.
    if (GetComponent<AudioSource>()) {
      GetComponent<AudioSource>().Stop();
    }
  }

  // Attempt to select a target; plays a sound
  private void Select(Target target, SelectionState selectionState) {
    PlaySound(selectSound);
    // If OnSelect throws, the error is logged and this default of waiting for look-away is kept.
    GazeButton.PostSelectAction action = GazeButton.PostSelectAction.WaitForLookAway;
    try {
      action = target.button.OnSelect(target.gameObject);
    } catch (Exception e) {
      Debug.LogError("OnSelect failed for " + target.button + ": " + e);
    }
    selectionState.waitForLookAway = action == GazeButton.PostSelectAction.WaitForLookAway;
  }

  // Waits for the gaze target to change before notify the viewer that it's ok to select again. This only
  // applies if the selected button asked to wait for the user to look away.
  private IEnumerator WaitForLookAway(Target target, SelectionState selectionState) {
    // Clears selected and progress. Only for WaitForLookAway does it then poll each frame until
    // the gazed button differs from the selected one, which includes looking at nothing. Because
    // buttons are compared rather than objects, other children of the same button do not end the
    // wait.
    progress = 0;
    selectionState.selected = false;

    GazeButton newButton = null;
    GameObject newObject = null;

    if (selectionState.waitForLookAway) {
      state = State.Leaving;
      do {
        yield return null;
        GetGazedObject(out newButton, out newObject);
        // A trigger press on any selectable button, including the one just selected, ends the wait
        // with selected still true, so Start selects that target on its next pass without a new
        // dwell.
        if (TriggerKeyIsPressed()) {
          if (IsSelectable(newButton, newObject)) {
            // We were looking away, but the user has pressed the select button again and we're on a different button
            // Select this other button.
            selectionState.selected = true;
            selectionState.selectedWithKey = true;
            target.button = newButton;
            target.gameObject = newObject;
            break;
          }
        }
      } while (newButton == target.button);
    }
  }

  // Updates the crosshair looks and feel (cursor difference when it is idle, focused or about to change state)
  private void UpdateVisual() {
    // Reads the shared state and progress every frame and pushes them into the crosshair
    // material's texture and _Progress value.
    switch (InteractionState) {
    case State.Idle:
      GetComponent<Renderer>().material.mainTexture = idleTexture;
      break;
    case State.Focused:
      GetComponent<Renderer>().material.mainTexture = focusedTexture;
      break;
    case State.Leaving:
      GetComponent<Renderer>().material.mainTexture = leavingTexture;
      break;
    }
    float imageProgress = ImpactProgress();
    GetComponent<Renderer>().material.SetFloat("_Progress", imageProgress);
  }


};
