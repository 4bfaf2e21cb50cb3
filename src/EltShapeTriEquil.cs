/*
 * Equilateral triangle shape that creates its own character type and judges completeness from the
 * angle and length elements attached to it.
 */
using UnityEngine;

public class EltShapeTriEquil : EltShapeTriBase
{
	public EltShapeTriEquil()
    {
        // Shared additive material, created once by the first parameterless construction; the
        // point constructor does not touch it.
        if( EltShapeTriEquil.m_Mat == null )
        {
            EltShapeTriEquil.m_Mat = new Material(Shader.Find("Particles/Additive"));
        }
	}

    public EltShapeTriEquil(Vector2 _P1, Vector2 _P2, Vector2 _P3, State _State)
        : base(_P1, _P2, _P3, _State)
	{
		// Reloads the TriEquil texture after the base constructor's Init.
		string Name = CbGoalMgr.ImageNameFromType( CbGoalMgr.CbType.TriEquil, "Normal", 1 );	
		m_FaceTex = (Texture2D) Resources.Load( Name );
	}

	//---------------------------------------------------------------------
	//
	//---------------------------------------------------------------------
	public override EltCharacterBase CreateCharacter()
	{
		EltCharacterEquil CharaEquil = new EltCharacterEquil( this );
		Vector2 Position = Vector2.zero;
		float Radius = 0.0f;
		GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out Position, out Radius );
		CharaEquil.Init( Position, Radius );
		
		return CharaEquil;
	}

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public override EltBase Clone()
    {
        EltShapeTriEquil NewElt = new EltShapeTriEquil();
        NewElt.Copy(this);
        return NewElt;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override bool AllMyPropertiesArePresent()
    {
        // If the level holds any angle element, all three angles must be on this shape. Lengths
        // may be absent entirely, but one or two of them fail the check.
        if( LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltAngleBase>().Count > 0 && GetListAngle().Count != 3 ) return false;
        if( GetListLength().Count > 0 && GetListLength().Count < 3 ) return false;
        
        return true;
    }

    private static Material m_Mat = null;
}
