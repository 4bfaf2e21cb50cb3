/*
 * Models a ray from P1 through P2. A touch needs the point within reach of the line and on P2's
 * side of P1, and Snap rejects only projections lying behind P1. The shape is just the two
 * endpoints.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class EltLineHalf : EltLineBase
{
    public EltLineHalf()
    {
    }

    public EltLineHalf(Vector2 _P1, Vector2 _P2, State _State = State.Constructed) : base(_P1, _P2, _State)
    {
        // Logs a message when the base construction leaves no line skin.
        if (!(m_SkinBase is SkinLineBase))
        {
            Debug.Log("Morgan!");
        }
    }

    public override EltBase Clone()
    {
        EltLineHalf newElt = new EltLineHalf();

        newElt.Copy(this);
        return newElt;
    }

    public override bool IsSamePlace(EltBase _Src)
    {
        if (_Src is EltLineHalf)
        {
            var line = new EltLine(m_P1, m_P2, State.Constructed);
            // The other ray's origin must lie within 1 unit of this ray's full line.
            if (!line.DoTouch(( (EltLineHalf)_Src ).m_P1, 1f))
            {
                return false;
            }

            // Vector2.Angle is unsigned, so only the 0.2-degree upper bound matters and opposite
            // rays never match.
            float a = Vector2.Angle(m_P2 - m_P1, (((EltLineHalf) _Src).m_P2 - ((EltLineHalf) _Src).m_P1));
            if (a > -0.2f && a < 0.2f)
            {
                return true;
            }
        }
        return false;
    }

    public override bool DoTouch(Vector2 _P, float _Dist)
    {
        if (!EltFunc.LineTouchPnt(_P, m_P1, m_P2, _Dist))
        {
            return false;
        }
        // A non-negative dot product puts _P on the P2 side of P1, P1 itself included.
        return Vector2.Dot(m_P2 - m_P1, _P - m_P1) >= 0;
    }

    public override bool PntIsInSector(Vector2 _P)
    {
        return Vector2.Dot(_P - m_P1, m_P2 - m_P1) >= 0;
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
     * Projection de _pos sur la droite (P1,P2)
     * Renvoie 0 si pnt d'accroche not contenu dans le segment
     */
    public override Vector2 Snap(Vector2 _pos)
    {
        // Only the behind-P1 test of the base Snap is kept, since a ray has no far end. With
        // P1=(0,0) and P2=(10,0), pos (-15,1) gives zero and pos (50,1) gives (50,0).
        Vector2 res = Vector2.zero;

        res = EltFunc.PntProjectedOnLine(_pos, m_P1, m_P2);

        Vector2 HP2 = Vector2.zero;

        HP2 = res - m_P2;
        if ((Vector2.SqrMagnitude(HP2) > Vector2.SqrMagnitude((m_P2 - m_P1))))
        {
            if ((HP2.normalized + (m_P2 - m_P1).normalized).magnitude < 0.2f)
            {
                return Vector2.zero;
            }
        }
        return res;
    }

    public override List<Vector2> GetPntShape()
    {
        List<Vector2> lp = new List<Vector2>();
        lp.Add(m_P1);
        lp.Add(m_P2);
        return lp;
    }
}
