/*
 * Splits a simple polygon into triangles by ear clipping and returns index triples into the point
 * list. Area's sign decides the walking order so vertices are visited counterclockwise. Snip
 * accepts three consecutive remaining vertices as an ear when they turn left and no other
 * remaining vertex lies inside them. Fewer than three points give an empty array.
 */
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable 1591
public class Triangulator
{
	private List<Vector2> m_points = new List<Vector2>();

	public Triangulator (Vector2[] points) {
		m_points = new List<Vector2>(points);
	}

	public int[] Triangulate() {
		List<int> indices = new List<int>();

		int n = m_points.Count;
		if (n < 3) {
			return indices.ToArray();
		}

		int[] V = new int[n];

		// A positive shoelace area means counterclockwise order; otherwise the index order is
		// reversed so that Snip always sees counterclockwise input.
		if (Area() > 0) {
			for (int v = 0; v < n; v++) {
				V[v] = v;
			}
		}
		else {
			for (int v = 0; v < n; v++) {
				V[v] = (n - 1) - v;
			}
		}

		int nv = n;

		// Loop guard: if 2 * nv candidates pass without an ear being clipped, the triangles found
		// so far are returned.
		int count = 2 * nv;

		int cnt = 0;
		for (int m = 0, v = nv - 1; nv > 2; ) {
			if ((count--) <= 0) {
				return indices.ToArray();
			}

			int u = v;
			if (nv <= u) {
				u = 0;
			}

			v = u + 1;

			if (nv <= v) {
				v = 0;
			}

			int w = v + 1;

			if (nv <= w) {
				w = 0;
			}

			if (Snip(u, v, w, nv, V)) {
				int a, b, c;

				a = V[u];
				b = V[v];
				c = V[w];

				indices.Add(a);
				indices.Add(b);
				indices.Add(c);

				cnt++;
				int s, t;
				// Removes the ear tip by shifting later entries down, e.g. V = [0,1,2,3] with v =
				// 1 becomes [0,2,3].
				for (s = v, t = v + 1; t < nv; s++, t++) {
					V[s] = V[t];
				}
				nv--;

				count = 2 * nv;
			}
		}

		// Reversing the whole list also reverses the vertex order inside each triangle.
		indices.Reverse();
		return indices.ToArray();
	}

	private float Area() {
		int n = m_points.Count;

		float area = 0.0f;

		// Shoelace sum over each edge, with p starting at the last point to close the loop; a
		// counterclockwise unit square gives 1.
		for (int p = n - 1, q = 0; q < n; p = q++) {
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			area += pval.x * qval.y - qval.x * pval.y;
		}
		return (area * 0.5f);
	}

	private bool Snip(int u, int v, int w, int n, int[] V) {
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];
		// A cross product of AB and AC below Mathf.Epsilon means a reflex or degenerate corner,
		// which is not an ear.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)))) {
			return false;
		}

		for (p = 0; p < n; p++) {
			if ((p == u) || (p == v) || (p == w)) {
				continue;
			}

			Vector2 P = m_points[V[p]];

			if (InsideTriangle(A, B, C, P)) {
				return false;
			}
		}
		return true;
	}

	private bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P) {
		float ax, ay, bx, by, cx, cy, bcCross, caCross, abCross;

		ax = C.x - B.x;
		ay = C.y - B.y;

		bx = A.x - C.x;
		by = A.y - C.y;

		cx = B.x - A.x;
		cy = B.y - A.y;

		float apx = P.x - A.x;
		float apy = P.y - A.y;

		float bpx = P.x - B.x;
		float bpy = P.y - B.y;

		float cpx = P.x - C.x;
		float cpy = P.y - C.y;


		bcCross = ax * bpy - ay * bpx;
		caCross = cx * apy - cy * apx;
		abCross = bx * cpy - by * cpx;

		// The test is inclusive, so a point on an edge counts as inside and blocks the ear.
		return (bcCross >= 0.0f) && (caCross >= 0.0f) && (abCross >= 0.0f);

	}
}
#pragma warning restore 1591
