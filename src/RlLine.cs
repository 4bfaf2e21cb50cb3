/*
 * Draws and builds an infinite line through two points. The point picking comes from
 * RlLineSegment, and only the preview shape and the element created here differ.
 */
using UnityEngine;
using System.Collections.Generic;
public class RlLine : RlLineSegment
{
    public RlLine()
    {
        m_Name = "Line";
    }

    
    public override void DrawElt(Vector2 _P1, Vector2 _P2, float _Width, Color col)
    {
        DrawMgr.DrawLine(_P1, _P2, _Width, col, DrawMgr.AdaptMode.AdaptWidth);
    }


    
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        // Two points are required. They are copied into m_LEltClicked, and the line is built
        // through them in the order given.
        if (_lEltB.Count == 2 && _lEltB[0] is EltPoint && _lEltB[1] is EltPoint)
        {
            if (m_LEltClicked == null)
            {
                m_LEltClicked = new List<EltBase>();
            }
            m_LEltClicked.Clear();
            m_LEltClicked.AddRange(_lEltB);

            EltPoint _Pa = (EltPoint)_lEltB[0];
            EltPoint _Pb = (EltPoint)_lEltB[1];


            EltLine _Line = new EltLine(_Pa.m_Pos, _Pb.m_Pos, EltLine.State.Constructed);
            _graph.AddElt(_Line, 0, null, true, true);

            return true;
        }
        return false;
    }
}
