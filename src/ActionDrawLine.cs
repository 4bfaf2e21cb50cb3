/*
 * Animates a blue segment that grows from a line element's start toward its end, hiding the
 * element meanwhile and showing it again when done. StartAction pushes the endpoints of full and
 * half lines out until they leave the real screen rectangle, then starts a 0.3 s ease-out
 * interpolation of the tip. Update_LL advances it into m_Pt3, and OnGUI draws from m_Pt1 to m_Pt3.
 * Once the interpolation ends, the next Update_LL or OnGUI calls EndAction.
 */
using UnityEngine;
using static InterpolateFct;

public class ActionDrawLine : ActionBase
{

	bool m_DoAction = false;
	public Vector2 m_Pt1 = Vector2.zero;

	public Vector2 m_Pt2 = Vector2.zero;

	public Vector2 m_Pt3 = Vector2.zero;

	public EltLineBase m_Elt = null;

	ActionInterpolateVec m_ActInter;

	float m_Duration = 0.3f;

	public ActionDrawLine ( EltLineBase _elt )
	{
		m_Elt = _elt;
	}

	public override void StartAction ()
	{
		m_DoAction = true;
		m_Pt1 = m_Elt.m_P1;
		m_Pt2 = m_Elt.m_P2;

		m_Elt.m_DrawElt = false;

		// Exact type checks, so subclasses of EltLine or EltLineHalf are drawn only between their
		// own two points, as are lines whose two points coincide and so have no direction.
		if ( m_Pt1 != m_Pt2 && ( m_Elt.GetType() == typeof(EltLine) || m_Elt.GetType() == typeof(EltLineHalf) ) )
		{
			// Unit direction from P1 to P2, so each loop step moves an end one real unit; for
			// example P1 (0,0) and P2 (3,4) give (0.6,0.8).
			Vector2 norm_vec = m_Pt2 - m_Pt1;
			norm_vec = norm_vec.normalized;

			// Only a full EltLine is extended backwards past P1; a half line keeps P1 as its fixed
			// start.
			if ( m_Elt.GetType() == typeof(EltLine) )
				while ( ScreenMgr.ScreenReal.Contains ( m_Pt1 ))
					m_Pt1 -= norm_vec;

			while ( ScreenMgr.ScreenReal.Contains ( m_Pt2 ))
					m_Pt2 += norm_vec;
		}

		m_Duration = 0.3f;

		m_ActInter = new ActionInterpolateVec ( Equations.QuadEaseOut, m_Pt1, m_Pt2, m_Duration );
		m_ActInter.StartAction();
	}

	public override bool Update_LL ()
	{
		if ( !m_DoAction )
		{
			EndAction();
			return false;
		}

		// Becomes false once the interpolation finishes, but m_Pt3 still takes its final value on
		// that frame.
		m_DoAction = m_ActInter.Update_LL();
		m_Pt3 = m_ActInter.GetValue();

		return true;
	}

	public override bool OnGUI ()
	{
		if ( !m_DoAction )
		{
			EndAction();
			return false;
		}
		
		// Both points are in real coordinates and are converted to screen space here.
		DrawMgr.DrawSegment (	GUIUtil.AdaptRealToScreen( m_Pt1 ), 
		                     GUIUtil.AdaptRealToScreen( m_Pt3 ),
		                     2f,
		                     Color.blue, 
		                     DrawMgr.AdaptMode.No
		                     );

		return true;
	}

	public override void EndAction ()
	{
		m_Elt.m_DrawElt = true;
	}
}
