/*
 * Demonstrates drawing a triangle by animating a hand along three legs: from the first scene point
 * to the second, from the second to the third, and from the third back to the first. It then waits
 * and replays while the target condition holds. StartAction picks the three points, Update_LL
 * advances a state machine once per frame (Intro, FadeIn, PointAndMove, three DragMove legs,
 * FadeOut, EndWait, InGame), and OnGUI draws the hand animation the current state owns. When the
 * tutorial cannot be interrupted, it also marks each leg's start point stoned and adds a
 * constructed triangle to the graph; SetInGameMode and AbortAll clear those stoned marks.
 */
using UnityEngine;

class TutoDrawTriangle : TutoControl
{
	private enum State
	{
		Intro,
		FadeIn,
		PointAndMove,
		DragMove,
		FadeOut,
		EndWait,
		InGame
	}
	private State m_State;

	private enum StateMove
	{
		Line1,
		Line2,
		Line3
	}
	/// <summary>
	/// Selects the leg being shown: Line1 runs from P1 to P2, Line2 from P2 to P3, and Line3 from
	/// P3 back to P1, as GetDragPosStart and GetDragPosEnd read it.
	/// </summary>
	private StateMove m_StateMove;

	/// <summary>
	/// Time.time on entering EndWait; with the 1.0 duration, a fade-out that ends at 10.0 switches
	/// to in-game on the first frame after 11.0.
	/// </summary>
	private float m_StartEndWaitTime;
	private float m_EndWaitDuration = 1.0f;

	private EltPoint m_P1;
	private EltPoint m_P2;
	private EltPoint m_P3;

	public TutoDrawTriangle()
		: base()
	{
		// In InGame, Update_LL retries the demo only once this many seconds have passed since
		// m_StartTime.
		m_DelayBeforeNextAction = 3.0f;
	}

	protected override bool FindTargetForAction()
	{
		if (!base.FindTargetForAction()) return false;

		if (m_P1 == null ||
			m_P2 == null ||
			m_P3 == null) return false;

		// Any existing element returned for EltShapeTriBase suppresses the demo, so it is not
		// replayed once a triangle exists.
		if (LvInst.GetGraphMgr().GetLEltFromType<EltShapeTriBase>().Count > 0) return false;

		return true;
	}

	private Vector2 GetDragPosStart()
	{
		switch (m_StateMove)
		{
		case StateMove.Line1: return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
		case StateMove.Line2: return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
		case StateMove.Line3: return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
		}

		// The switch names every StateMove value; this return only satisfies the compiler's rule
		// that all paths return a value.
		return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
	}

	private Vector2 GetDragPosEnd()
	{
		switch (m_StateMove)
		{
		case StateMove.Line1: return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
		case StateMove.Line2: return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
		case StateMove.Line3: return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
		}

		return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
	}

