/*
 * Moves and turns its GameObject each frame toward a target, using the assigned Transform or else
 * the main camera, with smoothing. The goal position is the target position plus a world offset
 * plus a target-relative offset. The goal rotation is the target rotation, optionally with roll
 * removed, multiplied by a fixed Euler offset. Position uses Vector3.SmoothDamp, and rotation uses
 * a four-component quaternion SmoothDamp whose rates are kept in rotationVelocity between frames.
 */
using UnityEngine;

namespace EvbeDex
{
  public class FollowPose : MonoBehaviour
  {
    //how long it takes for the object to settle at the target object's position
    [SerializeField]
    [Tooltip("How long it takes for the object to settle at the target object's position")]
    private float movementSmoothTime = 0.2f;
    //how long it takes for the object to settle at the target object's rotation
    [SerializeField]
    [Tooltip("How long it takes for the object to settle at the target object's rotation")]
    private float rotationSmoothTime = 0.2f;
    //make sure horizon stays straight
    [SerializeField]
    [Tooltip("Make sure the horizon stays straight")]
    private bool keepHorizontal = false;
    //global position offset from target object
    [SerializeField]
    [Tooltip("Offset from target object's global position")]
    private Vector3 globalPositionOffset = Vector3.zero;
    //local position offset from target object's rotation
    [SerializeField]
    [Tooltip("Offset from target object's local position")]
    private Vector3 localPositionOffset = Vector3.zero;
    //rotation offset from target object's rotation
    [SerializeField]
    [Tooltip("Offset from target object's local position")]
    private Vector3 rotationOffset = Vector3.zero;

    [Tooltip("The object to follow if not main camera")]
    public Transform objectToFollow;

    private Transform transform;
    private Vector3 movementVelocity;
    /// <summary>
    /// Holds per-component quaternion rates for SmoothDamp, not a rotation.
    /// </summary>
    private Quaternion rotationVelocity;

    private void Awake()
    {
      transform = base.transform;
    }

    void Update()
    {
      var target = objectToFollow;
      if (target == null)
      {
        if (Camera.main != null)
        {
          target = Camera.main.transform;
        }
        else
        {
          // With neither an assigned target nor a main camera, the object stays where it is for
          // this frame.
          return;
        }
      }

      //get target transform info
      Vector3 targetPos = target.position + globalPositionOffset + target.TransformDirection(localPositionOffset);
      Quaternion targetRotation;

      if (keepHorizontal)
      {
        // LookRotation with the default up axis keeps only the facing direction and drops roll, so
        // the horizon stays level.
        targetRotation = Quaternion.LookRotation(target.rotation * Vector3.forward);

      }
      else
      {
        targetRotation = target.rotation;
      }

      //add in the rotation offset
      targetRotation *= Quaternion.Euler(rotationOffset);

      //update this transform
      transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref movementVelocity, movementSmoothTime);
      transform.rotation = SmoothDamp(transform.rotation, targetRotation, ref rotationVelocity, rotationSmoothTime);
    }

    //https://gamedev.stackexchange.com/questions/136174/im-rotating-an-object-on-two-axes-so-why-does-it-keep-twisting-around-the-thir/136175#136175
    static Quaternion SmoothDamp(Quaternion rot, Quaternion target, ref Quaternion deriv, float time)
    {
      float dot = Quaternion.Dot(rot, target);
      // q and -q describe the same rotation; flipping the target into the same hemisphere as the
      // current rotation makes the damping take the shorter way round.
      float multi = dot > 0f ? 1f : -1f;
      target.x *= multi;
      target.y *= multi;
      target.z *= multi;
      target.w *= multi;
      // Compute smooth damp for each component of the quaternion.
      Vector4 result = new Vector4(
          Mathf.SmoothDamp(rot.x, target.x, ref deriv.x, time),
          Mathf.SmoothDamp(rot.y, target.y, ref deriv.y, time),
          Mathf.SmoothDamp(rot.z, target.z, ref deriv.z, time),
          Mathf.SmoothDamp(rot.w, target.w, ref deriv.w, time)).normalized;
      // The rates are rebuilt from the normalized result, so the stored velocity matches the step
      // actually taken rather than the unnormalized one.
      var dtInv = 1f / Time.deltaTime;
      deriv.x = (result.x - rot.x) * dtInv;
      deriv.y = (result.y - rot.y) * dtInv;
      deriv.z = (result.z - rot.z) * dtInv;
      deriv.w = (result.w - rot.w) * dtInv;
      return new Quaternion(result.x, result.y, result.z, result.w);
    }
  }
}
