/*
 * Runs a horizontal avatar carousel whose position is the continuous value m_T, in units of one
 * avatar. Start resets the position and builds the slots. Update turns horizontal drags that begin
 * in a strip at the top of the screen into changes of m_T and a smoothed speed. FixedUpdate
 * carries that speed on after release, decays it, eases m_T onto a whole number, and then calls
 * RecomputeSlots to place and fade the six slots. OnGUI draws the halo and the slots, and
 * OnPressYes or GetChosenAvatar turns the centred position into an avatar number from 1 to 26.
 */
using UnityEngine;
using System;

public class ScMenuProfileSlot
{
	public class Slot
    {
		public Texture2D m_Tex;
		public int m_NumTex;
		public Rect m_R;
		public float m_Alpha; 
	}
	
	/// <summary>
	/// Slot i shows avatar m_IntegerT + i - 2, so slot 2 is the one that sits near the middle of
	/// the screen.
	/// </summary>
	public Slot[] m_ASlot = new Slot[6];
	

	/// <summary>
	/// Speed is in avatar units per fixed step. It is built while dragging and decays by
	/// m_DecreaseSpeed each FixedUpdate after release.
	/// </summary>
	private float m_Speed; 
	
	private float m_T = 5.1f;
	
	/// <summary>
	/// Below m_SeuilSpeed the carousel stops coasting and moves m_ReplacementSpeed per step toward
	/// the nearest whole position.
	/// </summary>
	private float m_DecreaseSpeed	= 0.98f; // 1 Conservative 0.99f
	private float m_SeuilSpeed	= 0.010f;
	private float m_ReplacementSpeed	= 0.02f;
	
	private int m_IntegerT = 5;
	private float m_DecT = 0.1f;
	
	
	private float m_DistBetweenSlot = 200f;

	private Vector2 m_LastMousePos;
	
	private float m_TimeButtonDown;
	private bool m_HasClickedDown;

	public int m_AvatarChoosen = -1;

	public bool m_Answered; // box does not exists - we do not want to record the click
	public bool m_AnswerYes;
	public bool m_AnswerNo;
	
	public int m_MasterFinger = -1;

	private ScMenuEditProfile m_MenuProfile;
	
	private Rect m_RSlideArea = new Rect();

    private Rect m_RHalo = new Rect();
	
	public ScMenuProfileSlot(ScMenuEditProfile _MenuProfile)
	{
		m_MenuProfile = _MenuProfile;
	}
	
	public void Start(int _StartNum)
	{
		m_T = _StartNum;
		m_IntegerT = _StartNum;
		m_DecT = 0 ;
		m_Speed = 0;
		m_HasClickedDown = false;
		
		InitSlots();
		
		ResetAnswers();
		
		m_AvatarChoosen = -1;
		
		m_RSlideArea.width = Screen.width;
		m_RSlideArea.height = Screen.height * 0.35f;
		m_RSlideArea.x = 0;
		m_RSlideArea.y = 0;
		
		m_MasterFinger = -1;

		MouseFingerAdv.m_EventRectForced = false;
	}
	
	public void InitSlots()
	{
		for( int i = 0 ; i < 6 ; i++ )
		{
			if( m_ASlot[i] == null )
			{
				m_ASlot[i] = new Slot();
				m_ASlot[i].m_R = new Rect();
			}
			// Avatar numbers are not wrapped here. For example, m_IntegerT = 5 gives avatars 3 to
			// 8, and GetTextureName receives those values as they are.
			m_ASlot[i].m_NumTex = m_IntegerT + i -2;
			m_ASlot[i].m_Tex = (Texture2D)Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
			
			// RecomputeSlots replaces these positions and alphas on the next FixedUpdate.
			m_ASlot[i].m_R.x = m_DistBetweenSlot * (i + 1 + m_DecT);
			m_ASlot[i].m_R.y = -10;
			m_ASlot[i].m_R.width = m_ASlot[i].m_Tex.width;
			m_ASlot[i].m_R.height = m_ASlot[i].m_Tex.height;
			
			m_ASlot[i].m_R = GUIUtil.AdaptToScreenR(m_ASlot[i].m_R);

			m_ASlot[i].m_Alpha = 0;
		}
	}
	
