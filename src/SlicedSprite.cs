/*
 * Makes its object cuttable. Awake takes the outline polygon from the object's PolygonCollider2D,
 * or, when there is none, from the bounds of its mesh and adds a collider with that rectangle. It
 * then rebuilds the object's Mesh from the outline: the outline points as vertices, Triangulator's
 * triangles, and uv spread over the outline's bounds. The outline is in the object's local space.
 */
using System.Linq;
using UnityEngine;
#pragma warning disable 1591

public class SlicedSprite : MonoBehaviour {

    public Vector2[] Outline;

    void Awake () {
        PolygonCollider2D collider = GetComponent<PolygonCollider2D>();
        if (collider == null)
        {
            Vector2 low, high;
            Bounds(GetComponent<MeshFilter>().mesh.vertices.Select(v => (Vector2)v).ToArray(), out low, out high);
            collider = this.gameObject.AddComponent<PolygonCollider2D>();
            collider.points = new Vector2[] { low, new Vector2(high.x, low.y), high, new Vector2(low.x, high.y) };
        }
        Outline = collider.points;

        Vector2 min, max;
        Bounds(Outline, out min, out max);
        Vector2 size = max - min;
        Vector3[] vertices = new Vector3[Outline.Length];
        Vector2[] uv = new Vector2[Outline.Length];
        for (int i = 0; i < Outline.Length; i++)
        {
            vertices[i] = Outline[i];
            uv[i] = new Vector2((Outline[i].x - min.x) / size.x, (Outline[i].y - min.y) / size.y);
        }
        // Unity's Mesh hands out copies of its arrays, so they are filled first and then assigned.
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = new Triangulator(Outline).Triangulate();

        MeshFilter filter = GetComponent<MeshFilter>();
        if (filter == null)
        {
            filter = this.gameObject.AddComponent<MeshFilter>();
        }
        filter.mesh = mesh;
    }

    private static void Bounds(Vector2[] points, out Vector2 min, out Vector2 max)
    {
        min = new Vector2(points.Min(p => p.x), points.Min(p => p.y));
        max = new Vector2(points.Max(p => p.x), points.Max(p => p.y));
    }
}
#pragma warning restore 1591
