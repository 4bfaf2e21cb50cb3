/*
 * Picmin line skin that chooses a branch material and a width from the element state, with its
 * materials shared statically across instances. A width change sets m_WidthHasChanged, which
 * UpdateNeedRecomputeLPnt reports once and then clears, so each change leads to one point
 * recompute.
 */
using UnityEngine;

public class SkinPicminLine : SkinLineBase
{
	static Material m_MatBrancheMorte = null;
	
	static Material m_MatBrancheVivante;
	static Material m_MatBrancheVivanteFeuilles;
	static Material m_MatSnake;
	
	public bool m_WidthHasChanged = false;
	
	//------------------------------------------------------------------
	public SkinPicminLine( EltBase _elt ):base(_elt)
	{
		LoadTex ();
		m_Material = m_MatBrancheMorte;
		m_Width = 7.0f;
		
		SetColor(Color.white);
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinPicminLine result = new SkinPicminLine(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	//------------------------------------------------------------------
    private void LoadTex()
	{
		
		// All four materials load together on first use, keyed on the first one still being null.
		if(m_MatBrancheMorte == null)
		{
			m_MatBrancheMorte = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheMorte");
			m_MatBrancheVivante = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles");
			m_MatBrancheVivanteFeuilles = (Material)Resources.Load("Skin/PicMin/EltLine/MatBrancheVivanteFeuilles");
			m_MatSnake = (Material)Resources.Load("Skin/PicMin/EltLine/MatSnake");
		}
		if(m_MatBrancheMorte == null || m_MatBrancheVivante == null || 
			m_MatBrancheVivanteFeuilles == null || m_MatSnake == null)
		{
			Debug.Log("Erreur de lecture des Material MatPicmin");
		}
		// Patch length is a quarter of the dead-branch texture width, for example 64 for 256
		// pixels.
		m_PatchLength = m_MatBrancheMorte.mainTexture.width / 4 ;
	}
	
	
	
	
	
	//------------------------------------------------------------------
	public override bool UpdateNeedRecomputeLPnt()
	{
		if(m_WidthHasChanged)
		{
			// Reading the flag consumes it, so a second call with no new width change returns
			// false.
			m_WidthHasChanged = false;
			return true;
		}
		
		return false;
	}
	
	
	//------------------------------------------------------------------
	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		float oldWidth = m_Width;
		m_State = _State;
		// Width defaults to 5 and only targets get 10; Contextible and other states with no case
		// keep the previous material.
		m_Width = 5f;
		switch(_State)
		{
			case EltBase.State.Target:
			case EltBase.State.Target2:
				m_Material = m_MatBrancheMorte;
				m_Width = 10f;
				break;
			case EltBase.State.TargetComplete:
				m_Material = m_MatBrancheVivanteFeuilles;
				break;
			case EltBase.State.Constructed:
				m_Material = m_MatBrancheVivanteFeuilles;
				break;
			case EltBase.State.Starter:
				m_Material = m_MatBrancheVivante;
				break;
		}

		// Target to Constructed changes the width from 10 to 5 and raises the flag; Constructed to
		// Starter keeps 5 and does not.
		m_WidthHasChanged = oldWidth != m_Width;
	}
}
