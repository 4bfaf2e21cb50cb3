/*
 * Demonstrates a drag-and-drop with a hand animation between two fixed points. The hand moves from
 * its start position to the first point, drags to the second and fades out, then the tutorial
 * waits in InGame and replays. Update_LL advances the states as each animation finishes, and OnGUI
 * draws the current one.
 */
using UnityEngine;

/// <summary>
/// Tuto drag a card from one place to a new place.
/// </summary>
public class TutoDragAndDrop : TutoControl
{
	public TutoDragAndDrop()
	{
	}

	public override void
	StartAction()
	{
		base.StartAction();
		m_State = State.Intro;
	}

	protected override bool
	FindTargetForAction()
	{
		// Always true, without calling the base check, so this tutorial needs no target.
		return true;
	}

	Vector2
	GetDragPosStart()
	{
		return new Vector2(200, 200);
	}

	Vector2
	GetDragPosEnd()
	{
		return new Vector2(400, 180);
	}

	void StartPointAndMoveHand()
	{
		m_State = State.PointAndMove;

		m_TutoMoveHand = new TutoMoveHandAnim();
		SetMoveToCardParams(ref m_TutoMoveHand, GetHandStartPos(), GetDragPosStart(), 0.333f);
		m_TutoMoveHand.StartAction();
	}
	
	void StartDragMoveHand()
	{
		m_State			= State.DragMove;

		m_TutoMoveHand = new TutoMoveHandAnim();
		SetDragAndDropParams(ref m_TutoMoveHand, GetDragPosStart(), GetDragPosEnd() , true, 0.333f);
		m_TutoMoveHand.StartAction();
	}

	
	void
	StartFade()
	{
		m_State = State.FadeOut;

		m_TutoFadeHand = new TutoFadePointingAnim(true);
		m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
		m_TutoFadeHand.m_StartPos = GetDragPosEnd();
		m_TutoFadeHand.StartAction();
	}

	protected override void SetInGameMode()
	{
		base.SetInGameMode();
		m_State = State.InGame;
	}
	protected override void AbortAll()
	{
		// In Intro and InGame no animation is running, so aborting does nothing.
		if (m_State == State.Intro
		    || m_State == State.InGame)
		{
			return;
		}
		
		base.AbortAll();

		// Either animation may still be live, depending on the state that was aborted. The fields
		// are not cleared, but the InGame state keeps OnGUI from drawing them.
		if (m_TutoFadeHand != null)
		{
			m_TutoFadeHand.EndAction();
		}
		if (m_TutoMoveHand != null)
		{
			m_TutoMoveHand.EndAction();
		}
		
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
			// If no action is possible after the intro delay, the timer restarts and the tutorial
			// waits in InGame instead.
			if (Time.time > m_StartTime + m_DelayIntro)
			{
				m_CanDoAction = ComputeCanDoAction();
				if (m_CanDoAction)
				{
					StartPointAndMoveHand();
				}
				else
				{
					m_StartTime = Time.time;
					m_State = State.InGame;
				}
			}
			break;
		case State.PointAndMove:
			if (!m_TutoMoveHand.Update_LL())
			{
				m_TutoMoveHand.EndAction();
				m_TutoMoveHand = null;
				
				StartDragMoveHand();
			}
			break;
		case State.DragMove:
			if (!m_TutoMoveHand.Update_LL())
			{
				m_TutoMoveHand.EndAction();
				m_TutoMoveHand = null;
				
				StartFade();
			}
			break;
		case State.FadeOut:
			if (!m_TutoFadeHand.Update_LL())
			{
				m_TutoFadeHand.EndAction();
				m_TutoFadeHand = null;
				
				SetInGameMode();
			}
			break;
		case State.InGame:
			if (Time.time > m_StartTime + m_DelayBeforeNextAction)
			{
				m_StartTime = Time.time;
				m_CanDoAction = ComputeCanDoAction();
				// From the first InGame check on, replays are spaced at least 2 seconds apart.
				m_DelayBeforeNextAction = 2f;
				if (m_CanDoAction)
				{
					StartPointAndMoveHand();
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
		case State.DragMove:
			m_TutoMoveHand.OnGUI();
			break;
		case State.FadeOut:
			m_TutoFadeHand.OnGUI();
			break;
		}

		return true;
	}

	enum State
	{
		Intro,
		FadeIn,
		PointAndMove,
		DragMove,
		FadeOut,
		InGame
	}
	State				m_State;
}
