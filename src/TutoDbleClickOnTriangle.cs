/*
 * Runs a tutorial that shows a hand double-clicking a triangle, as a time-driven state machine
 * stepped by Update_LL and drawn by OnGUI. StartAction picks the triangle and FindTargetForAction
 * gates each run. Each state owns one hand animation, which is created on entry, polled until it
 * reports done, then ended and nulled before the next state starts. A non-interruptible tutorial
 * first shows a text hint and then sends a real double-click input at the triangle; otherwise only
 * the animation plays.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tuto demandant a l'utilisateur de double-cliquer sur un triangle.
/// </summary>
class TutoDbleClickOnTriangle : TutoControl
{
	public TutoDbleClickOnTriangle()
	{
		m_TextDisplayDuration	= 3f;
		float w					= 500;
		float h					= 100;
		// The label is 500 by 100 in standard screen units, centred horizontally and 200 units
		// below the vertical centre; its x, for example, is half the standard width minus 250.
		m_RLabel1				= new Rect(ScreenMgr.ScreenStandard.width / 2.0f - w / 2.0f, ScreenMgr.ScreenStandard.height / 2.0f - h / 2.0f + 200, w, h);
		m_RLabel1				= GUIUtil.AdaptToScreenR(m_RLabel1);
	}

	protected override bool FindTargetForAction()
	{
		if (!base.FindTargetForAction())
		{
			return false;
		}

		// With more than three lengths in the graph the tutorial does not run; SetInGameMode
		// removes one length when the count is above three.
		if (LvInst.GetGraphMgr().GetLEltFromType<EltLength>().Count > 3)
		{
			return false;
		}
		// m_Triangle is only set in StartAction, so this fails until a triangle was found there.
		if (m_Triangle == null)
		{
			return false;
		}

		return true;
	}
	
	public override void StartAction()
	{
		base.StartAction();
		m_State = State.Intro;

		List<EltShapeTriBase> lTri = LvInst.GetGraphMgr().GetLEltFromType<EltShapeTriBase>();
		// Takes the first non-null triangle in list order; a triangle already held from an earlier
		// start is kept, because the assignment requires m_Triangle to be null.
		for (int i = 0; i < lTri.Count; ++i)
		{
			var tri = lTri[i];
			if (tri != null && m_Triangle == null)
			{
				m_Triangle = tri;
				break;
			}
		}
	}

	Vector2 GetTrianglePos()
	{
		return GUIUtil.AdaptRealToStd(m_Triangle.GetMidPos());
	}

	void StartMoveToTriangle()
	{
		m_State = State.MoveToTriangle;
		m_TutoMoveHand = new TutoMoveHandAnim();
		SetMoveToCardParams(ref m_TutoMoveHand, GetTrianglePos(), GetTrianglePos(), 0.333f);
		m_TutoMoveHand.StartAction();
	}

	void StartDbleClickTriangle()
	{
		m_State = State.DoubleClick;

		m_TutoClickHand = new TutoClickHandAnim();
		SetDoubleTapParams(ref m_TutoClickHand, GetTrianglePos());

		m_TutoClickHand.StartAction();
	}

	void DoDoubleClicInput()
	{
		// Builds a click-down event at the triangle centre, with its screen position derived from
		// the real position and the drag start time set to now, and passes it to the input
		// manager's double-click computation.
		MouseUtil.Evt evt	= new MouseUtil.Evt();
		evt.m_Type			= MouseUtil.Type.ClicDown;
		evt.m_DragStartTime = Time.time;
		evt.m_RealPos		= m_Triangle.GetMidPos();
		evt.m_MousePos		= GUIUtil.AdaptRealToScreen(evt.m_RealPos);
		evt.m_StartRealPos	= evt.m_RealPos;

		LvInst.m_Inst.m_CbMgr.m_InputMgr.ComputeDoubleClic(evt);
	}

	void StartFadeIn()
	{
		m_State = State.FadeIn;

		m_TutoFadeHand = new TutoFadePointingAnim(false);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_TutoFadeHand.m_StartPos = GetTrianglePos();
		m_TutoFadeHand.StartAction();
	}

	void StartFadeOut()
	{
		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_TutoFadeHand.m_StartPos = GetTrianglePos();
		m_TutoFadeHand.StartAction();
	}

	void StartEndWait()
	{
		m_State = State.EndWait;
		m_StartEndWaitTime = Time.time;
	}

	void StartTextHelp()
	{
		StartTextHelp(Vector2.zero, false);
		m_State = State.TextHelp;
	}

	protected override void SetInGameMode()
	{
		if (!m_CanBeInterrupted)
		{
			var lLength = LvInst.GetGraphMgr().m_EltLengthMgr.m_LEltLength;
			// Removes the last length in the list, lowering the count that FindTargetForAction
			// limits to three.
			if (lLength.Count > 3)
			{
				EltLength el = lLength[lLength.Count - 1];
				LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(el, false);
			}
		}

		base.SetInGameMode();
		m_State = State.InGame;
	}

	protected override void
	AbortAll()
	{
		// No hand animation has been created during the intro, so the abort is skipped and the
		// state stays Intro.
		if (m_State == State.Intro)
		{
			return;
		}

		base.AbortAll();
		
		m_State = State.InGame;
	}

	public override bool
	Update_LL()
	{
		if (!base.Update_LL())
		{
			return false;
		}

		switch (m_State)
		{
		case State.Intro:
			// When interruptible, the demo starts only if an action is possible; otherwise the
			// check repeats every frame, because m_StartTime is not reset. A non-interruptible
			// tutorial always shows the text hint first.
			if (Time.time > m_StartTime + m_DelayIntro)
			{
				m_CanDoAction = ComputeCanDoAction();
				if (m_CanBeInterrupted)
				{
					if (m_CanDoAction)
					{
						StartFadeIn();
					}
				}
				else
				{
					StartTextHelp();
				}
			}
			break;
		case State.TextHelp:
			// The hint stays for m_TextDisplayDuration, 3 seconds, before the hand fades in.
			if (Time.time - m_TextStartTime > m_TextDisplayDuration)
			{
				StartFadeIn();
			}
			break;
		case State.FadeIn:
			if (!m_TutoFadeHand.Update_LL())
			{
				m_TutoFadeHand.EndAction();
				m_TutoFadeHand = null;
				StartMoveToTriangle();
			}
			break;
		case State.MoveToTriangle:
			if (!m_TutoMoveHand.Update_LL())
			{
				m_TutoMoveHand.EndAction();
				m_TutoMoveHand = null;
				StartDbleClickTriangle();
			}
			break;
		case State.DoubleClick:
			if (!m_TutoClickHand.Update_LL())
			{
				// The real input is sent only when the tutorial cannot be interrupted.
				if (!m_CanBeInterrupted)
				{
					DoDoubleClicInput();
				}

				m_TutoClickHand.EndAction();
				m_TutoClickHand = null;
				StartFadeOut();
			}
			break;
		case State.FadeOut:
			if (!m_TutoFadeHand.Update_LL())
			{
				m_TutoFadeHand.EndAction();
				m_TutoFadeHand = null;

				StartEndWait();
			}
			break;
		case State.EndWait:
			if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
			{
				SetInGameMode();
			}
			break;
		case State.InGame:
			// Every m_DelayBeforeNextAction seconds the check is repeated, and if it passes the
			// demo replays from the fade-in, without the text hint.
			if (Time.time > m_StartTime + m_DelayBeforeNextAction)
			{
				m_StartTime = Time.time;
				m_CanDoAction = ComputeCanDoAction();
				if (m_CanDoAction)
				{
					StartFadeIn();
				}
			}
			break;
		}

		return true;
	}

	public override bool
	OnGUI()
	{
		base.OnGUI();

		switch (m_State)
		{
		case State.TextHelp: 
			
			FontMgr.GUILabel(m_RLabel1, "Tuto.DbleClicTriIso", 3, TextAnchor.MiddleCenter, true, true);
			
			break;
		case State.MoveToTriangle:
			m_TutoMoveHand.OnGUI();
			break;
		case State.DoubleClick:
			m_TutoClickHand.OnGUI();
			break;
		case State.FadeIn:
		case State.FadeOut:
			m_TutoFadeHand.OnGUI();
			break;
		}

		return true;
	}

	enum State
	{
		Intro = 0,
		TextHelp,
		FadeIn,
		MoveToTriangle,
		DoubleClick,
		FadeOut,
		EndWait,
		InGame,
	}
	State				m_State;
	EltShapeTriBase		m_Triangle;
	float				m_StartEndWaitTime;
	float				m_EndWaitDuration = 1;
	Rect				m_RLabel1;
}
