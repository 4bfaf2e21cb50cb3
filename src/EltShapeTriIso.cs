/*
 * Isosceles triangle shape built around an apex, the vertex shared by the two equal sides, and the
 * length of those sides. GetIsoPoint and GetIsoLength compute both lazily on first use unless
 * SetIsoPoint has already supplied them. Angle counting, the completeness check and the character
 * all rely on that apex. Clones start with the flag false and recompute.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltShapeTriIso : EltShapeTriBase
{
    private Vector2 m_IsoPoint;
    private bool m_IsoPointComputed;
    private float m_IsoLength;

    public EltShapeTriIso()
    {
		string Name = CbGoalMgr.ImageNameFromType( CbGoalMgr.CbType.TriIso, "Normal", 1 );	
		m_FaceTex = (Texture2D) Resources.Load( Name );
	}

    public EltShapeTriIso(Vector2 _P1, Vector2 _P2, Vector2 _P3, State _State)
        : base(_P1, _P2, _P3, _State)
	{
		string Name = CbGoalMgr.ImageNameFromType( CbGoalMgr.CbType.TriIso, "Normal", 1 );	
		m_FaceTex = (Texture2D) Resources.Load( Name );
	}
	
    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public override EltBase Clone()
    {
        EltShapeTriIso NewElt = new EltShapeTriIso();
        NewElt.Copy(this);
        return NewElt;
    }

	//-------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------
	public Vector2 GetIsoPoint()
	{
		if( m_IsoPointComputed == false )
		{
			ComputeIsoPoint();
		}

		return m_IsoPoint;
	}

	//-------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------
	public float GetIsoLength()
	{
		if( m_IsoPointComputed == false )
		{
			ComputeIsoPoint();
		}
		
		return m_IsoLength;
	}

	//-------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------
	private void ComputeIsoPoint()
	{
		// Length12 spans m_LPnt[1] to m_LPnt[2], Length13 spans m_LPnt[0] to m_LPnt[2], and
		// Length23 spans m_LPnt[0] to m_LPnt[1]. The tolerance here is 0.001, looser than the
		// 0.0001 used when classifying.
		m_IsoPointComputed = true;
		float Length12 = Vector2.Distance( m_LPnt[ 1 ], m_LPnt[ 2 ] );
		float Length13 = Vector2.Distance( m_LPnt[ 0 ], m_LPnt[ 2 ] );
		float Length23 = Vector2.Distance( m_LPnt[ 0 ], m_LPnt[ 1 ] );
		// Two equal sides meet at their shared vertex. For (0,0), (4,0), (2,3) both sides to (2,3)
		// are about 3.606, so the apex is (2,3) and the leg 3.606. If neither test matches,
		// m_LPnt[1] becomes the apex.
		if( EqualUtil.AreSameLength( Length12, Length13, 0.001f ) == true )
		{
			m_IsoPoint = m_LPnt[ 2 ];
			m_IsoLength = Vector2.Distance( m_LPnt[ 2 ], m_LPnt[ 0 ] );
		}		
		else if( EqualUtil.AreSameLength( Length13, Length23, 0.001f ) == true )
		{
			m_IsoPoint = m_LPnt[ 0 ];
			m_IsoLength = Vector2.Distance( m_LPnt[ 2 ], m_LPnt[ 0 ] );
		}
		else
		{
			m_IsoPoint = m_LPnt[ 1 ];
			m_IsoLength = Vector2.Distance( m_LPnt[ 2 ], m_LPnt[ 1 ] );
		}
	}

	//-------------------------------------------------------------------------
	//
	//-------------------------------------------------------------------------
	public void SetIsoPoint( Vector2 _p )
	{
		// Overrides the computed apex. The leg length is the distance to the first vertex more
		// than 0.6 from _p, and it stays unchanged if every vertex is within 0.6.
		m_IsoPoint = _p;
		m_IsoPointComputed = true;
		for( int i = 0; i < m_LPnt.Count; ++i )
		{
			if( EqualUtil.AreSamePoint( m_LPnt[ i ], _p, 0.6f ) == false )
			{
				m_IsoLength = Vector2.Distance( m_LPnt[ i ], _p );
				break;
			}
		}
	}
	
	//---------------------------------------------------------------------
	//
	//---------------------------------------------------------------------
	public int GetNbAngleNotOnIsoPoint()
	{
		int iNbAngle = 0;
		for( int i = 0; i < m_LPnt.Count; ++i )
		{
			// Skips the apex by exact equality, then looks up an angle element at each other
			// vertex, using its previous and next vertices, with wraparound, as arms.
			if( m_LPnt[ i ] == GetIsoPoint() ) continue;

			int Index = (m_LPnt.Count + i - 1) % m_LPnt.Count;
			int Index2 = (m_LPnt.Count + i + 1) % m_LPnt.Count;
			EltAngleBase Angle = LvInst.GetGraphMgr().GetAngle( m_LPnt[i], m_LPnt[Index], m_LPnt[ Index2 ] );
			if( Angle == null ) continue;
			++iNbAngle;
		}

		return iNbAngle;
	}

	//---------------------------------------------------------------------
	//
	//---------------------------------------------------------------------
	public override EltCharacterBase CreateCharacter()
	{
		EltCharacterIso CharaIso = new EltCharacterIso( this );
		Vector2 Position = Vector2.zero;
		float Radius = 0.0f;
		GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out Position, out Radius );
		CharaIso.Init( Position, Radius );
		
		return CharaIso;
	}	

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override bool AllMyPropertiesArePresent()
    {
        List<EltBase> LEltAngle = GetListAngle();
        for (int i = 0; i < LEltAngle.Count; ++i)
        {
            // Drops the first angle sitting on the apex, within 0.001. A single remaining base
            // angle makes the shape incomplete, while zero or two pass.
            if ( EqualUtil.AreSamePoint(((EltAngleBase)LEltAngle[i]).m_Pnt, GetIsoPoint(),
                                        0.001f) == true)
            {
                LEltAngle.RemoveAt(i);
                break;
            }
        }
        if (LEltAngle.Count == 1) return false;

        List<EltBase> LEltLength = GetListLengthOnBorder();
        for (int i = 0; i < LEltLength.Count; ++i)
        {
            // Drops the first border length that touches neither end at the apex, within 0.5;
            // exactly one remaining length then fails.
            if ( EqualUtil.AreSamePoint(((EltLength)LEltLength[i]).m_P1, GetIsoPoint(), 0.5f) == false &&
                 EqualUtil.AreSamePoint(((EltLength)LEltLength[i]).m_P2, GetIsoPoint(), 0.5f) == false)
            {
                LEltLength.RemoveAt(i);
                break;
            }
        }
        if (LEltLength.Count == 1) return false;

        return true;
    }
}
