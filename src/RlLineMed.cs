/*
 * Builds the line that ComputeMediatrice derives from two picked points, with the picking flow
 * taken from RlLineSegment. The preview draws the segment between the points at half width,
 * together with the line through the two points ComputeMediatrice fills. ExecuteRule creates that
 * line hidden and queues an ActionDrawLine to animate it into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class RlLineMed : RlLineSegment
{
    public RlLineMed()
    {
        m_Name = "Mediatrice";
    }
    public override void DrawElt(Vector2 _P1, Vector2 _P2, float _Width, Color col)
    {
        Vector2 _Pm1 = new Vector2();
        Vector2 _Pm2 = new Vector2();


        EltFunc.ComputeMediatrice(ref _Pm1, ref _Pm2, _P1, _P2);

        DrawMgr.DrawSegment(_P1, _P2, _Width / 2, col, DrawMgr.AdaptMode.AdaptWidth);
        DrawMgr.DrawLine(_Pm1, _Pm2, _Width, col, DrawMgr.AdaptMode.AdaptWidth);

    }


    
    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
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

            Vector2 _Pm1 = new Vector2();
            Vector2 _Pm2 = new Vector2();
            EltFunc.ComputeMediatrice(ref _Pm1, ref _Pm2, _Pa.m_Pos, _Pb.m_Pos);


            EltLine _Line = new EltLine(_Pm1, _Pm2, EltLine.State.Constructed);
            // The line starts undrawn so that only the queued draw animation shows it appearing,
            // even though it joins the graph at once below.
            _Line.m_DrawElt = false;
            ActionDrawLine _TestJLine = new ActionDrawLine(_Line);
            LvInst.m_Inst.m_ActMgr.Add(_TestJLine);



            _graph.AddElt(_Line, 0, null, true, true);

            return true;
        }
        return false;
    }
}
