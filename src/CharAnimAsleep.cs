/*
 * Plays a one-shot eye-closing sequence on the character. Start hides the pupil, loads the
 * AnimAsleep frames and shrinks the character to 0.8. Update then steps through those frames over
 * m_AnimDuration and holds the last frame once the state reaches Asleep. End restores the default
 * eye and pupil textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharAnimAsleep : CharAnimBase
{
	public CharAnimAsleep() {
	}

	private enum MvtState
	{
		StartAsleep,
		Asleep
	};
	private MvtState m_CrtState;

	private float m_StartAnimTime;
	private float m_AnimDuration = 0.333f;
	private int m_NbFrames;
	private List<Texture2D> m_LTex;

	public override void Start() 
	{
		base.Start();

		m_StartAnimTime = Time.time;
		m_CrtState = MvtState.StartAsleep;

		m_EltChar.SetCrtTexPupil( null );

		var ltex = Resources.LoadAll<Texture2D>( m_EltChar.GetAssetPath() + "AnimAsleep" );

		m_LTex = new List<Texture2D>( ltex );
		m_NbFrames = m_LTex.Count;

		m_EltChar.SetGlobalScale( new Vector2( 0.8f, 0.8f ) );

	}

	public override void End() 
	{
		base.End();
		m_EltChar.SetDefaultTexEye();
		m_EltChar.SetDefaultTexPupil();
	}

	bool m_FirstUpdate = false;

	public override void Update()
	{
		if(!m_FirstUpdate)
		{
			m_FirstUpdate = true;
			m_EltChar.SetGlobalScale( new Vector2( 0.8f, 0.8f ) );
		}

		// The pupil is cleared on every frame, not just in Start, so a pupil set elsewhere during
		// sleep does not come back.
		if( m_EltChar.GetCrtTexPupil() !=null)
		{
			m_EltChar.SetCrtTexPupil( null );
		}
		if(m_IsFinished)
		{
			return;
		}

		float diff = Time.time - m_StartAnimTime;
		// Restarting the clock here means StartAsleep runs only once. Asleep has no exit, so the
		// closed frame holds until End.
		if(diff >= m_AnimDuration)
		{
			m_StartAnimTime = Time.time;
			diff = 0.0f;
			if(m_CrtState == MvtState.StartAsleep)
			{
				m_CrtState = MvtState.Asleep;
			}
		}

		switch(m_CrtState)
		{
		case MvtState.StartAsleep:
			float t = diff;
			float val = InterpolateFct.Interpol( InterpolateFct.Equations.Linear, t, 0, m_NbFrames - 1, m_AnimDuration);

			int frame =  Mathf.RoundToInt(val);
			m_EltChar.SetCrtTexEye( m_LTex[frame] );
			break;
		case MvtState.Asleep:
			m_EltChar.SetCrtTexEye( m_LTex[m_NbFrames - 1] );
			break;
		}

	}
}
