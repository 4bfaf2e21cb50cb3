/*
 * Places the apex for the Isosceles Triangle tool on the line through ptToSym and otherPt, at the
 * distance from m_MiddlePt where the pointer projects onto that line.
 */
using UnityEngine;

public class RlTriangleIso : RlTriEquil
{
    public RlTriangleIso()
    {
        m_Name = "Isosceles Triangle";
    }

    protected override void ComputeTriangleTop(Vector2 _RefPos)
    {
        Vector2 ptToSym = new Vector2();
        Vector2 otherPt = new Vector2();

        EltFunc.ComputeMediatrice(ref ptToSym, ref otherPt, m_P1, m_P2);

        m_MiddlePt = EltFunc.ComputeMiddle(m_P1, m_P2);
        Vector2 proj = EltFunc.PntProjectedOnLine(_RefPos, ptToSym, otherPt);
        float d = Vector2.SqrMagnitude((proj - m_MiddlePt));
        // The sign of the dot product decides which way along that line the apex goes.
        if (Vector2.Dot(ptToSym - otherPt, _RefPos - m_MiddlePt) > 1)
        {
            m_P3 = m_MiddlePt + (ptToSym - otherPt).normalized * Mathf.Sqrt(d);
        }
        else
        {
            m_P3 = m_MiddlePt + (otherPt - ptToSym).normalized * Mathf.Sqrt(d);
        }
    }
}
