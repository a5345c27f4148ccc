/*
 * Each LateUpdate, snaps the object to a point distanceFromCamera along the main camera's forward
 * direction and turns its forward axis away from the camera. This happens only once the object has
 * drifted more than 0.15 units from that point.
 */
using UnityEngine;

// Keeps a gameobject in front of the camera
public class KeepInFrontOfCamera : MonoBehaviour {

  // Ignore position offsets smaller than this.
  const float allowedDistanceFromOptimal = 0.15f;

  public float distanceFromCamera = 0.5f;

  private void LateUpdate() {
    Camera cam = Camera.main;
    if (cam == null) return;

    Transform camTransform = cam.transform;
    Transform tform = transform;

    // Position distanceFromCamera straight in front of the camera
    Vector3 optimalPos = camTransform.position + camTransform.TransformDirection(Vector3.forward * distanceFromCamera);

    // Check if we need to change our position.
    float sqrDistance = (optimalPos - tform.position).sqrMagnitude;

    // Squared distances are compared to avoid a square root; 0.15² is 0.0225, so a drift of 0.1
    // (squared 0.01) is ignored.
    if (sqrDistance <= allowedDistanceFromOptimal * allowedDistanceFromOptimal) {
      // We are inside the acceptable range, don't do anything.
      return;
    }

    // Set the new position.
    tform.position = optimalPos;

    // Tilt the gameobject to always face the camera
    Vector3 targetDirection = optimalPos - camTransform.position;
    tform.rotation = Quaternion.LookRotation(targetDirection);
  }
}
