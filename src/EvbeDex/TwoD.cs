/*
 * Plane geometry on texture coordinates: barycentric weights of a point in a triangle, and whether
 * a triangle overlaps a rectangle.
 */
using UnityEngine;

namespace EvbeDex
{
  public static class TwoD
  {
    /// <summary>
    /// Weights (x for a, y for b, z for c) that sum to 1 and give p as a weighted sum of the
    /// corners; all three lie in 0..1 exactly when p is inside the triangle.
    /// </summary>
    public static Vector3 ToBarycentric(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
      Vector2 v0 = b - a, v1 = c - a, v2 = p - a;
      float denominator = v0.x * v1.y - v1.x * v0.y;
      if (Mathf.Approximately(denominator, 0f))
      {
        // A degenerate triangle has no inside.
        return new Vector3(-1f, -1f, -1f);
      }
      float v = (v2.x * v1.y - v1.x * v2.y) / denominator;
      float w = (v0.x * v2.y - v2.x * v0.y) / denominator;
      return new Vector3(1f - v - w, v, w);
    }

    /// <summary>
    /// Separating-axis test: the triangle and the rectangle overlap unless one of the rectangle's
    /// axes or one of the triangle's edge normals separates them.
    /// </summary>
    public static bool TriangleIsInBounds(Rect bounds, Vector2 a, Vector2 b, Vector2 c)
    {
      if (Mathf.Max(a.x, b.x, c.x) < bounds.xMin || Mathf.Min(a.x, b.x, c.x) > bounds.xMax ||
          Mathf.Max(a.y, b.y, c.y) < bounds.yMin || Mathf.Min(a.y, b.y, c.y) > bounds.yMax)
      {
        return false;
      }
      Vector2[] triangle = { a, b, c };
      Vector2[] corners = { bounds.min, new Vector2(bounds.xMax, bounds.yMin), bounds.max, new Vector2(bounds.xMin, bounds.yMax) };
      for (int i = 0; i < 3; i++)
      {
        Vector2 edge = triangle[(i + 1) % 3] - triangle[i];
        Vector2 normal = new Vector2(-edge.y, edge.x);
        float opposite = Vector2.Dot(normal, triangle[(i + 2) % 3] - triangle[i]);
        bool separated = true;
        foreach (Vector2 corner in corners)
        {
          if (Vector2.Dot(normal, corner - triangle[i]) * opposite >= 0f)
          {
            separated = false;
            break;
          }
        }
        if (separated)
        {
          return false;
        }
      }
      return true;
    }
  }
}
