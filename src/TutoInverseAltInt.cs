/*
 * Demonstrates acting on an angle when exactly three angles exist. A hand fades in, moves to and
 * taps the line along the chosen angle's first side (this step is skipped when that line is
 * already in the current context), moves to the angle, drags it outward, and fades out. Update_LL
 * steps through the states in that order, ClickCargo selects the line by queuing an ActionContext,
 * and SetInGameMode and AbortAll abort that context. From InGame, the demo replays every
 * m_DelayBeforeNextAction seconds while ComputeCanDoAction allows it.
 */
using UnityEngine;
using System.Collections.Generic;

class TutoInverseAltInt : TutoControl
{
	private enum State
	{
		Intro,
		FadeIn,
		MoveToLine,
		ClickLine,
		MoveToAngle,
		DragAngle,
		FadeOut,
		InGame
	}
	private State m_State;

	/// <summary>
	/// Chosen once in FindTargetForAction and kept for all later replays; every position helper
	/// reads it.
	/// </summary>
	private EltAngleBase m_Angle;
	/// <summary>
	/// The selection queued by ClickCargo; only one is kept, since any older one is aborted first.
	/// </summary>
	private ActionContext m_ActCont;

	public TutoInverseAltInt()
		: base()
	{
	}

	protected override bool FindTargetForAction()
	{
		if (!base.FindTargetForAction()) return false;

		int test = LvInst.GetGraphMgr().GetLEltFromType<EltAngleBase>().Count;

		// Only exactly three angles qualify; with three, index 2 below is the last one.
		if (test != 3) return false;

		List<EltAngleBase> angles = LvInst.GetGraphMgr().GetLEltFromType<EltAngleBase>();

		for(int i = 0; i < angles.Count; i++)
		{
			// The loop only assigns angles[2] when no angle has been chosen yet, so an earlier
			// choice is never replaced.
			if (i == 2 && m_Angle == null)
			{
				EltAngleBase line = angles[i];
				m_Angle = line;
				break;
			}
		}

		return true;
	}

	public override void StartAction()
	{
		base.StartAction();

		m_State = State.Intro;
	}