	public override void StartAction()
	{
		base.StartAction();

		m_State = State.Intro;

		m_StateMove = StateMove.Line1;

		// Fills only the slots that are still null, taking EltPoint elements in graph order and
		// stopping at the third; points found in an earlier call are kept. With fewer than three
		// points, FindTargetForAction stays false.
		for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); ++i)
		{
			EltPoint p = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
			if (p != null)
			{
				if (m_P1 == null)
					m_P1 = p;
				else if (m_P2 == null)
					m_P2 = p;
				else if (m_P3 == null)
				{
					m_P3 = p;
					break;
				}
			}

		}
	}

	private void StartPointAndMoveHand()
	{
		m_State = State.PointAndMove;

		m_TutoMoveHand = new TutoMoveHandAnim();
		// Start and end are the same position, so the hand only travels to the first leg's start
		// point over 0.333.
		SetMoveToCardParams(ref m_TutoMoveHand,
			GetDragPosStart(),
			GetDragPosStart(),
			0.333f);
		m_TutoMoveHand.StartAction();
	}

	private void StartDragMoveHand(int _FxId)
	{
		m_State = State.DragMove;

		// Reuses the hand left over from the previous leg, which Update_LL ends but does not null
		// between legs.
		if (m_TutoMoveHand == null)
			m_TutoMoveHand = new TutoMoveHandAnim();

		SetDragAndDropParams(ref m_TutoMoveHand,
			GetDragPosStart(),
			GetDragPosEnd(),
			false,
			0.5f);
		m_TutoMoveHand.m_KeepCreatedSwipeTrail = true;
		m_TutoMoveHand.StartAction();

		// Only in non-interruptible mode: the leg's start point is marked stoned on its skin and
		// through an ActionPntIsStoned added to the action manager. DisableStonedPoint later
		// clears the skin flag on all three points.
		if (!m_CanBeInterrupted)
		{
			switch (m_StateMove)
			{
			case StateMove.Line1:
				{
					((SkinPntBase)m_P1.m_SkinBase).SetIsStoned(true);
					LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P1));
				}break;
			case StateMove.Line2:
				{
					((SkinPntBase)m_P2.m_SkinBase).SetIsStoned(true);
					LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P2));
				}break;
			case StateMove.Line3:
				{
					((SkinPntBase)m_P3.m_SkinBase).SetIsStoned(true);
					LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P3));
				}break;
			default:break;
			}
		}

		// Update_LL passes 1, 2 or 3 for the three legs, so the point effect starts on every leg;
		// its second argument follows the same non-interruptible rule.
		if (_FxId > 0)
			StartSelectedPointFx(_FxId, !m_CanBeInterrupted);
	}

	private void StartFadeIn()
	{
		m_State = State.FadeIn;

		// Resetting to Line1 before reading GetDragPosStart makes every replay begin at P1.
		m_StateMove = StateMove.Line1;

		m_TutoFadeHand = new TutoFadePointingAnim(false);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 1.0f;
		m_TutoFadeHand.m_StartPos = GetDragPosStart();
		m_TutoFadeHand.StartAction();
	}

	private void StartFadeOut()
	{
		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		// The fade-out starts where the last leg ended, which is P1.
		m_TutoFadeHand.m_StartPos = GetDragPosEnd();
		m_TutoFadeHand.StartAction();
	}

	private void StartEndWait()
	{
		m_State = State.EndWait;

		m_StartEndWaitTime = Time.time;
	}

	protected void DisableStonedPoint()
	{
		((SkinPntBase)m_P1.m_SkinBase).SetIsStoned(false);
		((SkinPntBase)m_P2.m_SkinBase).SetIsStoned(false);
		((SkinPntBase)m_P3.m_SkinBase).SetIsStoned(false);
	}

	protected override void SetInGameMode()
	{
		// Clears the stoned marks under the same condition that set them, before the base switches
		// to in-game mode.
		if (!m_CanBeInterrupted)
			DisableStonedPoint();

		base.SetInGameMode();

		m_State = State.InGame;
	}

	protected override void AbortAll()
	{
		// Nothing has started during Intro, so there are no animations or stoned points to undo.
		if (m_State == State.Intro) return;

		if (!m_CanBeInterrupted)
			DisableStonedPoint();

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

					StartPointAndMoveHand();
				}
			}
			break;
		case State.PointAndMove:
			{
				if (!m_TutoMoveHand.Update_LL())
				{
					m_TutoMoveHand.EndAction();
					m_TutoMoveHand = null;

					StartDragMoveHand(1);
				}
			}
			break;
		case State.DragMove:
			{
				if (!m_TutoMoveHand.Update_LL())
				{
					// The hand is ended but not nulled, so StartDragMoveHand can reuse it for the
					// next leg.
					m_TutoMoveHand.EndAction();

					if (m_StateMove == StateMove.Line1)
					{
						m_StateMove = StateMove.Line2;

						StartDragMoveHand(2);


					}
					else if (m_StateMove == StateMove.Line2)
					{
						m_StateMove = StateMove.Line3;

						StartDragMoveHand(3);

						// As the third leg starts, and only when the tutorial is not
						// interruptible, a constructed triangle over the three points becomes the
						// new context and is added to the graph.
						if (!m_CanBeInterrupted)
						{
							m_CreatedShape = new EltShapeTriBase(m_P1.m_Pos,m_P2.m_Pos,m_P3.m_Pos, EltBase.State.Constructed);
							CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[]{ m_CreatedShape });

							LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_CreatedShape);
						}
					}
					else if (m_StateMove == StateMove.Line3)
					{
						// After all three legs are drawn, the trail flag is turned off on the
						// finished hand.
						m_TutoMoveHand.m_KeepCreatedSwipeTrail = false;
						
						StartFadeOut();

						// Rewound so that the next replay starts from the first leg.
						m_StateMove = StateMove.Line1;
					}
				}
			}
			break;
		case State.FadeOut:
			{
				if (!m_TutoFadeHand.Update_LL())
				{
					m_TutoFadeHand.EndAction();
					m_TutoFadeHand = null;

					StartEndWait();
				}
			}
			break;
		case State.EndWait:
			{
				if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
				{
					SetInGameMode();
				}
			}
			break;
		case State.InGame:
			{
				// m_StartTime is reset on every check, so ComputeCanDoAction runs once per
				// m_DelayBeforeNextAction interval rather than on every frame.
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

		// Only states that own a live animation draw it; Intro, EndWait and InGame draw nothing
		// here beyond the base.
		switch (m_State)
		{
		case State.PointAndMove:
		case State.DragMove:
			{
				m_TutoMoveHand.OnGUI();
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
