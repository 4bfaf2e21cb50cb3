/*
 * Ear-clipping triangulation of a polygon in the XY plane, returning indices into the input list.
 * Points orders the vertices counterclockwise by signed area, then walks consecutive triples. Each
 * triple that Snip accepts as an ear is emitted, and its middle vertex is removed, until only two
 * vertices remain.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Triangulate
{
	public static int[] Points(List<Vector3> points) // points in counter-clockwise order
	{
		List<int> triangles = new List<int>();
		
		int n = points.Count;
		if(n < 3)
			return triangles.ToArray();
			
		int[] V = new int[n];
		// A positive shoelace area means counterclockwise order; otherwise V walks the points
		// backwards so the convexity test in Snip always sees counterclockwise input.
		if(Area(points) > 0)
			{for(int v = 0; v < n; v++)	V[v] = v; }
		else
			{for(int v = 0; v < n; v++)	V[v] = (n - 1) - v; }
		
		int nv = n;
		// After 2*nv attempts with no ear found, the triangles gathered so far are returned.
		int count = 2 * nv;
		for(int m = 0, v = nv - 1; nv > 2;)
		{
			if((count--) <= 0)
				return triangles.ToArray();
				// error, probably bad polygon!
		
			int u = v;
			if(nv <= u)
				u = 0;
			v = u + 1;
			if(nv <= v)
				v = 0;
			int w = v + 1;
			if(nv <= w)
				w = 0;
				
			if(Snip (points, u,v,w,nv,V))
			{
				int a, b, c, s, t;
				a = V[u]; b = V[v]; c= V[w];
				triangles.Add (a);
				triangles.Add (b);
				triangles.Add (c);
				m++;
				for(s=v,t=v+1; t<nv; s++,t++)
					V[s] = V[t];
				nv--;
				count = 2 * nv;
			}
		}
		
		// Reversing the flat list also turns each triangle (a,b,c) into (c,b,a), so the output
		// winding is the reverse of the counterclockwise ears.
		triangles.Reverse();
		return triangles.ToArray();
	}
	
	private static float Area(List<Vector3> points)
	{
		int n = points.Count;
		float A = 0;
		
		// Example: square (0,0),(1,0),(1,1),(0,1) sums to 2, giving area 1.
		for(int p = n-1, q = 0; q<n; p = q++)
		{
			Vector3 pval = points[p];
			Vector3 qval = points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		
		return (A * .5f);
	}
	
	private static bool Snip(List<Vector3> points, int u, int v, int w, int n, int[] V)
	{
		int p;
		Vector3 A = points[V[u]];
		Vector3 B = points[V[v]];
		Vector3 C = points[V[w]];
		
		// A cross product of AB and AC below Epsilon means the corner at B is reflex or the three
		// points are collinear, so it is not an ear.
		if(Mathf.Epsilon > ((B.x - A.x) * (C.y - A.y) - (B.y - A.y)*(C.x - A.x)))
			return false;
			
		for(p = 0; p<n; p++)
		{
			// Only the three corner positions are skipped; another index with the same coordinates
			// as a corner counts as inside, because the test includes edges.
			if(	(p == u) || (p == v) || (p == w) )
				continue;
			Vector3 P = points[V[p]];
			if(InsideTriangle(A,B,C,P))
				return false;
		
		}
		return true;
	}
	
	private static bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		
		ax = C.x - B.x; ay = C.y - B.y;
		bx = A.x - C.x; by = A.y - C.y;
		cx = B.x - A.x; cy = B.y - A.y;
		apx = P.x - A.x; apy = P.y - A.y;
		bpx = P.x - B.x; bpy = P.y - B.y;
		cpx = P.x - C.x; cpy = P.y - C.y;
		
		aCROSSbp = ax*bpy - ay*bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;
		
		// For a counterclockwise triangle, P is inside or on an edge when all three edge cross
		// products are non-negative. The Vector3 arguments arrive here with z dropped.
		return ((aCROSSbp >= 0)  && (bCROSScp >= 0) && (cCROSSap >= 0));
	}
}
