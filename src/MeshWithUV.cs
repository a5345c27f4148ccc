/*
 * Maps a UV coordinate on a mesh to a 3D point in the mesh's local space. The constructor keeps
 * the mesh's UV, vertex and triangle arrays and builds a 32 by 32 grid over UV space, in which
 * each cell lists up to 8 triangles whose UVs overlap it. A lookup picks the single cell holding
 * the point, tests that cell's triangles with barycentric coordinates, and blends the matching
 * triangle's three vertex positions by those weights. UVs outside 0..1 are clamped into the edge
 * cells.
 */
using UnityEngine;
using System;
using EvbeDex;

/// <summary>
/// A mesh with easy access to converting from a UV pair to a
/// XYZ position on the mesh.
/// </summary>
public class MeshWithUV
{
    private Vector2[] uvs;
    private Vector3[] vertices;
    private int[] triangles; // triangle definitions

    /// The minimum barycentric value
    private const float minBary = -0.001f; // Add a bit of leniency

    /// The maximum barycentric value
    private const float maxBary = 1.001f;  // Add a bit of leniency

    /// <summary>
    /// The grid has 32 by 32 cells over the unit UV square; GetUIndex and GetVIndex map a
    /// coordinate to its cell.
    /// </summary>
    private const int BINS_U   = 32;
    private const int BINS_V   = 32;
    /// <summary>
    /// The most triangles one cell can list. AddToBin throws when a cell would need a ninth, which
    /// aborts the constructor.
    /// </summary>
    private const int BIN_DEPTH = 8;

    private const int END_MARKER = -1;

    // For each UV bin stores a list of indices of triangles which
    // might contain the point whose UV coordinates fit nto the bin.
    // So binned[ustep, vstep, sample] = index of member of triangles
    // end of list designated by END_MARKER or use all BIN_DEPTH
    // entries if it is full.
    private short[,,] bins;

    /// <summary>
    /// Construct a mesh that knows how to convert from a UV coordinate
    /// to an XYZ coordinate
    /// </summary>
    /// <param name="mesh">A data structure containing a mesh</param>
    public MeshWithUV( Mesh mesh )
    {
        uvs = mesh.uv;
        vertices = mesh.vertices;
        triangles = mesh.triangles;

        // The grid is built only once, here, so the arrays must already hold the final UV layout.
        CreateBins();
    }

    /// <summary>
    /// Given a UV coordinate, look up the mesh to return the 
    /// XYZ position on that mesh
    /// </summary>
    /// <param name="uv">The UV coordinate</param>
    /// <param name="point">The out parameter for the 3D point</param>
    public bool GetPositionFromUV( Vector2 uv, out Vector3 point )
    {
        int triangleIndex;
        Vector3 barycentricCoordinates;
        // A failed lookup yields Vector3.zero and false, and PlacementSurface turns that false
        // into an exception.
        if (!FindTriangleContainingUV( uv, out triangleIndex, out barycentricCoordinates ))
        {
            point = Vector3.zero;
            return false;
        }

        // We good, point is in triangle
        // Extrapolate the 3D point from the barycentric coordinates:
            // Look up the 3D point from the triangleIndex
            int vertexIndex1 = triangles[triangleIndex],
                vertexIndex2 = triangles[triangleIndex+1],
                vertexIndex3 = triangles[triangleIndex+2];
            Vector3 vertice1 = vertices[vertexIndex1],
                vertice2 = vertices[vertexIndex2],
                vertice3 = vertices[vertexIndex3];
        // The barycentric weights sum to about 1, so this weighted sum lands on the triangle's
        // plane. For example, weights (0.5, 0.5, 0) give the midpoint of the edge between the
        // first two vertices. The result is in the mesh's local space.
        point = (vertice1 * barycentricCoordinates.x) + (vertice2 * barycentricCoordinates.y) + (vertice3 * barycentricCoordinates.z);
        return true;
    }

