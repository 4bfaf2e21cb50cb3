/*
 * Blinks by playing the AnimAsleep frames forward to close the eye, then backward to open it, each
 * over 0.2 s. The pupil is recentred and hidden during the blink. OnEyeMoveDone is sent when the
 * second pass ends, and End restores the default textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAnimBlink : CharAnimBase
{
	public CharAnimBlink() {
	}

	private enum MvtState
	{
		BlinkIn,
		BlinkOut
	};
	private MvtState m_CrtState;

	private float m_StartAnimTime;
	private float m_AnimDuration = 0.2f;
	private int m_NbFrames;
	private List<Texture2D> m_LTex;

	public override void Start() 
	{
		base.Start();

		m_StartAnimTime = Time.time;
		m_CrtState = MvtState.BlinkIn;

		m_EltChar.SetPupilPos( Vector2.zero );
		m_EltChar.SetCrtTexPupil( null );

		var ltex = Resources.LoadAll<Texture2D>( m_EltChar.GetAssetPath() + "AnimAsleep" );

        // An empty folder only logs a warning, and Start carries on with an empty frame list.
        if (ltex.Length == 0)
        {
            Debug.LogWarning("couldn't load anim textures at " + m_EltChar.GetAssetPath() + "AnimAsleep");
        }

		m_LTex = new List<Texture2D>( ltex );
		m_NbFrames = m_LTex.Count;

	}

	public override void End() 
	{
		base.End();
		m_EltChar.SetDefaultTexEye();
		m_EltChar.SetDefaultTexPupil();
	}

	public override void Update()
	{
		if(m_IsFinished)
		{
			return;
		}

		float diff = Time.time - m_StartAnimTime;
		if(diff >= m_AnimDuration)
		{
			m_StartAnimTime = Time.time;
			diff = 0.0f;
			if(m_CrtState == MvtState.BlinkIn)
			{
				m_CrtState = MvtState.BlinkOut;
			}
			else
			{
				m_EltChar.GetBehavior().SendEvent( new BehaviorEvent( (BehaviorEvent.Name.OnEyeMoveDone)), null );
				// Returning here skips the frame update on that call. The state stays BlinkOut, so
				// later Updates resend the event every 0.2 s until End.
				return;
			}
		}
		float t = diff;
		float val = InterpolateFct.Interpol( InterpolateFct.Equations.Linear, t, 0, m_NbFrames - 1, m_AnimDuration);

		int frame =  Mathf.RoundToInt(val);
		switch(m_CrtState)
		{
		case MvtState.BlinkIn:
			m_EltChar.SetCrtTexEye( m_LTex[frame] );
			break;
		case MvtState.BlinkOut:
			// The index is mirrored so that BlinkOut runs from the last frame back to the first.
			m_EltChar.SetCrtTexEye( m_LTex[m_NbFrames - 1 - frame] );
			break;
		}
	}
}
