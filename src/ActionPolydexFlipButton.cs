/*
 * Slides a flip button along its local z axis by 75 units over m_Duration seconds. Appearing
 * starts at Polydex.m_FlipBtHiddenPos and bounces outward, while disappearing starts 75 units out
 * and eases back with QuintEaseOut.
 */
using UnityEngine;

public class ActionPolydexFlipButton : ActionBase
{
	public bool m_IsPlaying;
	
	public float m_Duration = 0.5f;
	float m_StartTime;
	float m_WantedOffset = 75f;
	
	Vector3 m_StartPos = Vector3.zero;
	Vector3 m_Pos = Vector3.zero;
	
	GameObject m_FlipBtGO;

	bool m_IsAppearing = true;
	InterpolateFct.Equations m_Equation;
	
	public ActionPolydexFlipButton (GameObject _FlipBtGO, bool _IsAppearing)
	{
		m_FlipBtGO = _FlipBtGO;
		m_IsAppearing = _IsAppearing;

		m_Equation = InterpolateFct.Equations.QuintEaseOut;
		if (m_IsAppearing)
			m_Equation = InterpolateFct.Equations.BounceEaseOut;
	}
		
	public override void StartAction ()
	{
		m_StartTime = Time.time;
		m_IsPlaying = true;
		
		if (m_IsAppearing)
			m_StartPos = m_Pos = Polydex.m_FlipBtHiddenPos;
		else
			m_StartPos = m_Pos = Polydex.m_FlipBtHiddenPos + new Vector3 (0, 0, m_WantedOffset);
		
		// With a negative offset, the end position is (hidden + 75) - 75, which is the hidden
		// position.
		if (!m_IsAppearing)
			m_WantedOffset = -m_WantedOffset;
	}
	
	public override bool Update_LL ()
	{
		float time = Time.time - m_StartTime;
		// Once the duration has passed, Update_LL returns false.
		m_IsPlaying = (time < m_Duration);
		if (m_IsPlaying)
		{
			float OffsetZ = InterpolateFct.Interpol (m_Equation, time, 0, m_WantedOffset, m_Duration);
			
			m_Pos.z = m_StartPos.z + OffsetZ;
			
			m_FlipBtGO.transform.localPosition = m_Pos;
		}
		else
		{
			// Snaps to the exact end position, because the last interpolated frame can stop short
			// of it.
			m_FlipBtGO.transform.localPosition = m_StartPos + new Vector3 (0, 0, m_WantedOffset);
		}
		
		return m_IsPlaying;
	}
	
	public override void Abort ()
	{
		base.Abort ();
		m_IsPlaying = false;
	}
	
	public override void EndAction ()
	{
	}
}
