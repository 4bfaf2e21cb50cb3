/*
 * Models an unbounded line through two points. A touch checks only the distance to the line, every
 * point counts as inside its sector, and Snap projects onto the full line. GetPntShape samples the
 * part of the line that crosses the screen, and serialization adds nothing beyond the base.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class EltLine : EltLineBase
{
    public EltLine()
    {
    }

    public EltLine(Vector2 _P1, Vector2 _P2, State _State = State.Constructed) : base(_P1, _P2, _State)
    {
    }

    public EltLine( EltLineBase _lineb, State _State ) : base(_lineb.m_P1, _lineb.m_P2, _State) {}

    public override EltBase Clone()
    {
        var e = new EltLine();
        e.Copy(this);

        return e;
    }

    public override bool IsSamePlace(EltBase _Src)
    {
        // Only another EltLine can match. Two degenerate inputs (zero direction) also match, after
        // a log message.
        if (_Src is EltLine)
        {
            EltLine elt = (EltLine) _Src;
            Vector2 P1 = elt.m_P1 - elt.m_P2;
            Vector2 P2 = m_P1 - m_P2;
            if (P1.magnitude == 0 || P2.magnitude == 0)
            {
                Debug.Log("Erreur : Ligne definit par 2 meme point");
                return true;
            }

            // Parallel directions are not enough: the vector from the other line's P1 to this P2
            // must also be parallel, which makes the two lines collinear.
            if (EltFunc.AreParallel(P1, P2))
            {
                Vector2 S1 = elt.m_P1 - elt.m_P2;
                Vector2 S2 = elt.m_P1 - m_P2;
                // A zero S2 means this P2 coincides with the other's P1, which is already a shared
                // point on a parallel line.
                if (S2.magnitude == 0 || EltFunc.AreParallel(S1, S2))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public override bool DoTouch(Vector2 _P, float _Dist)
    {
        // There is no sector test, so points beyond either endpoint still touch.
        return EltFunc.LineTouchPnt(_P, m_P1, m_P2, _Dist);
    }

    public override bool PntIsInSector(Vector2 _P)
    {
        return true; // TOUJOURS vrai pour une line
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

    public override Vector2 Snap(Vector2 _pos)
    {
        return EltFunc.PntProjectedOnLine(_pos, m_P1, m_P2);
    }

    /// <summary>
    /// Walks back from _P1 in unit steps until off screen, then forward into the screen, then
    /// across it in steps of 5. If _P1 starts off screen, the walk starts far enough back to cover the
    /// screen and stops once past it.
    /// </summary>
    public static List<Vector2> GetPntShapeLL(Vector2 _P1, Vector2 _P2)
    {
        List<Vector2> lPnt = new List<Vector2>();

        Vector2 Dir = (_P2 - _P1).normalized;
        Vector2 CurrentPos = _P1;
        // A zero direction (coincident points) yields an empty list.
        if (Dir == Vector2.zero)
            return lPnt;
        // MaxDist bounds the forward walk, so a line that never enters the screen ends after
        // travelling MaxDist past _P1 instead of looping forever.
        float MaxDist = Vector2.Distance(_P1, ScreenMgr.ScreenReal.center) + ScreenMgr.ScreenReal.size.magnitude;
        if (!ScreenMgr.ScreenReal.Contains(CurrentPos))
            CurrentPos -= Dir * MaxDist;

        // When starting inside the screen, the walk goes back in unit steps without recording
        // points until it leaves the screen.
        while (ScreenMgr.ScreenReal.Contains(CurrentPos))
            CurrentPos -= Dir;
        lPnt.Add(CurrentPos);
        while (!ScreenMgr.ScreenReal.Contains(CurrentPos) && Vector2.Dot(CurrentPos - _P1, Dir) <= MaxDist)
        {
            CurrentPos += Dir;
            lPnt.Add(CurrentPos);
        }
        // Skipped entirely if the line never reached the screen.
        while (ScreenMgr.ScreenReal.Contains(CurrentPos))
        {
            CurrentPos += Dir * 5.0f;
            lPnt.Add(CurrentPos);
        }

        return lPnt;
    }

    public override List<Vector2> GetPntShape()
    {
        return GetPntShapeLL( m_P1, m_P2 );
    }
}
