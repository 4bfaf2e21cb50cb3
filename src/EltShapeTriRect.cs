/*
 * Right triangle shape that finds its right-angle vertex and the unit directions along the two
 * legs from it, caching them in ComputeRectPoint. The point constructor computes them at once,
 * while clones start uncomputed and fill in lazily through the getters. Completeness requires an
 * angle element on that vertex.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltShapeTriRect : EltShapeTriBase
{
    /// <summary>
    /// Stays false when no angle is near 90 degrees, so each getter retries and returns zero
    /// vectors.
    /// </summary>
    private bool m_RctPointComputed = false;
    private Vector2 m_RectPoint = Vector2.zero;
    private Vector2 m_RctSeg1 = Vector2.zero;
    private Vector2 m_RctSeg2 = Vector2.zero;


    /// <summary>
    /// Loads no texture; Clone relies on Copy to bring it across.
    /// </summary>
    public EltShapeTriRect()
    {
        
    }

    public EltShapeTriRect(Vector2 _P1, Vector2 _P2, Vector2 _P3, State _State)
        : base(_P1, _P2, _P3, _State)
	{
		string Name = CbGoalMgr.ImageNameFromType( CbGoalMgr.CbType.TriRect, "Normal", 1 );	
		m_FaceTex = (Texture2D) Resources.Load( Name );

        ComputeRectPoint();
	}

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public override EltBase Clone()
    {
        EltShapeTriRect NewElt = new EltShapeTriRect();
        NewElt.Copy(this);
        return NewElt;
    }

	//-------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------
	public override EltCharacterBase CreateCharacter()
	{
		EltCharacterTriRect CharaTriRect = new EltCharacterTriRect( this );
		Vector2 Position = Vector2.zero;
		float Radius = 0.0f;
		GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out Position, out Radius );
		CharaTriRect.Init( Position, Radius );
		
		return CharaTriRect;
	}	

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public Vector2 GetPntRect()
    {
        if( m_RctPointComputed == false ) ComputeRectPoint();
        return m_RectPoint;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public Vector2 GetRctSeg1()
    {
        if( m_RctPointComputed == false ) ComputeRectPoint();
        return m_RctSeg1;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public Vector2 GetRctSeg2()
    {
        if( m_RctPointComputed == false ) ComputeRectPoint();
        return m_RctSeg2;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public void ComputeRectPoint()
    {
        // Unsigned angles at vertices 0, 1 and 2. A vertex counts as right within 1 degree, looser
        // than the exact dot test used when classifying.
        float a = Vector2.Angle(m_LPnt[2] - m_LPnt[0], m_LPnt[1] - m_LPnt[0]);
        float b = Vector2.Angle(m_LPnt[0] - m_LPnt[1], m_LPnt[2] - m_LPnt[1]);
        float c = Vector2.Angle(m_LPnt[1] - m_LPnt[2], m_LPnt[0] - m_LPnt[2]);
        
        // (0,0), (3,0), (0,4) gives 90 at vertex 0, so m_RectPoint is (0,0), m_RctSeg1 is (0,1)
        // and m_RctSeg2 is (1,0).
        if( Mathf.Abs(Mathf.Abs(a) - 90.0f) < 1.0f )
        {
            m_RctPointComputed = true;
            m_RctSeg1 = ( m_LPnt[2] - m_LPnt[0]).normalized;
            m_RctSeg2 = ( m_LPnt[1] - m_LPnt[0]).normalized;
            m_RectPoint = m_LPnt[0];
        }
        else if( Mathf.Abs(Mathf.Abs(b) - 90.0f) < 1.0f )
        {
            m_RctPointComputed = true;
            m_RctSeg1 = ( m_LPnt[0] - m_LPnt[1]).normalized;
            m_RctSeg2 = ( m_LPnt[2] - m_LPnt[1]).normalized;
            m_RectPoint = m_LPnt[1];
        }
        else if( Mathf.Abs(Mathf.Abs(c) - 90.0f) < 1.0f )
        {
            m_RctPointComputed = true;
            m_RctSeg1 = ( m_LPnt[1] - m_LPnt[2]).normalized;
            m_RctSeg2 = ( m_LPnt[0] - m_LPnt[2]).normalized;
            m_RectPoint = m_LPnt[2];
        }
        else 
        {
            Debug.Log( "TriangleRect : No Rect Angle detected" );
        }
                
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override bool AllMyPropertiesArePresent()
    {
        // Fails if the level has no angle element at all. Otherwise one must sit within 0.001 of
        // the right-angle vertex; the angle's size is not checked.
        List<EltAngleBase> LRightAngles = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType<EltAngleBase>();
        if( LRightAngles.Count == 0 ) return false;

        // Attention juste de la droite
        bool bRightAngleAt90Degree = false;
        Vector2 PntRect = GetPntRect();
        for( int i = 0 ; i < LRightAngles.Count ; i++ )
        {
            if( EqualUtil.AreSamePoint( LRightAngles[ i ].m_Pnt, PntRect, 0.001f ) == true )
            {
                bRightAngleAt90Degree = true;
            }
        }
        if( bRightAngleAt90Degree == false ) return false;

        
        return true;
    }
}