	public void RecomputeSlots()
	{
		int NewFirstSlot = m_IntegerT -2;
		int OldFirstSlot = m_ASlot[0].m_NumTex;
		
		// When the window moves right by k, slot i reuses slot i+k's texture and only the last k
		// slots load a new one. Going upward reads each source before it is overwritten. For
		// example, a first avatar going from 3 to 4 reloads only slot 5, now showing avatar 9.
		if ( NewFirstSlot > OldFirstSlot ) // BATU
		{
			// Go from 0 to 5
			for( int i = 0 ; i < 6 ; i++ )
			{
				m_ASlot[i].m_NumTex = m_IntegerT + i -2;
				// Correspond to the anciant one
				int CorrespAncian = i + NewFirstSlot - OldFirstSlot;
				
				if( CorrespAncian < 6 )
				{
					m_ASlot[i].m_Tex = m_ASlot[CorrespAncian].m_Tex;
				}
				else
				{
					m_ASlot[i].m_Tex = (Texture2D)Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
				}
			}
		}
		
		if ( NewFirstSlot < OldFirstSlot ) // AUTB
		{
			// Go from 5 to 0
			for( int i = 5 ; i >= 0 ; i-- )
			{
				m_ASlot[i].m_NumTex = m_IntegerT + i -2;
				// Correspond to the anciant one
				int CorrespAncian = i + NewFirstSlot - OldFirstSlot;
				
				if( CorrespAncian >= 0 )
				{
					m_ASlot[i].m_Tex = m_ASlot[CorrespAncian].m_Tex;
				}
				else
				{
					m_ASlot[i].m_Tex = (Texture2D)Resources.Load(PlPlayerAvatar.GetTextureName(m_ASlot[i].m_NumTex));
				}
			}
		}
		
		for( int i = 0 ; i < 6 ; i++ )
		{
			float FAdapt = GUIUtil.AdaptScreenWidthFactor();
			
			// Alpha is 1 at the middle, drops linearly and reaches 0 at 2.3 slot spacings away.
			// With FAdapt 1 and m_DecT 0, slot 2 at x=410 gets about 0.98 and slot 0 at x=10 gets
			// about 0.15.
			m_ASlot[i].m_R.x = m_DistBetweenSlot * (i - m_DecT) * FAdapt + 10 * FAdapt;
			float MiddleScreen = m_DistBetweenSlot * 2 * FAdapt;
			m_ASlot[i].m_Alpha = 1.0f - Mathf.Abs((m_ASlot[i].m_R.x - (MiddleScreen))) / (2.3f * m_DistBetweenSlot * FAdapt);
		}
	}