    /// <summary>
    /// Finds the position of a point within this mesh's UV mapping.
    /// </summary>
    /// <param name="uv">The UV coordinate of the point</param>
    /// <param name="triangleIndex">The trangle index of the vertives that indicates the position of the triangle, when multipled by 3.</param>
    /// <param name="barycentricCoordinates">The barycentric coordinates within the triangle</param>
    /// <returns>Whether the roint was found</returns>
    public bool FindTriangleContainingUV( Vector2 uv, out int triangleIndex, out Vector3 barycentricCoordinates )
    {
        // Only the one cell holding the point is searched. CreateBins listed in that cell every
        // triangle that overlaps it, so no neighbouring cell needs checking.
        int ui = GetUIndex(uv.x);
        int vi = GetVIndex(uv.y);

        // look in relevant bin for triangle
        for (int sample = 0; sample < BIN_DEPTH; sample++)
        {
            // The stored value is the offset in triangles where this triangle's three vertex
            // indices begin, so it is a multiple of 3. A full cell has no end marker, so the loop
            // stops after its eighth entry.
            triangleIndex = bins[ui, vi, sample];
            if (triangleIndex == END_MARKER)
            {
                break;
            }

            Vector2 uv1 = uvs[triangles[triangleIndex]],
                    uv2 = uvs[triangles[triangleIndex+1]],
                    uv3 = uvs[triangles[triangleIndex+2]];
            Vector3 baryCoords = TwoD.ToBarycentric( uv1, uv2, uv3, uv );
            // The bounds allow 0.001 outside the triangle. A point exactly on a shared edge, where
            // rounding can make one weight slightly negative, therefore still matches, and the
            // first triangle in the list that passes wins.
            bool baryClose = (minBary <= baryCoords.x && baryCoords.x <= maxBary &&
                minBary <= baryCoords.y && baryCoords.y <= maxBary &&
                minBary <= baryCoords.z && baryCoords.z <= maxBary);
            if (baryClose)
            {
                barycentricCoordinates = baryCoords;
                return true;
            }
        }

        // No triangle in the cell contains the point, so both outputs are zeroed and false is
        // returned.
        triangleIndex = default(int);
        barycentricCoordinates = Vector3.zero;
        return false;
    }

    /// <summary>
    /// For debugging. Outlines a bin and the triangles in it.
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="vi"></param>
    public void DrawBin( int ui, int vi )
    {
        // Lines are drawn in world space, with the UV square mapped to x and y at z 0.5. The cell
        // outline shows for 10 frames out of every 20 so that it blinks, while the triangle
        // outlines show on every call.
        float dist = 0.5f;
        
        // Draw the bin
        Rect binBounds = GetBinBounds(ui, vi);
        Color color = Color.gray;
        if (Time.frameCount % 20 < 10)
        {
            Debug.DrawLine( new Vector3( binBounds.xMin, binBounds.yMin, dist ), new Vector3( binBounds.xMax, binBounds.yMin, dist ), color );
            Debug.DrawLine( new Vector3( binBounds.xMin, binBounds.yMax, dist ), new Vector3( binBounds.xMax, binBounds.yMax, dist ), color );
            Debug.DrawLine( new Vector3( binBounds.xMin, binBounds.yMin, dist ), new Vector3( binBounds.xMin, binBounds.yMax, dist ), color );
            Debug.DrawLine( new Vector3( binBounds.xMax, binBounds.yMin, dist ), new Vector3( binBounds.xMax, binBounds.yMax, dist ), color );
        }

        // Draw triangles in the bin
        for (int sample = 0; sample < BIN_DEPTH; sample++)
        {
            int triangleIndex = bins[ui, vi, sample];
            if (triangleIndex == END_MARKER)
            {
                break;
            }

            Vector3 v1 = uvs[triangles[triangleIndex]], 
                    v2 = uvs[triangles[triangleIndex+1]],
                    v3 = uvs[triangles[triangleIndex+2]];
            v1.z = v2.z = v3.z = dist;
            Debug.DrawLine( v1, v2, color );
            Debug.DrawLine( v2, v3, color );
            Debug.DrawLine( v3, v1, color );
        }
    }



    /// <summary>
    /// Return the U array index which is less than the specified float percent value.
    /// </summary>
    /// <param name="u"></param>
    /// <returns></returns>
    private int GetUIndex( float u )
    {
        // The 0.99999 factor keeps u = 1 in cell 31 instead of 32, which would be out of range. It
        // also pushes exact cell boundaries down into the lower cell: u = 0.5 gives
        // floor(15.99984) = 15, not 16.
        return Mathf.FloorToInt( Mathf.Clamp01(u) * BINS_U * 0.99999f );
    }
    /// <summary>
    /// Return the V array index which is less than the specified float percent value.
    /// </summary>
    /// <param name="v"></param>
    /// <returns></returns>
    private int GetVIndex( float v )
    {
        return Mathf.FloorToInt( Mathf.Clamp01(v) * BINS_V * 0.99999f );
    }

