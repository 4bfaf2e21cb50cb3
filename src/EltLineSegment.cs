/*
 * Models a bounded segment between two points. Same-place tests accept another segment or an
 * EltLength with matching endpoints in either order, and IsSameSeg compares raw points with a
 * tight tolerance. Snap projects onto the segment, GetPntShape returns sample points along it, and
 * Draw builds the ribbon once and then draws the line skin on every call.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/*
 * Limited Line
 */

public class EltLineSegment : EltLineBase
{
    public EltLineSegment()
    {
    }

    public EltLineSegment(Vector2 _P1, Vector2 _P2, State _State = State.Constructed) : base(_P1, _P2, _State)
    {
    }

    public override EltBase Clone()
    {
        EltLineSegment newElt = new EltLineSegment();

        newElt.Copy(this);
        return newElt;
    }

    public override bool IsSamePlace(EltBase _Src)
    {
        if ( _Src is EltLineSegment )
        {
            EltLineSegment eltsamePlace = (EltLineSegment) (_Src);
            var b = EltFunc.IsSamePlace(eltsamePlace.m_P1, m_P1);
            var c = EltFunc.IsSamePlace(eltsamePlace.m_P2, m_P2);
            if (b && c)
            {
                return true;
            }
            b = EltFunc.IsSamePlace(eltsamePlace.m_P1, m_P2);
            c = EltFunc.IsSamePlace(eltsamePlace.m_P2, m_P1);
            if (b && c)
            {
                return true;
            }
        }    
        else if ( _Src is EltLength )
        {
            // Markers are compared with the same either-order endpoint rule as segments.
            return IsSamePlaceLength( (EltLength)_Src );
        }
        return false;
    }

    public bool IsSameSeg( Vector2 _p1, Vector2 _p2 )
    {
        // The tolerance is 0.001, and either endpoint order matches.
        if ( EqualUtil.AreSamePoint( _p1, m_P1, 0.001f ) || EqualUtil.AreSamePoint(_p1, m_P2, 0.001f) )
            if ( EqualUtil.AreSamePoint(_p2, m_P1, 0.001f) || EqualUtil.AreSamePoint(_p2, m_P2, 0.001f) )
                return true;
        return false;
    }

    bool IsSamePlaceLength(EltLength _elt)
    {
        if (_elt != null)
        {
            var b = EltFunc.IsSamePlace(_elt.m_P1, m_P1);
            var c = EltFunc.IsSamePlace(_elt.m_P2, m_P2);
            if (b && c)
            {
                return true;
            }
            b = EltFunc.IsSamePlace(_elt.m_P1, m_P2);
            c = EltFunc.IsSamePlace(_elt.m_P2, m_P1);
            if (b && c)
            {
                return true;
            }
        }
        return false;
    }

    public float GetLength()
    {
        return (m_P1 - m_P2).magnitude;
    }

    public override bool DoTouch(Vector2 _P, float _Dist)
    {
        if (!EltFunc.LineTouchPnt(_P, m_P1, m_P2, _Dist))
        {
            return false;
        }
        return EltFunc.PntIsInsideSegmentSector(_P, m_P1, m_P2);
    }

    public override bool PntIsInSector(Vector2 _P)
    {
        return EltFunc.PntIsInsideSegmentSector(_P, m_P1, m_P2);
    }

    public override EltBase Deserialize(Dictionary<string, object> _data)
    {
        base.Deserialize(_data);

        return this;
    }

    public override Dictionary<string, object> GenerateDico()
    {
        Dictionary<string, object> dico = base.GenerateDico();

        return dico;
    }

    public override string Serialize()
    {
        return Json.Serialize(GenerateDico(), true);
    }

    /**
     * Projection de _pos sur le segment P1P2
     * Renvoie 0 si pnt d'accroche not contenu dans le segment
     */
    public override Vector2 Snap(Vector2 _pos)
    {
        return EltFunc.PntProjectedOnSegment(_pos, m_P1, m_P2);
    }

    public static List<Vector2> GetPntShapeLL(Vector2 _P1, Vector2 _P2)
    {
        // Points fall at fractions 1/6, 1/5, 1/4, 1/3 and 1/2 of the length, then P2. Example: for
        // 60 units that is 0, 10, 12, 15, 20, 30, 60, seven points crowded toward P1.
        List<Vector2> lPnt = new List<Vector2>();

        lPnt.Add(_P1);
        int nbIte = 5;
        for (int i = 0; i < nbIte; i++)
        {
            Vector2 _pnt = _P1;
            _pnt += (_P2 - _P1).normalized * ((_P2 - _P1).magnitude / (nbIte + 1 - i));
            lPnt.Add(_pnt);
        }
        lPnt.Add(_P2);

        return lPnt;
    }

    public override List<Vector2> GetPntShape()
    {
        return GetPntShapeLL( m_P1, m_P2 );
    }

    public override void Draw()
    {
        if (m_TimeStamp == 0.0f)
        {
            // Unlike the base Draw, skin info from the current state is applied before the ribbon
            // is built.
            m_SkinBase.SetSkinInfoFromState(m_State);
            ShapeMgr.Inst.CreateRibbonMeshFromSkin((SkinLineBase)m_SkinBase);
        }
        m_TimeStamp = Time.time;
        // The skin's own Draw runs every call, not just on the first one.
        if (m_SkinBase is SkinLineBase)
        {
            (m_SkinBase as SkinLineBase).Draw();            
        }
    }
}