    private bool CheckTouch(int _touchID)
	{
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId == _touchID && touch.phase != TouchPhase.Canceled && touch.phase != TouchPhase.Ended)
			{
				return true;
			}
		}
		return false;
	}

    private Vector2 GetTouchPosFromID(int _Id)
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.fingerId == _Id)
            {
                return touch.position;
            }
        }
        return new Vector2(-1f, -1f);
    }

    /// <summary>
    /// Takes the first touch that begins inside the slide area. Its y is flipped because touch
    /// positions count from the bottom and the area counts from the top.
    /// </summary>
    private int SelectionMasterFinger()
    {
        if (m_MasterFinger == -1)
		{
			foreach (Touch touch in Input.touches)
			{
				if (m_MasterFinger == -1)
				{
					if (touch.phase == TouchPhase.Began)
					{
						Vector2 v = touch.position;
						v.y = Screen.height - v.y;
						if (m_RSlideArea.Contains(v))
						{
							m_MasterFinger = touch.fingerId;
							m_LastMousePos = Input.mousePosition;
							m_TimeButtonDown = Time.time;
							m_HasClickedDown = true;
						}
					}
				}
			}
		}

        return m_MasterFinger;
    }
	
	public void Update()
	{
		HandleSliding();
    }
	
	public void ResetAnswers()
    {
		m_Answered = m_AnswerYes = m_AnswerNo = false;
	}
	
	public void OnPressNo()
	{
		ScBase.PlayClickButtonSound();
		m_Answered = true;
		m_AnswerNo = true;
	}
	
	public void OnPressYes()
	{
		ScBase.PlayClickButtonSound();
		
		m_Answered = true;
		m_AnswerYes = true;
		// Adding 100*26 keeps the left operand of % positive, so the result is 1 to 26. For
		// example, m_IntegerT 0 gives 26 and 27 gives 1.
		m_AvatarChoosen = ((m_IntegerT-1+100*26)%26)+1;
	}
	
	public int GetChosenAvatar()
	{
		m_AvatarChoosen = ((m_IntegerT-1+100*26)%26)+1;
		return m_AvatarChoosen;
    }

    private void HandleSliding()
    {
        HandleSlidingSimlpleTouch();
    }

    private void HandleSlidingSimlpleTouch()
    {
        if (MouseFingerAdv.InputButtonDown(m_RSlideArea))
        {
            m_LastMousePos = MouseFingerAdv.InputPos();
            m_TimeButtonDown = Time.time;
            m_HasClickedDown = true;
        }

        // Dragging waits 0.02 s after the press. Moving left advances m_T. Speed is a moving
        // average scaled to a 60 fps frame so it matches FixedUpdate's per-step use.
        if (m_HasClickedDown && (Time.time - m_TimeButtonDown > 0.02f))
        {
            float DTMouse = -(MouseFingerAdv.InputPos().x - m_LastMousePos.x);

            m_T += DTMouse / (m_DistBetweenSlot * GUIUtil.AdaptScreenWidthFactor());
            m_Speed *= 0.92f;
            m_Speed += 0.08f * DTMouse / (m_DistBetweenSlot * GUIUtil.AdaptScreenWidthFactor() * Time.deltaTime * 60f);

            m_LastMousePos = MouseFingerAdv.InputPos();
        }

        if (MouseFingerAdv.InputButtonUp())
        {
            // Clearing the flag hands motion over to the momentum in FixedUpdate.
            m_HasClickedDown = false;

            if (MouseFinger.m_IsMultiTouch)
            {
                MouseFingerAdv.m_MasterFinger = -1;
            }
        }
    }

    /// <summary>
    /// Follows the same drag rule as the single-touch path, but it tracks the chosen finger and
    /// ends the drag once that finger lifts or is cancelled.
    /// </summary>
    private void HandleSlidingMultiTouch()
    {
        SelectionMasterFinger();

        if (m_HasClickedDown && (Time.time - m_TimeButtonDown > 0.02f))
        {
            float DTMouse = -(GetTouchPosFromID(m_MasterFinger).x - m_LastMousePos.x);

            m_T += DTMouse / (m_DistBetweenSlot * GUIUtil.AdaptScreenWidthFactor());
            m_Speed *= 0.92f;
            m_Speed += 0.08f * DTMouse / (m_DistBetweenSlot * GUIUtil.AdaptScreenWidthFactor() * Time.deltaTime * 60f);

            m_LastMousePos = GetTouchPosFromID(m_MasterFinger);
        }

        if (!CheckTouch(m_MasterFinger))
        {
            m_MasterFinger = -1;
            m_HasClickedDown = false;
        }
    }

    public void FixedUpdate()
	{
		if( !m_HasClickedDown )
		{
			m_T += m_Speed;
			m_Speed *= m_DecreaseSpeed;
	
			// For example, m_T = 4.9 rounds to 5 with Dif 0.1, so it moves 0.02 per step and is
			// set to exactly 5 once it is within 0.02.
			if( Mathf.Abs(m_Speed) < m_SeuilSpeed)
			{
				float NValue = Mathf.Round(m_T) ;
				float Dif = NValue - m_T;
				
				if( Mathf.Abs(Dif) < m_ReplacementSpeed )
				{
					m_T = NValue;
					m_Speed = 0;
				}
				else
				{
					m_T += m_ReplacementSpeed * Mathf.Sign(Dif);
				}
			}
		}
		
		// FloorToInt keeps m_DecT in [0,1) even when m_T is negative, which RecomputeSlots relies
		// on for the slot offsets.
		m_IntegerT = (int)Mathf.FloorToInt(m_T);
		m_DecT = m_T - (float)m_IntegerT;
		
		// Recompute Pos
		RecomputeSlots();
	}
	public void OnGUI()
	{
        GUI.DrawTexture(m_RHalo, m_MenuProfile.m_AvataHalo.texture);
		
		// Each slot is tinted by its own alpha, and the previous GUI colour is put back
		// afterwards.
		Color OldCol = GUI.color;
		
		for( int i = 0 ; i < m_ASlot.Length ; i++ )
		{
			GUI.color = new Color(1f, 1f, 1f, m_ASlot[i].m_Alpha);;
			GUI.DrawTexture(m_ASlot[i].m_R, m_ASlot[i].m_Tex);
		}
		
		GUI.color = OldCol;
	}

}
