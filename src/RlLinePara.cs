/*
 * Builds a line through a point parallel to a chosen line, reusing the picking flow of RlLinePerp.
 * Candidate points that lie on the chosen line are rejected. ComputeBasePoint projects m_P2 onto
 * the line and updates the preview line m_ParaLine. ExecuteRule copies the direction of the chosen
 * line onto the picked point, hides the new line and queues an animation to draw it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlLinePara : RlLinePerp
{
    public RlLinePara()
    {
        m_Name = "Parallel Line";
    }

    /// <summary>
    /// A preview-only line that is reused and rewritten by each ComputeBasePoint call. It is never
    /// added to the graph.
    /// </summary>
    public EltLine m_ParaLine = new EltLine();

    public override bool IsValidPnt(ref Vector2 VFound, Vector2 _P1, float _DistMin)
    {
        bool _ret = base.IsValidPnt(ref VFound, _P1, _DistMin);
        if (m_Line != null)
        {
            // A point on the chosen line would give a parallel identical to that line, so a point
            // touching it within Mathf.Epsilon is refused.
            _ret = _ret && !m_Line.DoTouch(VFound, Mathf.Epsilon);
        }
        return _ret;
    }

    protected override void ComputeBasePoint()
    {
        // m_P1 is the foot of m_P2 on the chosen line, so m_P1→m_P2 is normal to that line.
        // Turning it again with ComputePerpendicular gives the preview direction through m_P2.
        m_P1 = EltFunc.PntProjectedOnLine(m_P2, m_Line.m_P1, m_Line.m_P2);

        
        Vector2 _PerpPnt = EltFunc.ComputePerpendicular(m_P1, m_P2);

        m_ParaLine.m_P1 = m_P2;
        m_ParaLine.m_P2 = m_P2 + _PerpPnt;
    }

    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        if (_lEltB.Count == 2 && _lEltB[0] is EltLineBase && _lEltB[1] is EltPoint)
        {
            EltLineBase _Line1 = (EltLineBase)_lEltB[0];
            EltPoint _Point = (EltPoint)_lEltB[1];

            // The new line keeps the chosen line's direction vector. For example, a line from
            // (0,0) to (4,0) and a point (1,3) give a line from (1,3) to (5,3).
            EltLine _Line = new EltLine(_Point.m_Pos, _Point.m_Pos + _Line1.m_P2 - _Line1.m_P1, EltLine.State.Constructed);
            _Line.m_DrawElt = false;
            ActionDrawLine _TestJLine = new ActionDrawLine(_Line);
            LvInst.m_Inst.m_ActMgr.Add(_TestJLine);

            _graph.AddElt(_Line, 0, null, true, true);

            return true;
        }
        return false;
    }
    public override void OnGUI()
    {
        float _PastTime = Time.time - m_LastChangeTime;

        switch (m_State)
        {
            case State.UnSelected:
                break;
            case State.Started:
                break;
            case State.Clic1Done:
                // For 0.3 s after each click, a white dot shrinking from size 12 marks the point.
                // After that, the red parallel preview is drawn in its place.
                if (_PastTime < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P1, (0.3f - _PastTime) * 40, Color.white, DrawMgr.AdaptMode.AdaptWidth);
                }
                else
                {
                    DrawElt(m_ParaLine.m_P1, m_ParaLine.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                }
                break;
            case State.Clic2Done:
                if (_PastTime < 0.3f)
                {
                    DrawMgr.DrawPnt(m_P2, (0.3f - _PastTime) * 40, Color.white, DrawMgr.AdaptMode.AdaptWidth);
                }
                else
                {
                    DrawElt(m_ParaLine.m_P1, m_ParaLine.m_P2, EltBase.m_BaseWidth * 2, new Color(1, 0.2f, 0.2f, 0.6f));
                }
                break;
        }
    }
}
