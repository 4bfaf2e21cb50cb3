/*
 * Builds a parallelogram whose fourth corner completes the opposite side, P4 = P1 + (P3 - P2).
 */
using UnityEngine;

public class RlQuadPara : RlQuadRect {
	
	public RlQuadPara()
	{
		m_Name = "Parallelogram";
	}
	
	override protected void ComputeTop( Vector2 _RefPos)
	{
		m_P3 = _RefPos; 
		m_P4 = m_P1 + (m_P3 -m_P2);
	}
}
