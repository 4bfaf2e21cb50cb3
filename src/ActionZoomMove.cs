/*
 * Linearly tweens the global view zoom, position or both over one duration, writing
 * GUIUtil.m_ZoomFactor and GUIUtil.m_ZoomPos every frame. Each constructor creates only the
 * interpolators it needs; a null one is skipped on start and update, so the matching global is
 * left alone.
 */
using UnityEngine;

public class ActionZoomMove : ActionBase
{
	public bool m_DoAction = false;

	ActionInterpolate m_ActInterZoom = null;
	ActionInterpolateVec m_ActInterPos = null;

	Vector2 m_PosStart=Vector2.zero;
	Vector2 m_PosEnd=Vector2.zero;

	float m_ZoomStart = 1;
	float m_ZoomEnd = 1;

	float m_Duration = 1;
	
	public ActionZoomMove(float _ZStart, float _ZEnd, Vector2 _PosStart, Vector2 _PosEnd, float _duration = 1)
	{
		m_ZoomStart = _ZStart;
		m_ZoomEnd = _ZEnd;

		m_PosStart = _PosStart;
		m_PosEnd = _PosEnd;

		m_Duration = _duration;

		m_ActInterPos = new ActionInterpolateVec(InterpolateFct.Equations.Linear, m_PosStart, m_PosEnd, m_Duration);
		m_ActInterZoom = new ActionInterpolate(InterpolateFct.Equations.Linear, m_ZoomStart, m_ZoomEnd, m_Duration);

	}

	public ActionZoomMove(float _ZStart, float _ZEnd, float _duration = 1)
	{
		m_ZoomStart = _ZStart;
		m_ZoomEnd = _ZEnd;

		// Zoom only: no position tween is created, so m_ZoomPos is never written.
		m_PosStart = m_PosEnd = GUIUtil.m_ZoomPos;

		m_Duration = _duration;

		m_ActInterZoom = new ActionInterpolate(InterpolateFct.Equations.Linear, m_ZoomStart, m_ZoomEnd, m_Duration);
	}

	public ActionZoomMove(Vector2 _PosStart, Vector2 _PosEnd, float _duration = 1)
	{
		m_PosStart = _PosStart;
		m_PosEnd = _PosEnd;

		// Position only: no zoom tween is created, so m_ZoomFactor is never written.
		m_ZoomStart = m_ZoomEnd = GUIUtil.m_ZoomFactor;

		m_Duration = _duration;

		m_ActInterPos = new ActionInterpolateVec(InterpolateFct.Equations.Linear, m_PosStart, m_PosEnd, m_Duration);
	}
	public override void StartAction()
	{
		m_DoAction = true;

		if (m_ActInterPos != null)
			m_ActInterPos.StartAction();

		if (m_ActInterZoom != null)
			m_ActInterZoom.StartAction();
	}

	public override bool Update_LL()
	{

		if (m_DoAction == false)
		{
			EndAction();
			return false;
		}

		m_DoAction = m_ActInterZoom != null ? m_ActInterZoom.Update_LL() : m_DoAction;
		// With both tweens the position result overwrites the zoom result; they share one
		// duration, so they finish together.
		m_DoAction = m_ActInterPos != null ? m_ActInterPos.Update_LL() : m_DoAction;

		if (m_ActInterPos != null)
			GUIUtil.m_ZoomPos = m_ActInterPos.GetValue();

		if (m_ActInterZoom != null)
			GUIUtil.m_ZoomFactor = m_ActInterZoom.GetValue();

		// Returns true on the frame the tweens finish; the next call sees m_DoAction false and
		// ends.
		return true;
	}
	public override void EndAction()
	{
	}
}
