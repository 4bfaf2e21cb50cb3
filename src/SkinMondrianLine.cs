/*
 * Line skin for the Mondrian style that loads its material when it is constructed and recolours
 * itself through the Mondrian state palette whenever its state changes.
 */
using UnityEngine;

public class SkinMondrianLine : SkinLineBase
{	
	//------------------------------------------------------------------
	public SkinMondrianLine( EltBase _elt ):base(_elt)
	{
		m_Material = (Material)Resources.Load("Skin/Mondrian/Fx/MondriMat");
	}
	
	//------------------------------------------------------------------
	public override SkinBase Clone()
	{			
		// The clone is built on the same element, then Copy overwrites its fields with this
		// instance's values.
		SkinMondrianLine result = new SkinMondrianLine(m_Elt);		
		result.Copy(this);
		return result;
	} 	
	
	//------------------------------------------------------------------
	public override void SetSkinInfoFromState(EltBase.State _State)
	{
		SetColor(SkinMondrianFunc.ColorFromState(_State));
	}
}
