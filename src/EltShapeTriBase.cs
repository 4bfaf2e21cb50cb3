/*
 * Models a triangle shape and picks its kind from three points. GetSpeTri tests for equilateral,
 * isosceles, right or plain and builds the matching subclass, whose constructor runs Init to size
 * a face square around the incircle and load a texture chosen by runtime type. Draw computes a
 * snap circle lazily and does a one-time mesh, material and character setup while m_TimeStamp is
 * zero. Snap pulls positions onto that circle or its center.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltShapeTriBase : EltShapeBase 
{
    /// <summary>
    /// Incircle center used for snapping. A zero value doubles as the not-yet-computed marker
    /// checked by Draw and Snap, so it is recomputed whenever it is still zero.
    /// </summary>
    private Vector2 m_SnapCenter = Vector2.zero;
    /// <summary>
    /// Half the incircle radius, set together with m_SnapCenter by ComputeSnapeArea.
    /// </summary>
    private float m_SnapRadius = 0.0f;

    //------------------------------------------------------------
	//
	//------------------------------------------------------------
	public EltShapeTriBase()
    {
        
    }

    /// <summary>
    /// GetType() inside Init already reports the most derived class, so a subclass built through
    /// here gets its own texture type before its own constructor body runs.
    /// </summary>
    public EltShapeTriBase(Vector2 _P1, Vector2 _P2, Vector2 _P3, EltBase.State _State)
        : base(_P1, _P2, _P3, _State)
    {
        Init();
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
	public virtual void Init()
    {
        // Compute Incircle
        Vector2 center = Vector2.zero;
        float radius = 0.0f;
        GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out center, out radius );

        // Face rectangle is the square bounding the incircle: center (5,5) with radius 2 gives
        // x=3, y=3 and width=height=4.
        m_RctFace.height = radius * 2.0f;
        m_RctFace.width = radius * 2.0f;
        m_RctFace.x = center.x - m_RctFace.width / 2.0f;
        m_RctFace.y = center.y - m_RctFace.height / 2.0f;

        // Getting texture
        string Name = string.Empty;
        CbGoalMgr.CbType CbType = CbGoalMgr.CbType.Tri;
        // Matches on the runtime class name; any other derived class keeps the default Tri image.
        switch( GetType().Name )
        {
            case "EltShapeTriBase": CbType = CbGoalMgr.CbType.Tri; break;
            case "EltShapeTriEquil": CbType = CbGoalMgr.CbType.TriEquil; break;
            case "EltShapeTriIso": CbType = CbGoalMgr.CbType.TriIso; break;
            case "EltShapeTriRect": CbType = CbGoalMgr.CbType.TriRect; break;
        }
        Name = CbGoalMgr.ImageNameFromType( CbType, "Normal", 1 );

	    m_FaceTex = (Texture2D) Resources.Load( Name );
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public override EltBase Clone()
    {
        // The parameterless constructor skips Init, and Copy supplies the texture and face
        // rectangle. The snap fields stay zero and are rebuilt on the next Draw or Snap.
        EltShapeTriBase NewElt = new EltShapeTriBase();
        NewElt.Copy( this );
        return NewElt;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public void Copy(EltShapeTriBase _Src)
    {
        base.Copy(_Src);
        
        m_FaceTex = _Src.m_FaceTex;
        m_RctFace = _Src.m_RctFace;
    }

    //-------------------------------------------------------------------------
    //
    //-------------------------------------------------------------------------
    public Vector2 GetPoint( int _index )
    {
        if (_index < 0 || _index > 2) return Vector2.zero;
        return m_LPnt[ _index ];
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override List<Vector2> GetPntShape()
    {
        // Returns a fresh list, so callers can change it without touching m_LPnt.
        List<Vector2> NewLPoint = new List<Vector2>();

        NewLPoint.AddRange( m_LPnt );

        return NewLPoint;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override void ComputeSnapeArea()
    {
        GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out m_SnapCenter, out m_SnapRadius );
        // Snap circle is half the incircle, and the center rectangle's side is 0.8 of that: an
        // incircle radius of 10 gives a snap radius of 5 and a 4 by 4 rectangle centered on the
        // incenter.
        m_SnapRadius *= 0.5f;
        m_RctCenter.height = m_SnapRadius * 0.8f;
        m_RctCenter.width = m_SnapRadius * 0.8f;
        m_RctCenter = GeometryUtil.SyncRectCenter( m_RctCenter, m_SnapCenter );
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override void Draw()
    {
		if ( m_TextCenterBase == null )
		{
			m_TextCenterBase = (Texture2D) Resources.Load( "Images/sun" );
		}


        if ( m_SnapCenter == Vector2.zero )
        {
            ComputeSnapeArea();
        }

        // One-time setup that runs only while m_TimeStamp is still zero, because the stamp is
        // overwritten with Time.time at the end of every call.
        if(m_TimeStamp == 0.0f)
        {
            Init();
            m_SkinBase.SetSkinInfoFromState( m_State );
            
            // One UV per vertex, in the order of the skin's shape points, covering the half of the
            // texture on the origin side of its diagonal.
            List<Vector2> LUvSize = new List<Vector2>();
            LUvSize.Add( new Vector2( 0.0f, 0.0f ) );
            LUvSize.Add( new Vector2( 1.0f, 0.0f ) );
            LUvSize.Add( new Vector2( 0.0f, 1.0f ) );

            ShapeMgr.Inst.CreateShapeMeshFromSkin( m_SkinBase, m_SkinBase.GetLPntShape(), LUvSize, m_Middle );
            float Layer = LvInst.m_Inst.m_EltLayerMgr.GetDefaultLayer( this );
            m_SkinBase.SetEltMeshLayer( Layer );
            
            if( m_FaceTex != null )
            {
	            CreateMaterial();
            }
            
            CreateAndAddCharacter();
        }

        m_TimeStamp = Time.time;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public static EltShapeTriBase GetSpeTri( List<EltPoint> _lPnt, EltBase.State _State )
    {
        if( _lPnt.Count != 3 ) return null;
        return GetSpeTri( _lPnt[ 0 ].m_Pos, _lPnt[ 1 ].m_Pos, _lPnt[ 2 ].m_Pos, _State );
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public static EltShapeTriBase GetSpeTri( List<Vector2> _lPnt, EltBase.State _State )
    {
        return GetSpeTri( _State, _lPnt.ToArray() );
    }
    public static EltShapeTriBase GetSpeTri( EltBase.State _State, params Vector2[] _lPnt )
    {
        if( _lPnt.Length != 3 ) return null;
        return GetSpeTri( _lPnt[ 0 ], _lPnt[ 1 ], _lPnt[ 2 ], _State );
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public static EltShapeTriBase GetSpeTri( Vector2 _P1, Vector2 _P2, Vector2 _P3, EltBase.State _State )
    {
        // Order matters. A triangle that is both isosceles and right, such as (0,0), (1,0), (0,1),
        // becomes EltShapeTriIso, never EltShapeTriRect. All-equal sides are tested first.
        EltShapeTriBase NewElt = null;
        if( IsItEquil(_P1, _P2, _P3) == true )
        {
            NewElt = new EltShapeTriEquil( _P1, _P2, _P3, _State );
        }
        else if( IsItIso(_P1, _P2, _P3) == true )
        {
            NewElt = new EltShapeTriIso( _P1, _P2, _P3, _State );
        }
        else if( IsItRect(_P1, _P2, _P3) == true )
        {
            NewElt = new EltShapeTriRect( _P1, _P2, _P3, _State );
        }
        else
        {
            NewElt = new EltShapeTriBase( _P1, _P2, _P3, _State );
        }

        return NewElt;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    private static bool IsItEquil( Vector2 _P1, Vector2 _P2, Vector2 _P3 )
    {
        float Dist1 = Vector2.Distance(_P1, _P2);
        float Dist2 = Vector2.Distance(_P1, _P3);
        float Dist3 = Vector2.Distance(_P2, _P3);
        if( Mathf.Abs(Dist1 - Dist2) < 0.0001f && Mathf.Abs(Dist1 - Dist3) < 0.0001f ) return true;

        return false;
    }
    
    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    private static bool IsItIso( Vector2 _P1, Vector2 _P2, Vector2 _P3 )
    {
        float Dist1 = Vector2.Distance(_P1, _P2);
        float Dist2 = Vector2.Distance(_P1, _P3);
        float Dist3 = Vector2.Distance(_P2, _P3);
        // True when one pair of sides matches within an absolute 0.0001 and the remaining side
        // differs, so equilateral triangles are excluded.
        if( Mathf.Abs(Dist1 - Dist2) < 0.0001f && Mathf.Abs(Dist1 - Dist3) > 0.0001f ||
            Mathf.Abs(Dist1 - Dist3) < 0.0001f && Mathf.Abs(Dist1 - Dist2) > 0.0001f ||
            Mathf.Abs(Dist2 - Dist3) < 0.0001f && Mathf.Abs(Dist2 - Dist1) > 0.0001f ) return true;

        return false;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    private static bool IsItRect( Vector2 _P1, Vector2 _P2, Vector2 _P3 )
    {
        Vector2 P12 = _P2 - _P1;
        Vector2 P13 = _P3 - _P1;
        Vector2 P23 = _P3 - _P2;
        // Exact zero dot product with no tolerance: (0,0), (3,0), (0,4) passes since
        // (3,0)·(0,4)=0.
        if( Vector2.Dot( P12, P13 ) == 0.0f ||
            Vector2.Dot( P13, P23 ) == 0.0f ||
            Vector2.Dot( P12, P23 ) == 0.0f ) return true;

        return false;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override Vector2 Snap(Vector2 _pos)
    {
        if (m_SnapCenter == Vector2.zero)
        {
            ComputeSnapeArea();
        }

        Vector2 snapPos = Vector2.zero;
        // Projects _pos onto the snap circle. The unsigned angle to +x becomes 360 minus itself
        // when _pos lies above the center and is then negated, which restores the signed direction
        // from the center.
        snapPos = _pos - m_SnapCenter;
        snapPos = snapPos.normalized;

        float angle = Vector2.Angle(snapPos, new Vector2(1.0f, 0.0f));
        if (_pos.y > m_SnapCenter.y)
        {
            angle += (180.0f - angle) * 2.0f;
        }

        angle = -(angle * Mathf.PI) / 180.0f;
        snapPos.x = m_SnapCenter.x + Mathf.Cos(angle) * m_SnapRadius;
        snapPos.y = m_SnapCenter.y + Mathf.Sin(angle) * m_SnapRadius;

        // Center (0,0), radius 5 and pos (0,10) give ring point (0,5), 5 away versus 10, so the
        // ring point wins. Pos (0,1) gives 4 versus 1, so the center wins. Anything closer than
        // half the radius, including the center itself, returns the center.
        if (Vector2.Distance(snapPos, _pos) < Vector2.Distance(m_SnapCenter, _pos))
            return snapPos;

        return m_SnapCenter;
    }

    //---------------------------------------------------------------------
    //
    //---------------------------------------------------------------------
    public override void DrawCollision( Material _mat, Color _col )
    {
        if( m_FaceTex == null) Init();

		// Built once, from the face rectangle zoomed by 0.8, while both its sides are still zero.
		if( m_RctCollision.width == 0.0f && m_RctCollision.height == 0.0f )
		{
			m_RctCollision = GeometryUtil.ZoomRect( m_RctFace, 0.8f );
		}

        _mat.SetColor("_Color", _col);
        Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctCollision), m_FaceTex, _mat);
    }

    public Vector2 GetMidPos()
    {
        // Center of m_RctCenter, which ComputeSnapeArea places on the incenter.
        return m_RctCenter.center;
    }

	public override EltCharacterBase CreateCharacter()
	{
		EltCharacterTriangle CharaTriangle = new EltCharacterTriangle( this );
		Vector2 Position = Vector2.zero;
		float Radius = 0.0f;
		// Character sits at the incircle center with the incircle radius as its size.
		GeometryUtil.CalculTriCercleInscrit( m_LPnt[ 0 ], m_LPnt[ 1 ], m_LPnt[ 2 ], out Position, out Radius );
		CharaTriangle.Init( Position, Radius );
		
		return CharaTriangle;
	}
}
