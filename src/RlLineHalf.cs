/*
 * Draws and builds a half-line that starts at the first picked point and passes through the
 * second. The picking flow comes from RlLineSegment.
 */
using UnityEngine;
using System.Collections.Generic;
public class RlLineHalf : RlLineSegment
{
    public RlLineHalf()
    {
        m_Name = "HalfLine";
    }

    
    public override void DrawElt(Vector2 _P1, Vector2 _P2, float _Width, Color col)
    {
        DrawMgr.DrawHalfLine(_P1, _P2, _Width, col, DrawMgr.AdaptMode.AdaptWidth);
    }


    
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        // Two points are required, and their order matters: the first becomes the origin of the
        // half-line.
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


            EltLineHalf _Line = new EltLineHalf(_Pa.m_Pos, _Pb.m_Pos, EltLine.State.Constructed);
            _graph.AddElt(_Line, 0, null, true, true);

            return true;
        }
        return false;
    }
}
