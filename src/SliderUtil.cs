/*
 * Estimates slide speed from the four most recent position samples. SetStartingSlidePos must run
 * first, since the slots start null. AddSlidePos shifts in a sample only once more than Delay
 * seconds have passed, and ComputeSpeed divides the oldest-to-newest position change by its time
 * span.
 */
using UnityEngine;

public class SliderUtil
{
	// Precision on how long we need to remember for the speed.
	public class SpeedInfo
	{
		public float Pos;
		public float Timer;

		public SpeedInfo()
		{
		}

		public static float Delay = 0.025f;
	}


	public void SetStartingSlidePos(float _T)
	{
		for (int l_Cnt = 0; l_Cnt < m_Spif.Length; l_Cnt++)
		{
			m_Spif[l_Cnt] = new SpeedInfo();
			m_Spif[l_Cnt].Pos = _T;
			m_Spif[l_Cnt].Timer = Time.time;
		}
	}

	public void AddSlidePos(float _T)
	{
		if (Time.time > (m_Spif[m_Spif.Length - 1].Timer + SpeedInfo.Delay))
		{
			for (int l_Cnt = 0; l_Cnt < m_Spif.Length - 1; l_Cnt++)
			{
				m_Spif[l_Cnt].Pos = m_Spif[l_Cnt + 1].Pos;
				m_Spif[l_Cnt].Timer = m_Spif[l_Cnt + 1].Timer;
			}
			m_Spif[m_Spif.Length - 1].Pos = _T;
			m_Spif[m_Spif.Length - 1].Timer = Time.time;
		}
	}

	public float ComputeSpeed()
	{
		if (m_Spif == null)
		{
			Debug.Log("here");
		}
		float l_TimeDiff = (m_Spif[m_Spif.Length - 1].Timer - m_Spif[0].Timer);
		if (l_TimeDiff == 0.0f)
		{
			return 0.0f;
		}

		float l_PosDiff = (m_Spif[m_Spif.Length - 1].Pos - m_Spif[0].Pos);
		// Positions 0 and 30 at times 0 and 0.09 give about 333 units per second.
		return l_PosDiff / l_TimeDiff;
	}

	private SpeedInfo[] m_Spif = new SpeedInfo[4];
}
