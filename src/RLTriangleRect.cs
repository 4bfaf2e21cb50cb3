/*
 * Places the third vertex for the Rectangle Triangle tool: one base end, shifted along normalized
 * perp by the distance at which the pointer projects onto the ptToSym–otherPt line.
 */
using UnityEngine;

public class RlTriangleRect : RlTriEquil
{
    public RlTriangleRect()
    {
        m_Name = "Rectangle Triangle";
    }

    protected override void ComputeTriangleTop(Vector2 _RefPos)
    {
        Vector2 ptToSym = new Vector2();
        Vector2 otherPt = new Vector2();
        EltFunc.ComputeMediatrice(ref ptToSym, ref otherPt, m_P1, m_P2);

        Vector2 perp = EltFunc.ComputePerpendicular(m_P1, m_P2);
        m_MiddlePt = EltFunc.ComputeMiddle(m_P1, m_P2);
        Vector2 pt = m_P1;
        // A pointer past m_MiddlePt towards P2 (dot above 1) puts the shifted corner at P2;
        // otherwise it goes at P1.
        if (Vector2.Dot(m_P2 - m_P1, _RefPos - m_MiddlePt) > 1)
        {
            pt = m_P2;
        }
        Vector2 proj = EltFunc.PntProjectedOnLine(_RefPos, ptToSym, otherPt);
        float norm = Vector2.SqrMagnitude((proj - m_MiddlePt));
        if (Vector2.Dot(ptToSym - otherPt, _RefPos - m_MiddlePt) > 1)
        {
            m_P3 = pt - perp.normalized * Mathf.Sqrt(norm);
        }
        else
        {
            m_P3 = pt + perp.normalized * Mathf.Sqrt(norm);
        }
    }
}