	private bool IsLineSelected()
	{
		// Looks up the line through the angle's vertex along m_Seg1 scaled by 100, the same lookup
		// ClickCargo uses, so both refer to the same line.
		EltCargoLine ecl = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Angle.m_Pnt, m_Angle.m_Seg1 * 100.0f);
		bool test = EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, ecl);

		return test;
	}

	private void ClickCargo()
	{
		if (m_ActCont != null)
		{
			m_ActCont.Abort();
			m_ActCont = null;
		}

		// A one-element list holding that line is given to a new ActionContext added to the action
		// manager, so the demo selects the line itself.
		List<EltBase>  dummy = new List<EltBase>();
		EltCargoLine ecl = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Angle.m_Pnt, m_Angle.m_Seg1 * 100.0f);
		dummy.Add(ecl);

		m_ActCont = new ActionContext(dummy);
		LvInst.m_Inst.m_ActMgr.Add(m_ActCont);

	}


	private Vector2 GetLinePos()
	{
		// The tap target lies along the first side at 120 times m_Seg1 from the vertex; with a
		// unit-length m_Seg1, that is 120 units out.
		return GUIUtil.AdaptRealToStd(m_Angle.m_Pnt + (m_Angle.m_Seg1*120.0f));
	}

	private Vector2 GetAnglePos()
	{
		return GUIUtil.AdaptRealToStd(m_Angle.GetMidPos());
	}

	private Vector2 GetAngleDragPos()
	{
		// The drag end is 260 units from the angle's midpoint along the normalized first side, so
		// this distance does not depend on m_Seg1's length.
		return GUIUtil.AdaptRealToStd(m_Angle.GetMidPos() + (m_Angle.m_Seg1.normalized*260.0f));
	}

	private void StartMoveToLine()
	{
		m_State = State.MoveToLine;

		m_TutoMoveHand = new TutoMoveHandAnim();
		SetMoveToCardParams(ref m_TutoMoveHand,
							  GetLinePos(),
							  GetLinePos(),
							  0.333f);
		m_TutoMoveHand.StartAction();
	}

	private void StartMoveToAngle()
	{
		m_State = State.MoveToAngle;

		m_TutoMoveHand = new TutoMoveHandAnim();

		// Starts at the line when it is not selected; otherwise the move both starts and ends at
		// the angle.
		Vector2 pos_start = !IsLineSelected() ? GetLinePos()
												: GetAnglePos();
		SetMoveToCardParams(ref m_TutoMoveHand,
							  pos_start,
							  GetAnglePos(),
							  0.333f);
		m_TutoMoveHand.StartAction();
	}


	private void StartDragAngle()
	{
		m_State = State.DragAngle;
		
		m_TutoMoveHand = new TutoMoveHandAnim();
		SetDragAndDropParams(ref m_TutoMoveHand,
							  GetAnglePos(),
							  GetAngleDragPos(),
							  false,
							  0.5f);
		m_TutoMoveHand.StartAction();
	}


	private void StartClickLine()
	{
		m_State = State.ClickLine;
		
		m_TutoClickHand = new TutoClickHandAnim();
		SetSimpleTapParams(ref m_TutoClickHand,
			GetLinePos());
		// The selection is queued as the tap animation starts, not after it finishes.
		ClickCargo();
		m_TutoClickHand.StartAction();
	}


	
	private void StartFadeIn()
	{
		m_State = State.FadeIn;
		
		m_TutoFadeHand = new TutoFadePointingAnim(false);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;

		// Starts at the angle when the line is already selected, matching the branch taken when
		// FadeIn finishes, which then skips the tap step.
		m_TutoFadeHand.m_StartPos = !IsLineSelected() ? GetLinePos()
														: GetAnglePos();

		m_TutoFadeHand.StartAction();
	}

	private void StartFadeOut()
	{
		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_TutoFadeHand.m_StartPos = GetAngleDragPos();
		m_TutoFadeHand.StartAction();
	}


	protected override void SetInGameMode()
	{
		base.SetInGameMode();

		m_State = State.InGame;

		// Drops the selection queued by ClickCargo when the demo ends.
		if (m_ActCont != null)
		{
			m_ActCont.Abort();
			m_ActCont = null;
		}
	}

	protected override void AbortAll()
	{
		// Nothing was queued or animated during Intro, so there is nothing to abort.
		if (m_State == State.Intro) return;

		if (m_ActCont != null)
		{
			m_ActCont.Abort();
			m_ActCont = null;
		}

		base.AbortAll();

		m_State = State.InGame;
	}

	public override bool Update_LL()
	{
		if (!base.Update_LL()) return false;

		switch (m_State)
		{
		case State.Intro:
			{
				if (Time.time > m_StartTime + m_DelayIntro)
				{
					m_CanDoAction = ComputeCanDoAction();
					if (m_CanDoAction)
					{
						StartFadeIn();
					}
				}
			}
			break;
		case State.FadeIn:
			{
				if (!m_TutoFadeHand.Update_LL())
				{
					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					if (IsLineSelected())
						StartMoveToAngle();
					else
						StartMoveToLine();
				}
			}
			break;
		case State.MoveToLine:
			{
				if (!m_TutoMoveHand.Update_LL())
				{
					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;
					StartClickLine();
				}
			}break;
		case State.ClickLine:
			{
				if (!m_TutoClickHand.Update_LL())
				{
					m_TutoClickHand.EndAction();
					m_TutoClickHand = null;
					StartMoveToAngle();
				}
			}break;
		case State.MoveToAngle:
			{
				if (!m_TutoMoveHand.Update_LL())
				{
					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;
					StartDragAngle();
				}
			}break;
		case State.DragAngle:
			{
				if (!m_TutoMoveHand.Update_LL())
				{
					// Ended but not nulled; FadeOut only uses m_TutoFadeHand, and each new demo
					// creates fresh hands.
					m_TutoMoveHand.EndAction();
					StartFadeOut();
				}
			}break;
		case State.FadeOut:
			{
				if (!m_TutoFadeHand.Update_LL())
				{
					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;
					SetInGameMode();
				}
			}
			break;
		case State.InGame:
			{
				// Resetting m_StartTime makes the retry check run once per interval rather than on
				// every frame.
				if (Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					m_StartTime = Time.time;

					m_CanDoAction = ComputeCanDoAction();
					if (m_CanDoAction)
					{
						StartFadeIn();
					}
				}
			}
			break;
		}

		return true;
	}


	public override bool OnGUI()
	{
		base.OnGUI();

		switch (m_State)
		{
		case State.MoveToLine:
		case State.MoveToAngle:
		case State.DragAngle:
			{
				m_TutoMoveHand.OnGUI();
				break;
			}
		case State.ClickLine:
			{
				m_TutoClickHand.OnGUI();
				break;
			}
		case State.FadeIn:
		case State.FadeOut:
			{
				m_TutoFadeHand.OnGUI();
				break;
			}
		}
		return true;
	}
}
