/*
 * Turns a polygon outline into a Unity mesh. CreateMesh makes a GameObject with a filter and
 * renderer, chooses fixed corner UVs or the caller's UVs, and passes them to BuildMesh. BuildMesh
 * triangulates the outline with Triangulate.Points, falls back to bounding-box UVs when none are
 * given, and writes everything into the filter's shared mesh, creating a mesh if there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

	

public class PolyMeshUtil
{
	public static void BuildMesh(GameObject _go, List<Vector3> _lPnt, List<Vector2> _lUV=null)
	{
		List<Vector3> points = _lPnt;
		Vector3[] vertices = points.ToArray();
		
		List<int> indices = new List<int>();
		while(indices.Count < points.Count)
			indices.Add(indices.Count);
			
		int[] triangles = Triangulate.Points(points);
		
		Vector2[] uvs = new Vector2[points.Count];
		// Supplied UVs should have one entry per point, because they are assigned as they are
		// beside the vertex array.
		if(_lUV != null)
			uvs = _lUV.ToArray();
		else
			uvs = CalculateUV(_lPnt).ToArray();
		
        MeshFilter filter = _go.GetComponent<MeshFilter>();
        // The shared mesh is edited in place, so any other object using the same mesh changes too.
        Mesh mesh = filter.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
            mesh.name = "PolySprite_Mesh";
            filter.mesh = mesh;
        }

        mesh.Clear();
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
	}
	
	private static List<Vector2> CalculateUV(List<Vector3> _lpnt)
	{
		List<Vector2> uvs = new List<Vector2>();
		
		float max_x = float.NegativeInfinity;
		float max_y = float.NegativeInfinity;
		float min_x = float.PositiveInfinity;
		float min_y = float.PositiveInfinity;
		for(int i=0;i<_lpnt.Count;i++)
		{
			max_x = Mathf.Max(max_x,_lpnt[i].x);
			max_y = Mathf.Max(max_y,_lpnt[i].y);
			min_x = Mathf.Min(min_x,_lpnt[i].x);
			min_y = Mathf.Min(min_y,_lpnt[i].y);
		}
		
		List<Vector3> _lpntCalc = new List<Vector3> ();
		_lpntCalc.AddRange (_lpnt);
		for(int i=0;i<_lpntCalc.Count;i++)
		{
			// Two-argument Vector3 construction drops z, so only x and y affect the UVs.
			_lpntCalc[i] = new Vector3(
					_lpntCalc[i].x + Mathf.Abs(min_x), 
					min_y < 0 ? _lpntCalc[i].y + Mathf.Abs(min_y) : _lpntCalc[i].y);
		}
		
		max_x = float.NegativeInfinity;
		max_y = float.NegativeInfinity;
		min_x = float.PositiveInfinity;
		min_y = float.PositiveInfinity;
		for(int i=0;i<_lpntCalc.Count;i++)
		{
			max_x = Mathf.Max(max_x,_lpntCalc[i].x);
			max_y = Mathf.Max(max_y,_lpntCalc[i].y);
			min_x = Mathf.Min(min_x,_lpntCalc[i].x);
			min_y = Mathf.Min(min_y,_lpntCalc[i].y);
		}
		
		for(int i=0;i<_lpntCalc.Count;i++)
		{
			// The largest coordinate maps to 0 and the smallest to 1. Example: x from -2 to 2 is
			// shifted to 0..4, so x=2 becomes u=0 and x=-2 becomes u=1.
			uvs.Add(new Vector2( (max_x - _lpntCalc[i].x) / (max_x - min_x),  (max_y - _lpntCalc[i].y) / (max_y-min_y)));
		}

		
		return uvs;
	}
	
	public static GameObject CreateMesh(List<Vector3> _lPnt, string _name="NewGameObject", List<Vector2> _lUV = null)
	{
		GameObject _go = new GameObject (_name);
		_go.AddComponent<MeshFilter>();
		_go.AddComponent<MeshRenderer>();
		
		List<Vector2> _lBaseUV = new List<Vector2>();
		// Only 3 and 4 points get fixed corner UVs, going around the corners in point order.
		// Other counts fall back to bounding-box UVs.
		if(_lPnt.Count == 3)
		{
			_lBaseUV.Add (new Vector2 (0,0));
			_lBaseUV.Add (new Vector2 (1,0));
			_lBaseUV.Add (new Vector2 (0,1));
		}
		
		if(_lPnt.Count == 4)
		{
			_lBaseUV.Add(new Vector2(0,0));
			_lBaseUV.Add(new Vector2(1,0));
			_lBaseUV.Add(new Vector2(1,1));
			_lBaseUV.Add(new Vector2(0,1));
		}
		
		if(_lUV != null)
		{
			_lBaseUV.Clear();
			_lBaseUV.AddRange(_lUV);
		}
		
		// An empty list is passed as null so that BuildMesh computes bounding-box UVs.
		BuildMesh (_go, _lPnt, _lBaseUV.Count > 0 ? _lBaseUV : null);
		
		return _go;
	}
}
