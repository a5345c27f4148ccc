/*
 * Turns rays and UV coordinates into card positions on a mesh surface. Start takes the ray origin
 * from the main camera's parent and builds a MeshWithUV from the MeshCollider's mesh, so both must
 * be ready before piles query the surface. A ray hit yields a UV coordinate. A UV is mapped to a
 * local point, moved into world space, and given a normal that points from that point toward
 * facingPoint rather than along the surface, so cards turn toward facingPoint.
 */
using System;
using UnityEngine;

/// <summary>
/// A mesh that cards can be placed onto
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class PlacementSurface : MonoBehaviour
{
    private Transform projectionOrigin; // rays are cast from this object

    [Tooltip("Cards rotate to face this point")]
    public Transform facingPoint;

    private MeshWithUV positionMesh;

    /// <summary>
    /// A pile will query the positionMeshes at initialisation
    /// to determine where it should place the cards.
    /// </summary>
    public void Start ()
    {
        // Rays are cast from whatever transform the main camera is the child of.
        projectionOrigin = Camera.main.transform.parent;
        // The collider's shared mesh supplies the UV layout. It must carry UVs covering every
        // place a pile asks for, or GetPositionFromUV throws.
        positionMesh = new MeshWithUV( GetComponent<MeshCollider>().sharedMesh );
    }

    /// <summary>
    /// Findt the card position of a casted ray against the placement surface.
    /// It's assume that the ray casted some where on this surface's game collider.
    /// (The raycasted must have been performed against this surface).
    /// </summary>
    public bool GetPositionFromRay( Ray ray, ref CardPosition position )
    {
        MeshCollider meshCollider = GetComponent<MeshCollider>();

        RaycastHit hit;
        // Tests only this surface's collider, so other colliders in the way don't block the hit.
        if (!meshCollider.Raycast( ray, out hit, Mathf.Infinity ))
        {
            return false;
        }

        // The UV is taken from the hit, but the normal comes from a fresh UV lookup so that it
        // follows the facing-point rule of GetPositionFromUV. That lookup throws if no binned
        // triangle contains the UV.
        position.uv     = hit.textureCoord;
        position.world  = hit.point;
        position.normal = GetPositionFromUV( position.uv ).normal;
        
        return true;
    }

    /// <summary>
    /// Convert a point in 3D space into a projection onto the placement surface,
    /// calcualting its u-v value.
    /// </summary>
    /// <param name="towards">Casts a ray towards this point to see where the placement surface is hit</param>
    /// <param name="result">The projection of the point onto the placement surface, calculated from a raycast</param>
    /// <returns></returns>
    public bool Project( Vector3 towards, out CardPosition result )
    {
        // result starts as a default CardPosition, and that is what the caller gets on a miss.
        result = new CardPosition();
        Vector3 projectionPoint = projectionOrigin.position;
        // The ray starts at the camera's parent, passes through the given point and continues
        // beyond it. The surface is therefore hit whether the point lies in front of it or behind
        // it.
        Vector3 projectionDirection = towards - projectionPoint;
        Ray ray = new Ray( projectionPoint, projectionDirection );

        // Shows the cast in the Scene view for 600 seconds.
        Debug.DrawRay( ray.origin, ray.direction, Color.cyan, 600.0f );

        return GetPositionFromRay( ray, ref result );
    }

    /// <summary>
    /// Convert from a u,v position to an XYZ position
    /// </summary>
    /// <param name="uv">For a card in a pile, the uv coordinate of its center</param>
    /// <returns>A position which the card should should assume</returns>
    public CardPosition GetPositionFromUV( Vector2 uv )
    {
        Vector3 point;
        // MeshWithUV returns a point in mesh-local space, which TransformPoint below moves into
        // world space.
        if (!positionMesh.GetPositionFromUV( uv, out point ))
        {
            throw new ApplicationException( "UV not mapped in position mesh: " + uv );
        }


        // Transform point into world space
        point = transform.TransformPoint( point );


        // Position the card should face
        Vector3 normalPoint = facingPoint.position;

        // Draw the ray from the projection origin to the point, and the vector
        // from the point on the surface to the point the card faces.
        Debug.DrawLine(projectionOrigin.position, point);
        Debug.DrawLine(point, normalPoint);

        return new CardPosition
        {
            uv = uv,
            world = point,
            normal = (normalPoint - point).normalized  // this line lets cards that rotate face toward the point we care about, not its projection
        };
    }
}
