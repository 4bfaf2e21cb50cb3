/*
 * Builds a flat ribbon mesh along a 2D polyline. For each point it finds a unit perpendicular,
 * offsets the point both ways along it to get two edge vertices, and gives the point a U
 * coordinate from the length walked so far. Start takes the MeshFilter's mesh and runs
 * CreateRibbonMesh, which chains ComputeSimpleOrtho, CreateRibbonSection_LL and
 * CreateRibbonMeshFromLSection. SetLPnt only replaces the points, so the mesh changes only when
 * CreateRibbonMesh runs again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxTrail2 : MonoBehaviour
{
	public class TrailSection
	{
		public float m_Coord;  // UV.x
		public Color m_Col;
		public Vector3 p0;
		public Vector3 p1;
	}

	/// <summary>
	/// Offset applied on each side of the line, so the ribbon is twice this wide.
	/// </summary>
	public float m_Width = 10;
	public List<Vector2> m_LPnt;
	public List<Vector2> m_LOrtho;

	/// <summary>
	/// A value of zero or less stretches U from 0 to 1 over the whole line; a positive value makes
	/// U grow by 1 per this much length, so the texture tiles.
	/// </summary>
	public float m_PatchLength = -1;
	public Color m_Color = Color.white;
	public TrailSection[] ASection;

	private Mesh m_TheMesh;
	private Vector3[] m_Vertices;
	private Color[] m_Colors;
	private Vector2[] m_UV;
	private int[] m_Triangles;

	public float UV0;
	public float UVEnd = 1;

	// Use this for initialization
	void Start ()
	{
		MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
		m_TheMesh = filter.mesh;
		CreateRibbonMesh();
	}

	public void SetLPnt(List<Vector2> _LPnt)
	{
		m_LPnt.Clear();
		m_LPnt.AddRange(_LPnt);
	}

	private Vector2 ComputeOrthoNormalized(Vector2 _V0)
	{
		// Rotates the direction a quarter turn counterclockwise, so (1,0) gives (0,1). Unity's
		// Normalize returns zero for a near-zero vector, so two coincident points give no offset.
		Vector2 _Ortho = new Vector2(-_V0.y, _V0.x);
		_Ortho.Normalize();
		return _Ortho;
	}

	private Vector2 ComputeSimpleOrtho(List<Vector2> _LPnt, int _Index)
	{
		if(_LPnt.Count <= 1)
			return new Vector2(1, 0);

		if(_LPnt.Count == 2)
		{
			Vector2 _V0 = _LPnt[1] - _LPnt[0];
			return ComputeOrthoNormalized(_V0);
		}

		// End points use their single neighbouring segment; interior points use the chord from the
		// previous point to the next, which averages the two segment directions.
		if(_Index == 0)
		{
			Vector2 _V0 = _LPnt[_Index+1] - _LPnt[_Index];
			return ComputeOrthoNormalized(_V0);
		}

		if(_Index == _LPnt.Count-1)
		{
			Vector2 _V0 = _LPnt[_Index]-_LPnt[_Index-1];
			return ComputeOrthoNormalized(_V0);
		}

		Vector2 _V = _LPnt[_Index+1] - _LPnt[_Index-1];
		return ComputeOrthoNormalized(_V);
	}

	public List<Vector2> ComputeSimpleOrtho(List<Vector2> _LPnt)
	{
		List<Vector2> _LOrtho = new List<Vector2>();
		for(int i=0; i<_LPnt.Count; i++)
		{
			_LOrtho.Add(ComputeSimpleOrtho(_LPnt, i));
		}
		return _LOrtho;
	}

	// Create a ribbon strip from position list and orthogonal data over it
	public TrailSection[] CreateRibbonSection_LL(List<Vector2> _LPnt, List<Vector2> _LOrtho, float _RibbonWidth, float _PatchLength, Color _Col)
	{
		// Two passes are needed because the total length must be known before any U can be divided
		// by it. _LOrtho must have at least as many entries as _LPnt.
		TrailSection[] _Section = new TrailSection[_LPnt.Count];

		// positions and generic colors/coords
		float _TotalLength = 0;
		float _CurrLength = 0;
		for(int i=0; i<_Section.Length; i++)
		{
			if(i > 0)
				_TotalLength += Vector2.Distance(_LPnt[i], _LPnt[i-1]);

			TrailSection _TrailSect = new TrailSection();
			_TrailSect.m_Col = _Col;
			_TrailSect.p0 = _LPnt[i] + _LOrtho[i] * _RibbonWidth;
			_TrailSect.p1 = _LPnt[i] - _LOrtho[i] * _RibbonWidth;
			_Section[i] = _TrailSect;
		}

		// compute m_Coord
		for(int i=0; i<_Section.Length; i++)
		{
			if(i > 0)
				_CurrLength += Vector2.Distance(_LPnt[i], _LPnt[i-1]);

			// Example: points (0,0),(3,0),(3,4) give a total of 7 and U values 0, 3/7, 1; with
			// _PatchLength 2 they give 0, 1.5, 3.5.
			if(_PatchLength <= 0)
				_Section[i].m_Coord = _CurrLength / _TotalLength;
			else
				_Section[i].m_Coord = _CurrLength / _PatchLength;
		}

		return _Section;
	}

	public void CreateRibbonMeshFromLSection(TrailSection[] m_ASection)
	{
		// Fewer than two sections cannot form a quad, so the existing mesh and arrays are left as
		// they were.
		if(m_ASection == null || m_ASection.Length < 2)
			return;

		m_Vertices = new Vector3[m_ASection.Length * 2];
		m_Colors = new Color[m_ASection.Length * 2];
		m_UV = new Vector2[m_ASection.Length * 2];
		m_Triangles = new int[(m_ASection.Length - 1) * 2 * 3];  // 3 index per triangle, 2 triangles for quad

		TrailSection _Section=null;
		for(int i=0;i<m_ASection.Length;i++)
		{
			_Section = m_ASection[i];
			float _UVx = _Section.m_Coord;
			m_UV[i*2] = new Vector2(_UVx, 0);
			m_UV[i*2+1] = new Vector2(_UVx, 1);
			m_Vertices[i*2] = _Section.p0;
			m_Vertices[i*2+1] = _Section.p1;
			m_Colors[i*2] = _Section.m_Col;
			m_Colors[i*2+1] = _Section.m_Col;
		}

		UV0 = m_UV[0].x;
		UVEnd = m_UV[m_UV.Length-1].x;

		// Section i uses vertices 2i and 2i+1, so quad i is triangles (2i,2i+1,2i+2) and
		// (2i+2,2i+1,2i+3); three sections give six vertices and twelve indices.
		for(int i=0; i<m_Triangles.Length/6; i++)
		{
			m_Triangles[i*6] = i*2;
			m_Triangles[i*6+1] = i*2 + 1;
			m_Triangles[i*6+2] = i*2 + 2;
			m_Triangles[i*6+3] = i*2 + 2;
			m_Triangles[i*6+4] = i*2 + 1;
			m_Triangles[i*6+5] = i*2 + 3;
		}

		// Before Start has run, the arrays and UV range are still computed, but no mesh is
		// updated.
		if(m_TheMesh == null)
			return;

		// Clearing first keeps the old triangles from pointing past the end of a shorter vertex
		// array while the new data is assigned.
		m_TheMesh.Clear();
		m_TheMesh.vertices = m_Vertices;
		m_TheMesh.colors = m_Colors;
		m_TheMesh.uv = m_UV;
		m_TheMesh.triangles = m_Triangles;
	}

	// Simple usage case for ribbon mesh creation
	public void CreateRibbonMesh()
	{
		m_LOrtho = ComputeSimpleOrtho(m_LPnt);
		ASection = CreateRibbonSection_LL(m_LPnt, m_LOrtho, m_Width, m_PatchLength, m_Color);
		CreateRibbonMeshFromLSection(ASection);
	}
}
