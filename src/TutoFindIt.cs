/*
 * Shows a centered, slightly tilted "Tuto.FindIt" label for a fixed three-second wait once
 * ComputeCanDoAction allows it. It then switches to in-game mode and retries after
 * m_DelayBeforeNextAction. Update_LL drives the Intro, Wait and InGame states, and OnGUI draws the
 * label only in Wait.
 */
using UnityEngine;

public class TutoFindIt : TutoControl
{
	private enum State
	{
		Intro,
		Wait,
		InGame
	}
	private State m_State;

	private float m_WaitDuration = 3.0f;
	private bool m_IsWaitDone = false;

	private float m_StartWaitTime;
	private Rect m_RLabel;

	private float m_Rotation = -7.0f;

	private Vector2 m_LabelSize = new Vector2(600.0f,150f);

	public TutoFindIt()
		: base()
	{
	}

	protected override bool FindTargetForAction()
	{
		if (!base.FindTargetForAction()) return false;

		// After one completed wait this check reports false, so this method does not offer the
		// label again.
		if (m_IsWaitDone) return false;

		return true;
	}


	public override void StartAction()
	{
		base.StartAction();

		m_State = State.Intro;

		// Centers the 600 by 150 label on the reference screen; for a 1024 by 768 reference it
		// starts at (212, 309) before being adapted to the real screen.
		m_RLabel = new Rect(GUIUtil.RefScreen.x/2f - m_LabelSize.x/2f,
					GUIUtil.RefScreen.y/2f - m_LabelSize.y/2f,
					m_LabelSize.x,
					m_LabelSize.y);

		m_RLabel = GUIUtil.AdaptToScreenR(m_RLabel);
	}

	private void StartWait()
	{
		m_State = State.Wait;
		m_StartWaitTime = Time.time;
	}

	protected override void SetInGameMode()
	{
		base.SetInGameMode();

		m_State = State.InGame;
	}

	protected override void AbortAll()
	{
		if (m_State == State.Intro) return;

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
						StartWait();
					}
				}
			}
			break;
		case State.Wait:
			{
				if (Time.time - m_StartWaitTime > m_WaitDuration)
				{
					m_IsWaitDone = true;
					SetInGameMode();
				}
			}
			break;
		case State.InGame:
			{
				if (Time.time > m_StartTime + m_DelayBeforeNextAction)
				{
					m_StartTime = Time.time;

					m_CanDoAction = ComputeCanDoAction();
					if (m_CanDoAction)
					{
						StartWait();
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

		if (m_State == State.Wait)
		{

			FontMgr.SetStyle("Slappy");
		
			// The GUI matrix is rotated by -7 degrees around the label's center and rotated back
			// right after the label, so later GUI drawing is not tilted.
			GUIUtility.RotateAroundPivot(m_Rotation, m_RLabel.center);
			FontMgr.GUILabel(m_RLabel,
				"Tuto.FindIt", 4, TextAnchor.MiddleCenter, true);
			GUIUtility.RotateAroundPivot(-m_Rotation, m_RLabel.center);

			FontMgr.SetBasicStyle();

		

		}

		return true;
	}
}
