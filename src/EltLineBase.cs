/*
 * Base class for line-like elements defined by two points. It handles copying, creating the line
 * skin, endpoint equality in either order, serializing the points and a Snap that projects onto
 * the line. Subclasses override touch, sector, snap and shape behaviour to make the line
 * unbounded, a ray or a segment.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class EltLineBase : EltBase
{
    public Vector2 m_P1 = new Vector2();
    public Vector2 m_P2 = new Vector2();

    public EltLineBase() { }

    public EltLineBase(Vector2 _P1, Vector2 _P2, State _State) { m_P1 = _P1; m_P2 = _P2; m_State = _State; }

    public override EltBase Clone()
    {
        EltLineBase newElt = new EltLineBase();
        newElt.Copy(this);
        return newElt;
    }

    public override void Copy(EltBase _Src)
    {
        // Expects an EltLineBase source; the endpoints are copied by value.
        EltLineBase _SrcLine = _Src as EltLineBase;
        base.Copy(_SrcLine);
        m_P1 = _SrcLine.m_P1;
        m_P2 = _SrcLine.m_P2;
    }

    public override void CreateSkin()
    {
        // Any existing skin is released before a new line skin is fetched and linked back to this
        // element.
        DestroySkin();

        m_SkinBase = SkinMgr.Inst.GetNewSkinLine() as SkinEltBase;
        m_SkinBase.m_Elt = this;
    }

    public override bool IsSamePlace(EltBase _Src)
    {
        if (_Src is EltLineBase)
        {
            EltLineBase _EltLineSrc = (EltLineBase) _Src;
            // Endpoints are matched directly and then crossed, so reversed lines count as the same
            // place.
            var b = EltFunc.IsSamePlace(_EltLineSrc.m_P1, m_P1);
            var c = EltFunc.IsSamePlace(_EltLineSrc.m_P2, m_P2);
            if (b && c)
            {
                return true;
            }
            else
            {
               b = EltFunc.IsSamePlace(_EltLineSrc.m_P1, m_P2);
               c = EltFunc.IsSamePlace(_EltLineSrc.m_P2, m_P1);
               if (b && c)
               {
                   return true;
               }
            }
        }
        return false;
    }

    public override void Draw()
    {
        // The ribbon mesh is built only on the first draw, and the timestamp marks it as built.
        if (m_TimeStamp == 0.0f)
        {
            ShapeMgr.Inst.CreateRibbonMeshFromSkin((SkinLineBase)m_SkinBase);
        }
        m_TimeStamp = Time.time;
    }

    public override bool DoTouch(Vector2 _P, float _Dist)
    {
        if (!EltFunc.LineTouchPnt(_P, m_P1, m_P2, _Dist))
        {
            return false;
        }
        return EltFunc.PntIsInsideSegmentSector(_P, m_P1, m_P2);
    }

    public virtual bool PntIsInSector(Vector2 _P)
    {
        return EltFunc.PntIsInsideSegmentSector(_P, m_P1, m_P2);
    }

    public override EltBase Deserialize(Dictionary<string, object> _data)
    {
        base.Deserialize(_data);
        var request = new JSONRequest(_data);
        m_P1 = request.DecodeType<Vector2>("m_P1", null);
        m_P2 = request.DecodeType<Vector2>("m_P2", null);
        return this;
    }

    public override Dictionary<string, object> GenerateDico()
    {
        Dictionary<string, object> dico = base.GenerateDico();
        dico.Add("m_P1", VectorExtension.ToJson(m_P1));
        dico.Add("m_P2", VectorExtension.ToJson(m_P2));

        return dico;
    }

    public override string Serialize()
    {
        return Json.Serialize(GenerateDico(), true);
    }

    /**
     * Projection de _pos sur la droite (P1,P2)
     * Renvoie 0 si pnt d'accroche not contenu dans le segment
     */
    public override Vector2 Snap(Vector2 _pos)
    {
        // The result is zero when the projection lies more than one segment length from P1 on
        // either side. With P1=(0,0) and P2=(10,0), pos (15,3) projects to (15,0), whose distance
        // 15 exceeds 10, and pos (-5,2) is caught by the first test. Pos (5,4) gives (5,0).
        Vector2 res = Vector2.zero;

        res = EltFunc.PntProjectedOnLine(_pos, m_P1, m_P2);

        Vector2 HP2 = Vector2.zero;

        HP2 = res - m_P2;
        if ((Vector2.SqrMagnitude(HP2) > Vector2.SqrMagnitude((m_P2 - m_P1))))
        {
            // The sum is near zero only when res-P2 points back toward P1, meaning res lies beyond
            // P1.
            if ((HP2.normalized + (m_P2 - m_P1).normalized).magnitude < 0.2f)
            {
                return Vector2.zero;
            }
        }
        HP2 = res - m_P1;
        if (HP2.magnitude > (m_P2 - m_P1).magnitude)
        {
            return Vector2.zero;
        }
        return res;
    }

    public override string ToString()
    {
        string ret=string.Empty;
        
        ret += this.GetType().Name + " " + m_ID + "\n";
        // Point ids are printed only when both endpoints resolve to graph points, and the level
        // instance must exist.
        if (LvInst.m_Inst.m_ELtGraphMgr.GetPoint(m_P1) != null && LvInst.m_Inst.m_ELtGraphMgr.GetPoint(m_P2) != null)
        {
            ret += "\tPT1 : " + LvInst.m_Inst.m_ELtGraphMgr.GetPoint(m_P1).m_ID.ToString() + " " + m_P1.ToString() + "\n";
            ret += "\tPT2 : " + LvInst.m_Inst.m_ELtGraphMgr.GetPoint(m_P2).m_ID.ToString() + " " + m_P2.ToString() + "\n";
        }
        ret += "\tState : " + m_State.ToString() + "\n";
        return ret;
    }

    public Vector2 GetDirection(Vector2 _pntOrigine)
    {
        Vector2 v = Vector2.zero;
        // Uses exact equality, so an origin that is not exactly one of the endpoints gives a zero
        // vector.
        if (_pntOrigine == m_P1)
            v = (m_P2 - m_P1).normalized;
        else if (_pntOrigine == m_P2)
            v = (m_P1 - m_P2).normalized;
        return v;
    }
}
