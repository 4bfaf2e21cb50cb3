/*
 * Plays a two-phase zoom on an EltPoint by writing its m_FxZoom each update: phase one eases from
 * the starting zoom to m_ZoomPart1, phase two eases from m_ZoomPart1 to m_ZoomPart2. The
 * constructor picks timings and targets by effect type, StartAction records the start time and
 * current zoom, and Update_LL drives ChangeZoom until m_TimeLengthComplete has passed, then
 * EndAction sets the final zoom.
 */
using UnityEngine;

public class ActionPointZoom : ActionBase
{
	public EltPoint m_Elt;

	/// <summary>
	/// Time.time at StartAction; every elapsed time here is measured from it.
	/// </summary>
	protected float m_StartTime;
	protected float m_TimeLengthPart1 = 1;
	protected float m_TimeLengthPart2 = 1;
	/// <summary>
	/// Total running time, which can exceed one part1+part2 cycle so the zoom repeats.
	/// </summary>
	protected float m_TimeLengthComplete = 1;
	protected Vector2 m_Zoom0 = new Vector2 (1, 1);
	protected Vector2 m_ZoomPart1 = new Vector2 (2, 2);
	protected Vector2 m_ZoomPart2 = new Vector2 (1, 1);
	protected InterpolateFct.Equations m_EquationPart1 = InterpolateFct.Equations.BounceEaseOut;
	protected InterpolateFct.Equations m_EquationPart2 = InterpolateFct.Equations.BounceEaseOut;

	public enum FxType
	{
		Creation,
		Selected,
		Custom
	}
	
	public ActionPointZoom (EltPoint _elt, FxType _FxType)
	{
		m_Elt = _elt;
		// Custom matches no case, so the field initializers stay in effect.
		switch (_FxType)
		{
		case FxType.Creation:
			SetParameterFxTypeCreation ();
			break;
		case FxType.Selected:
			SetParameterFxTypeSelected ();
			break;
		}
	}

	void SetParameterFxTypeCreation ()
	{
		m_TimeLengthPart1 = 0.6f;
		m_TimeLengthPart2 = 0.4f;
		m_TimeLengthComplete = m_TimeLengthPart1 + m_TimeLengthPart2;
		m_Zoom0 = new Vector2 (0, 0);
		m_ZoomPart1 = new Vector2 (2, 2);
		m_ZoomPart2 = new Vector2 (1, 1);
		m_EquationPart1 = InterpolateFct.Equations.BounceEaseOut;
		m_EquationPart2 = InterpolateFct.Equations.BounceEaseOut;
	}

	void SetParameterFxTypeSelected ()
	{
		m_TimeLengthPart1 = 1;
		m_TimeLengthPart2 = 1;
		// Each cycle is 1 + 1 = 2 seconds and the total is 200 seconds, so the pulse runs 100
		// times.
		m_TimeLengthComplete = (m_TimeLengthPart1 + m_TimeLengthPart2) * 100;
		m_Zoom0 = new Vector2 (1, 1);
		m_ZoomPart1 = new Vector2 (2, 2);
		m_ZoomPart2 = new Vector2 (1, 1);
		m_EquationPart1 = InterpolateFct.Equations.BounceEaseOut;
		m_EquationPart2 = InterpolateFct.Equations.BounceEaseOut;
	}
	

	public override void StartAction ()
	{
		m_StartTime = Time.time;
		// Replaces the m_Zoom0 set by the constructor, so phase one starts from the element's
		// current zoom.
		m_Zoom0 = m_Elt.m_FxZoom;
	}

	public override bool Update_LL ()
	{
		if (Time.time > m_StartTime + m_TimeLengthComplete)
		{
			EndAction ();
			return false;
		}

		ChangeZoom ();
		return true;
	}

	void ChangeZoom ()
	{
		// Wraps elapsed time into one cycle: with Selected, 5.3 seconds becomes 1.3, which lands
		// in phase two at 0.3 seconds.
		float time = Mathf.Repeat (Time.time - m_StartTime, m_TimeLengthPart1 + m_TimeLengthPart2);

		if (time < m_TimeLengthPart1)
		{
			// The fourth argument is the change from the start value, not the target itself.
			m_Elt.m_FxZoom.x = InterpolateFct.Interpol (m_EquationPart1, time, m_Zoom0.x, m_ZoomPart1.x - m_Zoom0.x, m_TimeLengthPart1);
			m_Elt.m_FxZoom.y = InterpolateFct.Interpol (m_EquationPart1, time, m_Zoom0.y, m_ZoomPart1.y  - m_Zoom0.y, m_TimeLengthPart1);
		}
		else if (time < m_TimeLengthPart1 + m_TimeLengthPart2)
		{
			m_Elt.m_FxZoom.x = InterpolateFct.Interpol (m_EquationPart2, time - m_TimeLengthPart1, m_ZoomPart1.x, m_ZoomPart2.x - m_ZoomPart1.x, m_TimeLengthPart2);
			m_Elt.m_FxZoom.y = InterpolateFct.Interpol (m_EquationPart2, time - m_TimeLengthPart1, m_ZoomPart1.y, m_ZoomPart2.y - m_ZoomPart1.y, m_TimeLengthPart2);
		}
	}

	public override void EndAction ()
	{
		m_Elt.m_FxZoom.x = m_ZoomPart2.x;
		m_Elt.m_FxZoom.y = m_ZoomPart2.y;
	}
}
