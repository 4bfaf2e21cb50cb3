using UnityEngine;

// This class is used when dealing with Rect on fast changing frame rates.
//	 Two services are there: can compute Rect in screen Rect, and stores the origin real Rect.
public class RealRect {

	Rect m_OriginRect;
	Rect m_ScreenRect;

	public RealRect(Rect _rct)
	{
		SetOriginRect(_rct);
	}

	public Rect OriginRect{get{return m_OriginRect;}}
	public Rect ScreenRect
	{
		get
		{
			// Recomputed on every read so the result follows the current zoom; the value stored by
			// SetOriginRect is overwritten each time.
			ComputeScreenRect();
			return m_ScreenRect;
		}
	}	//	Re-compute with GUIUtil.m_ZoomFactor and GUIUtil.m_ZoomPos

	public void SetOriginRect(Rect _rct)
	{
		m_OriginRect = _rct;
		ComputeScreenRect();
	}

	void ComputeScreenRect()
	{
		m_ScreenRect = GUIUtil.AdaptRealToScreen(m_OriginRect , GUIUtil.m_ZoomFactor , GUIUtil.m_ZoomPos);
	}
}
