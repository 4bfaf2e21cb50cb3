/*
 * Builds a square on P1–P2: P4 and P3 are P1 and P2 shifted along normalized perp by the length of
 * P1–P2, on the pointer's side.
 */
using UnityEngine;

public class RlQuadSquare : RlQuadRect
{
    public RlQuadSquare()
    {
        m_Name = "Square";
    }

    protected override void ComputeTop(Vector2 _RefPos)
    {
        Vector2 ptToSym = new Vector2();
        Vector2 otherPt = new Vector2();
        EltFunc.ComputeMediatrice(ref ptToSym, ref otherPt, m_P1, m_P2);

        Vector2 perp = EltFunc.ComputePerpendicular(m_P1, m_P2);
        Vector2 middlePt = EltFunc.ComputeMiddle(m_P1, m_P2);
        // Side length; for example, P1 (0,0) and P2 (3,4) give d = 5.
        float d = (m_P1 - m_P2).magnitude;
        if (Vector2.Dot(ptToSym - otherPt, _RefPos - middlePt) > 1)
        {
            m_P4 = m_P1 - perp.normalized * d;
            m_P3 = m_P2 - perp.normalized * d;
        }
        else
        {
            m_P4 = m_P1 + perp.normalized * d;
            m_P3 = m_P2 + perp.normalized * d;
        }
    }
}
