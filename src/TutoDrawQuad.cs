/*
 * Demonstrates drawing a quadrilateral by dragging a hand along four edges between four points
 * from the graph, closing back at the first point. Update_LL steps the states as each animation
 * finishes, while m_StateMove tracks the current edge and selects its drag start and end points.
 * When the tutorial cannot be interrupted, each start point is marked stoned and a real quad is
 * added after the last edge; the stones are cleared again on entering play mode or aborting.
 */
using UnityEngine;

/// <summary>
/// Tuto demandant a l'utilisateur de creer un quadrilatère.
/// </summary>
class TutoDrawQuad : TutoControl
{
	public TutoDrawQuad()
	{
		// Replays in play mode wait 3 seconds between action checks.
		m_DelayBeforeNextAction = 3f;
	}

	protected override bool FindTargetForAction()
	{
		if (!base.FindTargetForAction())
		{
			return false;
		}

		// All four points come from StartAction; with fewer than four points in the graph, some
		// stay null.
		if (m_P1 == null
		    || m_P2 == null
		    || m_P3 == null
		    || m_P4 == null)
		{
			return false;
		}

		// tourne déjà une surface
		if (LvInst.GetGraphMgr().GetLEltFromType<EltShapeQuadBase>().Count > 0)
		{
			return false;
		}

		return true;
	}

	Vector2 GetDragPosStart()
	{
		// Edge N starts at corner N; for example, Line2 starts at P2.
		switch (m_StateMove)
		{
		case StateMove.Line1:
			return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
		case StateMove.Line2:
			return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
		case StateMove.Line3:
			return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
		case StateMove.Line4:
			return GUIUtil.AdaptRealToStd(m_P4.m_Pos);
		default:
			return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
		}
	}
	
	Vector2 GetDragPosEnd()
	{
		// Edge N ends at the next corner, so Line2 ends at P3 and Line4 ends at P1, closing the
		// outline.
		switch (m_StateMove)
		{
		case StateMove.Line1:
			return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
		case StateMove.Line2:
			return GUIUtil.AdaptRealToStd(m_P3.m_Pos);
		case StateMove.Line3:
			return GUIUtil.AdaptRealToStd(m_P4.m_Pos);
		case StateMove.Line4:
			return GUIUtil.AdaptRealToStd(m_P1.m_Pos);
		default:
			return GUIUtil.AdaptRealToStd(m_P2.m_Pos);
		}
	}


