using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Graph-wide searches that need the geometry of EltFunc.
/// </summary>
public static class EltGraphFunc
{
    /// <summary>
    /// New EltPoints, in the state of _EB, at each place where the line or circle _EB crosses a
    /// line or circle of the graph (cargo sub elements included). Targets and the elements of
    /// _Filtre are not crossed; an element that is neither a line nor a circle crosses nothing.
    /// Whether a point is already in the graph is left to the caller; the result holds each place
    /// once.
    /// </summary>
    public static List<EltBase> DetectIntersect(EltGraphMgr _Graph, EltBase _EB, List<EltBase> _Filtre)
    {
        List<EltBase> lResult = new List<EltBase>();
        if (!(_EB is EltLineBase) && !(_EB is EltCircle))
        {
            return lResult;
        }
        // GetFullElements hands back a shared list that AddElt refills, so it is copied first.
        List<EltBase> lElt = new List<EltBase>(_Graph.GetFullElements());
        for (int i = 0; i < lElt.Count; i++)
        {
            EltBase other = lElt[i];
            if (other == _EB || other.IsTarget() || (_Filtre != null && _Filtre.Contains(other)))
            {
                continue;
            }
            List<Vector2> lPos = Intersect(_EB, other);
            for (int j = 0; j < lPos.Count; j++)
            {
                Vector2 pos = lPos[j];
                if (!lResult.Exists(e => EltFunc.IsSamePlace(((EltPoint)e).m_Pos, pos)))
                {
                    lResult.Add(new EltPoint(pos, _EB.GetState()));
                }
            }
        }
        return lResult;
    }

    // Crossings of two lines or circles; any other pair gives none.
    static List<Vector2> Intersect(EltBase _E1, EltBase _E2)
    {
        List<Vector2> lPos = new List<Vector2>();
        if (_E1 is EltLineBase && _E2 is EltLineBase)
        {
            EltLineBase line1 = (EltLineBase)_E1;
            EltLineBase line2 = (EltLineBase)_E2;
            Vector2 inter = Vector2.zero;
            if (EltFunc.IntersectLineLine(ref inter, line1.m_P1, line1.m_P2, line2.m_P1, line2.m_P2)
                && IsOnLine(inter, line1) && IsOnLine(inter, line2))
            {
                lPos.Add(inter);
            }
        }
        else if (_E1 is EltLineBase && _E2 is EltCircle)
        {
            AddLineCircle(lPos, (EltLineBase)_E1, (EltCircle)_E2);
        }
        else if (_E1 is EltCircle && _E2 is EltLineBase)
        {
            AddLineCircle(lPos, (EltLineBase)_E2, (EltCircle)_E1);
        }
        else if (_E1 is EltCircle && _E2 is EltCircle)
        {
            AddCircleCircle(lPos, (EltCircle)_E1, (EltCircle)_E2);
        }
        return lPos;
    }

    // Within the extent of the line (EltLineBase.PntIsInSector), its two points counting as inside
    // so that a crossing computed a little past an end is kept.
    static bool IsOnLine(Vector2 _P, EltLineBase _Line)
    {
        return _Line.PntIsInSector(_P) || EltFunc.IsSamePlace(_P, _Line.m_P1) || EltFunc.IsSamePlace(_P, _Line.m_P2);
    }

    static void AddLineCircle(List<Vector2> _LPos, EltLineBase _Line, EltCircle _Circle)
    {
        Vector2 foot = EltFunc.PntProjectedOnLine(_Circle.m_Center, _Line.m_P1, _Line.m_P2);
        float dist = Vector2.Distance(foot, _Circle.m_Center);
        if (dist > _Circle.m_Radius)
        {
            return;
        }
        // A tangent line gives the same point twice; DetectIntersect keeps it once.
        Vector2 offset = (_Line.m_P2 - _Line.m_P1).normalized * Mathf.Sqrt(_Circle.m_Radius * _Circle.m_Radius - dist * dist);
        if (IsOnLine(foot - offset, _Line))
        {
            _LPos.Add(foot - offset);
        }
        if (IsOnLine(foot + offset, _Line))
        {
            _LPos.Add(foot + offset);
        }
    }

    static void AddCircleCircle(List<Vector2> _LPos, EltCircle _C1, EltCircle _C2)
    {
        Vector2 delta = _C2.m_Center - _C1.m_Center;
        float d = delta.magnitude;
        // Concentric, apart or one inside the other: no crossing.
        if (d == 0f || d > _C1.m_Radius + _C2.m_Radius || d < Mathf.Abs(_C1.m_Radius - _C2.m_Radius))
        {
            return;
        }
        // a is the distance from the first centre to the chord joining the two crossings, h half
        // the chord.
        float a = (_C1.m_Radius * _C1.m_Radius - _C2.m_Radius * _C2.m_Radius + d * d) / (2f * d);
        float h = Mathf.Sqrt(Mathf.Max(0f, _C1.m_Radius * _C1.m_Radius - a * a));
        Vector2 chordMiddle = _C1.m_Center + delta * (a / d);
        Vector2 offset = EltFunc.ComputePerpendicular(delta / d) * h;
        _LPos.Add(chordMiddle - offset);
        _LPos.Add(chordMiddle + offset);
    }
}
