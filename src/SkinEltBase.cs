/*
 * Skin tied to one EltBase element: it turns the element's shape into the point list used for its
 * mesh, holds mesh parameters such as material, width and atlas settings, and tears down the mesh
 * object in Kill. GetLPntShape reads the element's points, reorders four-point shapes, then
 * stretches endpoints that lie at the world edge. Subclasses override the getters and
 * UpdateNeedRecomputeLPnt to drive mesh rebuilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinEltBase : SkinBase
{
	public EltBase m_Elt;

	public SkinMeshEltBaseBehaviour m_SkinFxMeshBehaviour;

	protected Material m_Material;

	public bool m_DoDecreaseOpacity = true;

	protected float m_Width = 5f;

	protected float m_WidthMeshFactor = 1f;

	protected float m_PatchLength = -1f;

	public float m_PercentVisible = 10f;

	public float m_InvertThreshold = -1f;

	public SkinEltBase(EltBase _elt)
	{
		this.m_Elt = _elt;
	}

	public override void Copy(SkinBase _Src)
	{
		base.Copy(_Src);
		this.m_Elt = ((SkinEltBase)_Src).m_Elt;
	}

	public override SkinBase Clone()
	{
		SkinEltBase skinEltBase = new SkinEltBase(this.m_Elt);
		skinEltBase.Copy(this);
		return skinEltBase;
	}

	public virtual List<Vector2> GetLPntShape()
	{
		List<Vector2> list = new List<Vector2>();
		if (this.m_Elt != null)
		{
			list.AddRange(this.m_Elt.GetPntShape());
		}
		// Only four-point shapes are reordered; every other count goes straight to the edge patch.
		if (list.Count == 4)
		{
			this.PrepareListPnt(ref list);
		}
		this.PatchEndOfWord(ref list);
		return list;
	}

	private void PrepareListPnt(ref List<Vector2> _lpnt)
	{
		// After sorting with TriLPnt, the last two points trade places.
		EltFunc.TriLPnt(ref _lpnt);
		Vector2 last = _lpnt[_lpnt.Count - 1];
		Vector2 beforeLast = _lpnt[_lpnt.Count - 2];
		_lpnt[_lpnt.Count - 1] = beforeLast;
		_lpnt[_lpnt.Count - 2] = last;
	}

	private bool PntIsAtEndOfWorld(Vector2 _Pnt)
	{
		// A point counts as at the edge when |x| or |y| lies within 10 units of WorldEnd, on
		// either side of the origin.
		float distX = Mathf.Abs(Mathf.Abs(_Pnt.x) - EltCargoLine.WorldEnd);
		float distY = Mathf.Abs(Mathf.Abs(_Pnt.y) - EltCargoLine.WorldEnd);
		return distX < 10f || distY < 10f;
	}

	private void PatchEndOfWord(ref List<Vector2> _lpnt)
	{
		// An end needs a neighbour to give it a direction, so lists of zero or one point are left
		// as they are.
		if (_lpnt.Count < 2)
		{
			return;
		}
		if (this.PntIsAtEndOfWorld(_lpnt[0]))
		{
			// The first point is moved 10000 units past the second point, along the line from the
			// second point to the first. If both points coincide, Unity's Normalize yields zero
			// and the first point lands on the second.
			Vector2 startDir = _lpnt[0] - _lpnt[1];
			startDir.Normalize();
			_lpnt[0] = _lpnt[1] + startDir * 10000f;
		}
		int count = _lpnt.Count;
		// The same extension applied to the last point, using the one before it.
		if (this.PntIsAtEndOfWorld(_lpnt[count - 1]))
		{
			Vector2 endDir = _lpnt[count - 1] - _lpnt[count - 2];
			endDir.Normalize();
			_lpnt[count - 1] = _lpnt[count - 2] + endDir * 10000f;
		}
	}

	public virtual bool IsVisible()
	{
		return this.m_Elt != null && this.m_Elt.IsShowMesh();
	}

	public virtual void Reset()
	{
		if (this.m_Elt != null)
		{
			this.m_Elt.ResetSkin();
		}
	}

	public virtual bool UpdateNeedRecomputeLPnt()
	{
		return false;
	}

	public virtual Material GetMaterial()
	{
		return this.m_Material;
	}

	public virtual void SetMaterial(Material _mat)
	{
		this.m_Material = _mat;
	}

	public virtual float GetWidth()
	{
		return this.m_Width;
	}

	public virtual void SetWidth(float _w)
	{
		this.m_Width = _w;
	}

	public virtual float GetWidthMeshFactor()
	{
		return this.m_WidthMeshFactor;
	}

	public virtual void SetWidthMeshFactor(float _w)
	{
		this.m_WidthMeshFactor = _w;
	}

	public virtual float GetPatchLength()
	{
		return this.m_PatchLength;
	}

	public virtual int GetNbAtlasLine()
	{
		return 1;
	}

	public virtual float GetAtlasSpeed()
	{
		return 30f;
	}

	public virtual bool DrawLineWithParticle()
	{
		return true;
	}

	public void SetScale(float _x, float _y)
	{
	}

	public override void Kill()
	{
		if (this.m_SkinFxMeshBehaviour != null && this.m_SkinFxMeshBehaviour.gameObject != null)
		{
			this.m_SkinFxMeshBehaviour.gameObject.SetActive(false);
			if (this.m_Elt != null && this.m_Elt is EltAngleBase)
			{
				// For angle elements the object three parents above the mesh is destroyed, so that
				// hierarchy must exist; for every other element only the mesh's own object goes.
				GameObject ancestor = this.m_SkinFxMeshBehaviour.gameObject.transform.parent.transform.parent.transform.parent.gameObject;
				UnityEngine.Object.Destroy(ancestor);
			}
			else
			{
				UnityEngine.Object.Destroy(this.m_SkinFxMeshBehaviour.gameObject);
			}
		}
	}

	public void SetEltMeshLayer(float _layer)
	{
		if (this.m_SkinFxMeshBehaviour != null)
		{
			Vector3 position = this.m_SkinFxMeshBehaviour.gameObject.transform.position;
			// The layer is stored in the mesh object's world z position.
			position.z = _layer;
			this.m_SkinFxMeshBehaviour.gameObject.transform.position = position;
		}
	}
}
