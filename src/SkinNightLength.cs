/*
 * Length skin for the Night style: a shared material, a group colour and a width, with state
 * changes switching the renderer texture between a ribbon version and a plain grey one. Width and
 * mesh flags tell the drawing side that a rebuild is needed, and Copy and ForceRecomputLPnt raise
 * them explicitly.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinNightLength : SkinLengthBase
{
	/// <summary>
	/// Loaded by the first instance and shared by every later one.
	/// </summary>
	static Material m_MatNightSnake = null;
	public bool m_WidthHasChanged = false;
	
	EltBase.State m_State;
	
	//------------------------------------------------------------------
	public SkinNightLength( EltBase _elt ):base(_elt)
	{
	    LoadTex ();
		m_Material = m_MatNightSnake;
		m_Width = 20.0f;
		
		
		if (_elt!=null)
		{
			// The tint comes from the element's group through ColorMgr; a null element keeps the
			// base colour.
			SetColor(ColorMgr.m_Inst.GetColorFromGroup(_elt.m_GroupID));
		}
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinNightLength result = new SkinNightLength(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	
	public override void  Copy ( SkinBase _Src)
    {
		base.Copy(_Src);
	    // The source must be a SkinNightLength; any other skin type throws InvalidCastException.
	    SkinNightLength src = (SkinNightLength)_Src;
		m_State = src.m_State;
		// A copy is always flagged as having a changed width, so the clone counts as needing a
		// rebuild.
		m_WidthHasChanged = true;
    }
	
	//------------------------------------------------------------------
    private void LoadTex()
	{
		
		if(m_MatNightSnake == null)
		{
			m_MatNightSnake = (Material)Resources.Load("Skin/Night/MatLength");
		}
		if(m_MatNightSnake == null)
		{
			Debug.Log("Erreur de lecture des Material MatLength");
		}
		m_PatchLength = -1;
	}
	
	
	
	public void ForceRecomputLPnt()
	{
		m_WidthHasChanged = true;
		m_ForceRecomputeMesh = true;
	}
	
	
	//------------------------------------------------------------------
	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		float oldWidth = m_Width;
		m_State = _State;
		m_Color = Color.white;
		switch(_State)
		{
				
			case EltBase.State.Starter:
			case EltBase.State.Target:
			case EltBase.State.Target2:
			case EltBase.State.TargetComplete:
			case EltBase.State.Constructed:
				m_Width = 8.0f;
				if (m_SkinFxMeshBehaviour != null) //Significant de "SelectionConstruction"
				{
					m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/snakes/grisRuban");
					ForceRecomputLPnt();
				}
				break;
			case EltBase.State.Contextible:				
				m_Width = 8.0f;
				if (m_SkinFxMeshBehaviour != null) //Significant de "SelectionConstruction"
				{
					m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Skin/Night/snakes/gris");
					ForceRecomputLPnt();
				}
				break;
		}

		// The flag ends true only when the width moved, for example from the constructor's 20 to
		// 8; a repeated state leaves it false, while m_ForceRecomputeMesh stays raised.
		m_WidthHasChanged = oldWidth != m_Width;
	}

	
	//------------------------------------------------------------------
	public override int GetNbAtlasLine()
	{
		return 1;
	}
	
	//------------------------------------------------------------------
	public override float GetAtlasSpeed()
	{
		return 0f;
	}
	public override List<Vector2> GetLPntShape()
	{
		// The outline is built from the element's two endpoints, so m_Elt must be an EltLength.
		return EltLineSegment.GetPntShapeLL(((EltLength)m_Elt).m_P1,((EltLength)m_Elt).m_P2);
	}

}
