/*
 * Picmin length skin drawn with one static snake material shared by all instances and tinted by
 * the element's group colour. Every state sets width 10 and the same material, so a state change
 * flags a width change only when the previous width differed, as with the constructor's 20.
 */
using UnityEngine;

public class SkinPicminLength : SkinLengthBase
{
	
	static Material m_MatSnake = null;
	public bool m_WidthHasChanged = false;
	
	//------------------------------------------------------------------
	public SkinPicminLength( EltBase _elt ):base(_elt)
	{
	    LoadTex ();
		m_Material = m_MatSnake;
		m_Width = 20.0f;
		
		
		if (_elt!=null)
		{
			SetColor(ColorMgr.m_Inst.GetColorFromGroup(_elt.m_GroupID));
		}
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		SkinPicminLength result = new SkinPicminLength(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	
	//------------------------------------------------------------------
    private void LoadTex()
	{
		if(m_MatSnake == null)
		{
			m_MatSnake = (Material)Resources.Load("Skin/PicMin/Snake/MatSnake");
		}
		if(m_MatSnake == null)
		{
			Debug.Log("Erreur de lecture des Material MatPicmin");
		}
		// Each construction sets the patch length back to -1, after the shared material is loaded
		// or reported missing.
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
		m_Width = 10.0f;
		
		m_Material = m_MatSnake;
		m_State = _State;
		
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
}