    private void CreateBins ()
    {
        // Only slot 0 of each cell needs the end marker here. AddToBin writes a new marker after
        // every entry it adds, so a reader never goes past a marker into the zero-filled slots.
        bins = new short[BINS_U, BINS_V, BIN_DEPTH];

        // Mark all entries empty/end:
        for (int ui = 0; ui < BINS_U; ui++)
        {
            for (int vi = 0; vi < BINS_V; vi++)
            {
                // Mark empty
                bins[ui, vi, 0] = END_MARKER;
            }
        }

        // For each triangle, mark all bins its UV-bounds overlap
        // Each overlapped bin may record the index of the triangle in it's list.
        int maxDepthUsed = 0;
        // triangleIndex steps by 3 through the triangles array and is stored in the cells as a
        // short.
        for (short triangleIndex = 0; triangleIndex < triangles.Length; triangleIndex += 3)
        {
            // The triangle's UV bounding box, converted to cell indices below, gives the block of
            // candidate cells.
            Vector2 uv1 = uvs[triangles[triangleIndex]];
            Vector2 uv2 = uvs[triangles[triangleIndex+1]];
            Vector2 uv3 = uvs[triangles[triangleIndex+2]];
            // Get the UV bin bounds for the triangle,
            int ui  = GetUIndex( Mathf.Min( uv1.x, uv2.x, uv3.x ) ),
                uiu = GetUIndex( Mathf.Max( uv1.x, uv2.x, uv3.x ) ),
                vu  = GetVIndex( Mathf.Max( uv1.y, uv2.y, uv3.y ) ),
                vi  = GetVIndex( Mathf.Min( uv1.y, uv2.y, uv3.y ) );

            // Mark the indexed triangle into each relevant bin it touches
            for (int hs = ui; hs <= uiu; hs++)
            {
                for (int vs = vi; vs <= vu; vs++)
                {
                    // Only add to the list if the triangle is actually in the bin
                    Rect bounds = GetBinBounds( hs, vs );
                    // Cells that lie inside the bounding box but outside the triangle itself, such
                    // as the corners beside a long diagonal triangle, are skipped so that they
                    // don't fill up.
                    if (TwoD.TriangleIsInBounds( bounds, uv2, uv1, uv3 ))
                    {
                        int depth = AddToBin( hs, vs, triangleIndex );
                        maxDepthUsed = Math.Max( maxDepthUsed, depth );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Return a Unity Rect struct representing the bounds of the specified UV bin.
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="vi"></param>
    /// <returns></returns>
    private Rect GetBinBounds (int ui, int vi)
    {
        // The Rect's origin is the cell's lower corner and its size is one cell. For example, (16,
        // 0) gives x 0.5, y 0, and a width and height of 0.03125.
        return new Rect( ui / (float)BINS_U, vi / (float)BINS_V, 1.0f / BINS_U, 1.0f / BINS_V);
    }

    /**
     * Add to the bin.
     * @return the depth it is stored to, that is: either 0, if the bin was empty before,
     * or else the bin's depth +1, where it was added.
     */
    private int AddToBin( int ui, int vi, short triangleIndex )
    {
        // Walks to the first end marker; reaching slot 8 without finding one means the cell is
        // full, and an exception is thrown.
        int depth = 0;

        while (bins[ui, vi, depth] != END_MARKER)
        {
            ++depth;
            if (depth == BIN_DEPTH)
            {
                throw new ApplicationException( "Bin full; max size is " + BIN_DEPTH );
            }
        }

        bins[ui, vi, depth] = triangleIndex;

        // End marker:
        int endMarkerIdx = depth + 1;
        // When the entry fills the last slot no marker is written, and readers stop at BIN_DEPTH
        // instead.
        if (endMarkerIdx < BIN_DEPTH)
        {
            bins[ui, vi, endMarkerIdx] = END_MARKER;
        }

        // Returns one past the slot that was used, so the first entry in an empty cell returns 1
        // and the eighth returns 8.
        return endMarkerIdx;
    }

}