	public override void
	StartAction()
	{
		base.StartAction();
		m_State		= State.Intro;
		m_StateMove	= StateMove.Line1;

		// Points are taken in graph order: the first found becomes P1, the second P2, the third P4
		// and the fourth P3, and then the scan stops. Points already held from an earlier start
		// are kept.
		for (int i = 0; i < LvInst.GetGraphMgr().GetEltCount(); ++i) 
		{
			var pt = LvInst.GetGraphMgr().GetElt(i) as EltPoint;
			if (pt != null)
			{
				if (m_P1 == null)
				{
					m_P1 = pt;
				}
				else if (m_P2 == null)
				{
					m_P2 = pt;
				}
				else if (m_P4 == null)
				{
					m_P4 = pt;
				}
				else if (m_P3 == null)
				{
					m_P3 = pt;
					break;
				}
			}
		}
	}
	void StartPointAndMoveHand()
	{
		m_State = State.PointAndMove;

		m_TutoMoveHand = new TutoMoveHandAnim();
		SetMoveToCardParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosStart(), 0.333f);
		m_TutoMoveHand.StartAction();
	}
	void StartDragMoveHand(int _FxId = 0)
	{
		m_State = State.StartDragMove;

		// Between edges, the finished animation is ended but not nulled, so the same instance is
		// reused here with its swipe trail kept. Coming from PointAndMove, the field was nulled
		// and a new animation is created.
		if (m_TutoMoveHand == null)
		{
			m_TutoMoveHand = new TutoMoveHandAnim();
		}
		SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd() , false, 0.5f);
		m_TutoMoveHand.m_KeepCreatedSwipeTrail	= true;
		m_TutoMoveHand.StartAction();

		// The current edge's start point is marked stoned, and the change is recorded through
		// ActionPntIsStoned.
		if (!m_CanBeInterrupted)
		{
			switch (m_StateMove)
			{
			case StateMove.Line1:
				((SkinPntBase)m_P1.m_SkinBase).SetIsStoned(true);
				LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P1));
				break;
			case StateMove.Line2:
				((SkinPntBase)m_P2.m_SkinBase).SetIsStoned(true);
				LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P2));
				break;
			case StateMove.Line3:
				((SkinPntBase)m_P3.m_SkinBase).SetIsStoned(true);
				LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P3));
				break;
			case StateMove.Line4:
				((SkinPntBase)m_P4.m_SkinBase).SetIsStoned(true);
				LvInst.m_Inst.m_ActMgr.Add(new ActionPntIsStoned(m_P4));
				break;
			default:
				break;
			}
		}

		// Update_LL passes ids 1 to 4 for the four edges; id 0 starts no effect.
		if (_FxId > 0)
		{
			StartSelectedPointFx(_FxId, !m_CanBeInterrupted);
		}
	}

	void StartFadeIn()
	{
		m_State = State.FadeIn;
		// Resetting to Line1 makes the hand appear at P1.
		m_StateMove = StateMove.Line1;

		m_TutoFadeHand = new TutoFadePointingAnim(false);
		m_TutoFadeHand.m_StartPos	= GetDragPosStart();
		m_TutoFadeHand.StartAction();
	}
	
	void StartFadeOut()
	{
		m_State = State.FadeOut;
		
		m_TutoFadeHand = new TutoFadePointingAnim(true);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		// Called while m_StateMove is still Line4, so the fade-out happens at P1. Update_LL resets
		// m_StateMove only after this call; resetting first would place the fade-out at P2.
		m_TutoFadeHand.m_StartPos = GetDragPosEnd();
		m_TutoFadeHand.StartAction();
	}

	void StartEndWait()
	{
		m_State				= State.EndWait;
		m_StartEndWaitTime	= Time.time;
	}

	/// <summary>
	/// Clears the stoned mark on all four points, undoing the marks set while dragging.
	/// </summary>
	protected void DisableStonedPoint()
	{
		((SkinPntBase)m_P1.m_SkinBase).SetIsStoned(false);
		((SkinPntBase)m_P2.m_SkinBase).SetIsStoned(false);
		((SkinPntBase)m_P3.m_SkinBase).SetIsStoned(false);
		((SkinPntBase)m_P4.m_SkinBase).SetIsStoned(false);
	}

	protected override void SetInGameMode()
	{
		if (!m_CanBeInterrupted)
		{
			DisableStonedPoint();
		}

		base.SetInGameMode();
		m_State = State.InGame;
	}

	protected override void AbortAll()
	{
		if (m_State == State.Intro)
		{
			return;
		}

		if (!m_CanBeInterrupted)
		{
			DisableStonedPoint();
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
			if (Time.time > m_StartTime + m_DelayIntro)
			{
				m_CanDoAction = ComputeCanDoAction();
				if (m_CanDoAction)
				{
					StartFadeIn();
				}
			}
			break;
		case State.FadeIn:
			if (!m_TutoFadeHand.Update_LL())
			{
				m_TutoFadeHand.EndAction();
				m_TutoFadeHand = null;
				
				StartPointAndMoveHand();
			}
			break;
		case State.PointAndMove:
			if (!m_TutoMoveHand.Update_LL())
			{
				m_TutoMoveHand.EndAction();
				m_TutoMoveHand = null;
				
				StartDragMoveHand(1);
			}
			break;
		case State.StartDragMove:
			if (!m_TutoMoveHand.Update_LL())
			{
				m_TutoMoveHand.EndAction();
				// After each edge, the next edge starts with its effect id. After Line4 the shape
				// is created if required and the fade-out begins.
				if (m_StateMove == StateMove.Line1)
				{
					m_StateMove = StateMove.Line2;
					
					StartDragMoveHand(2);
				}
				else if (m_StateMove == StateMove.Line2)
				{
					m_StateMove = StateMove.Line3;
					
					StartDragMoveHand(3);
				}
				else if (m_StateMove == StateMove.Line3)
				{
					m_StateMove = StateMove.Line4;
					
					StartDragMoveHand(4);
				}
				else if (m_StateMove == StateMove.Line4)
				{
					if (!m_CanBeInterrupted)
					{
						// The quad is built from the point positions in drawing order P1 to P4,
						// given a new context and added to the graph. FindTargetForAction refuses
						// to run while any quad exists.
						m_CreatedShape	= new EltShapeQuadBase(m_P1.m_Pos, m_P2.m_Pos, m_P3.m_Pos, m_P4.m_Pos, EltBase.State.Constructed);
						CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { m_CreatedShape });
						LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_CreatedShape, 0, null, true, true);
					}
					
					StartFadeOut();
					
					m_StateMove = StateMove.Line1;
				}
			}
			break;
		case State.FadeOut:
			if (!m_TutoFadeHand.Update_LL())
			{
				m_TutoFadeHand.EndAction();
				m_TutoFadeHand	= null;
				
				StartEndWait();
			}
			break;
		case State.EndWait:
			// Play mode resumes one second after the fade-out.
			if (Time.time - m_StartEndWaitTime > m_EndWaitDuration)
			{
				SetInGameMode();
			}
			break;
		case State.InGame:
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
		case State.PointAndMove:
		case State.StartDragMove:
			m_TutoMoveHand.OnGUI();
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
		FadeIn,
		PointAndMove,
		StartDragMove,
		FadeOut,
		EndWait,
		InGame,
	}
	
	enum StateMove
	{
		Line1 = 0,
		Line2,
		Line3,
		Line4
	}
	
	State					m_State;
	StateMove				m_StateMove;
	float					m_StartEndWaitTime;

	EltPoint				m_P1;
	EltPoint				m_P2;
	EltPoint				m_P3;
	EltPoint				m_P4;
	float					m_EndWaitDuration = 1;
}
