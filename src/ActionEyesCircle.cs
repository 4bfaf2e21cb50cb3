/*
 * Shows an eye image over a circle element. It grows with an elastic ease, holds while the circle
 * stays in the current context or the action is forced, then shrinks away. While it is shown,
 * dragging around the circle rotates it by the angle swept around the center, and the rotation is
 * kept between drags. Update_LL recenters the rects on the circle each frame and advances the
 * series, and OnGUI draws the rotated eye.
 */
using UnityEngine;
using static InterpolateFct;

public class ActionEyesCircle : ActionBase {

	bool m_DoAction;
	Texture2D m_TexEye;
	Texture2D m_TexPupil;
	EltCircle m_Circle;

	public bool m_ForceAction;

	Rect m_RctEye = new Rect (0, 0, 0, 0);
	Rect m_RctPupil = new Rect (0, 0, 0, 0);

	ActionSerie m_ActS;
	Vector2 m_DirDecal = Vector2.zero;

	float m_RotAngle;
	float m_StartRotAngle;

	bool m_DragEnd;

	public ActionEyesCircle ( EltCircle _circle )
	{
		m_Circle = _circle;
	}

	public override void StartAction ()
	{
		m_TexEye = (Texture2D)Resources.Load("Images/cruciforme");
		m_TexPupil = (Texture2D)Resources.Load("Images/CirclePupil");
		// Target size is the radius divided by 3.5; for example, a radius of 7 gives 2.
		float big_radius = m_Circle.m_Radius / 3.5f;

		// Runs only when the circle matches the current context list, unless m_ForceAction was set
		// before StartAction.
		m_DoAction = EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[]{ m_Circle }) || m_ForceAction;

		if ( m_DoAction == true )
		{

			m_ActS = new ActionSerie();

			ActionInterpolate ActInte = new ActionInterpolate (Equations.ElasticEaseOut, 0.1f, big_radius, 0.25f );
			ActInte.m_UpdateValue += () => {m_RctEye.height = m_RctEye.width = ActInte.GetValue();
				m_RctPupil.height = m_RctPupil.width = ActInte.GetValue();};

			m_ActS.AddAction(ActInte);

			// Returns true while the circle stays in context or the action is forced, and false
			// once it leaves.
			ActionDelegate ad1 = new ActionDelegate();
			ad1.DoActionEvent += () => {
				if ( !m_ForceAction && 
				    !EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[]{ m_Circle }) ){
					return false;
				}
				return true;
			};
			m_ActS.AddAction (ad1);

			ActionInterpolate ActInte2 = new ActionInterpolate (Equations.QuadEaseOut, big_radius, 0.0f, 0.2f);
			ActInte2.m_UpdateValue += () => {m_RctEye.height = m_RctEye.width =  ActInte2.GetValue();
				m_RctPupil.height = m_RctPupil.width = ActInte2.GetValue();};

			m_ActS.AddAction(ActInte2);
			m_ActS.StartAction ();

		}
	}

	public override bool Update_LL ()
	{

		// m_ActS is null when the context check failed at start or after Abort.
		if ( !m_DoAction || m_ActS == null )
		{
			EndAction();
			return false;
		}

		// Vector from the circle center to the mouse in real coordinates; its angle is compared
		// across drag events.
		Vector2 toMouse = MouseUtil.Inst.m_CurrentEvt.m_RealPos - m_Circle.m_Center;

		if ( MouseUtil.Inst.m_DoEmit && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
		{
			if ( m_DragEnd == false )
			{
				m_StartRotAngle = Mathf.Atan2( toMouse.y, toMouse.x );
			}
			else
			{
				m_StartRotAngle = Mathf.Atan2( toMouse.y, toMouse.x );
				// Subtracting the held rotation lets a new drag continue from it. Example: a
				// rotation of 0.5 rad and a drag starting at 1.0 give a start of 0.5, and moving
				// to 1.2 then gives 0.7.
				m_StartRotAngle -= m_RotAngle;
			}
		}
		else if ( MouseUtil.Inst.m_DoEmit && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragMove)
		{
			m_RotAngle = Mathf.Atan2( toMouse.y, toMouse.x );
			// Angles here are radians, so their difference never reaches DeltaAngle's degree wrap
			// and is returned as a plain difference.
			m_RotAngle = Mathf.DeltaAngle(m_StartRotAngle, m_RotAngle);
		}
		else if ( MouseUtil.Inst.m_DoEmit && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd)
		{
			m_DragEnd = true;
			m_StartRotAngle = m_RotAngle;
		}


		// Centers both rects on the circle using the sizes set by the interpolations.
		m_RctEye.x = m_Circle.m_Center.x - m_RctEye.width / 2f;
		m_RctEye.y = m_Circle.m_Center.y - m_RctEye.height / 2f;

		m_RctPupil.x = m_Circle.m_Center.x - m_RctPupil.width / 2f;
		m_RctPupil.y = m_Circle.m_Center.y - m_RctPupil.height / 2f;

		m_RctPupil.x += m_DirDecal.x;
		m_RctPupil.y += m_DirDecal.y;

		// False once the series ends; this frame still returns true, and the next OnGUI or
		// Update_LL ends the action.
		m_DoAction = m_ActS.Update_LL();

		return true;
	}

	public override void EndAction ()
	{

	}

	public override bool OnGUI ()
	{
		if ( !m_DoAction ){
			EndAction();
			return false;
		}

		if ( m_TexEye != null )
		{

			Rect eye_screen = GUIUtil.AdaptRealToScreen(m_RctEye);
			// Rotates the GUI around the eye's center, then rotates back so later GUI drawing is
			// not turned.
			GUIUtility.RotateAroundPivot(m_RotAngle * Mathf.Rad2Deg, eye_screen.center );
			GUI.DrawTexture (eye_screen, m_TexEye);
			GUIUtility.RotateAroundPivot(-m_RotAngle * Mathf.Rad2Deg, eye_screen.center );
		}

		return true;
	}

	public override void Abort ()
	{
		if ( m_ActS != null ){

			// The inner series is aborted and dropped, so Update_LL stops at its null check.
			m_ActS.Abort();

			m_ActS = null;
		}

		m_DoAction = false;


		base.Abort ();
	}
}
