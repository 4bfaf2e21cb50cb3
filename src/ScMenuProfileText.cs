using UnityEngine;
using System.Collections.Generic;

// Manage all profil menu behaviour
public class ScMenuProfileText
{
	public		string		m_Text;
	public		bool		m_IsValidText;
	
	private		Rect		m_ProfileNameRect;
	private		Texture2D	m_TexKey;
	private		Texture2D	m_TexMaj;
	private		Texture2D	m_TexBack;
	
	string		m_DefaultName;
	bool		m_NameHasBeenEdited;
	
	
	char[]		ForbiddenChar = new char[] {';', '=', '+', '<', '>', '|', '\"', '[', ']', '\'', '<', '>', '|', '\\', '/', ':', '*', '?', '\t', '\n' };
	
	/// <summary>
	/// Also the number of keys in the top keyboard row, so changing it shifts the indices of the
	/// space, back and shift keys (26, 27, 28).
	/// </summary>
	const int	m_NameSizeMax = 10;
	

	/// <summary>
	/// Key click areas by index: 0-9 top row, 10-18 second, 19-25 third, 26 space bar, 27 back, 28
	/// shift. The order of the Add calls in PrepareKeyBoard fixes these indices.
	/// </summary>
	List<Rect>		m_LRKey = new List<Rect>();
	Rect			m_RKeyBoard = new Rect();
	
	public bool		m_KeyMajuscule = true;
	/// <summary>
	/// The order must match m_LRKey: letter i is drawn and clicked at key rect i.
	/// </summary>
	char[] 			m_QwertyChars = new char[] {'Q','W','E','R','T','Y','U','I','O','P','A','S','D','F','G','H','J','K','L','Z','X','C','V','B','N','M'};
		
	/// <summary>
	/// A name equal to one of these is replaced by the first letter typed instead of being appended
	/// to.
	/// </summary>
	bool IsDefaultName(string _name)
	{
		if(_name == "Player1")
			return (true);
		else if(_name == "Player2")
			return (true);
		else if(_name == "Player3")
			return (true);
		else if(_name == "Player4")
			return (true);
		else
			return false;
	}

	// Use this for initialization
	public void Start(string _StartText)
	{
		m_DefaultName = TextMgr.Get("Profile.Name");
		
		// A non-empty starting name counts as edited, so erasing it later leaves an empty box
		// rather than the default text.
		if(_StartText != string.Empty)
			m_NameHasBeenEdited = true;
		
		m_Text = _StartText;


		
		// Recomputed only in UpdateKeyBoard, so this stays false until the Text menu has been
		// updated once.
		m_IsValidText = false;
		
		// PrepareKeyBoard only appends, so without clearing first, indices 0-28 would keep the
		// rects from an earlier layout.
		ResetAnswers();
		
		PrepareKeyBoard();
		
		m_ProfileNameRect =  new Rect(Screen.width/2f - 75, Screen.height * 0.36f, 150, 30);
	}
	
	#region Text
	
	/// <summary>
	/// Removes one forbidden character per pass until none remain, e.g. "a;b:c" becomes "abc". An
	/// empty string ends at once.
	/// </summary>
	void RemoveAllForbiddenChar(ref string _Name)
	{
		bool 	wFin = true;
		
		while(wFin)
		{
			wFin = false;
			var found_index = _Name.IndexOfAny(ForbiddenChar);

         	if(found_index != -1)
         	{
				_Name = _Name.Remove(found_index, 1);
            	wFin = true;
         	}
		}
	}
	
	/// <summary>
	/// Returns true for an empty string; IsAValidName rejects length 0 before calling it.
	/// </summary>
	bool ContainsOnlySpace(string _Name)
	{
		for(int i = 0; i < _Name.Length; i++)
			if(_Name[i] != ' ' && _Name[i] != '\t')	// Tab characters doesn't seem to be removed, so we consider tab characters as space.
			{
				return (false);
			}
		
		return (true);
	}
	
	/// <summary>
	/// Strips forbidden characters from the caller's string even when the result is invalid. Valid
	/// means 1 to 10 characters after stripping, not all spaces or tabs.
	/// </summary>
	bool IsAValidName(ref string _Name)
	{
		RemoveAllForbiddenChar(ref _Name);
		
		if(_Name.Length==0 || _Name.Length > m_NameSizeMax)
			return (false);
		
		if(ContainsOnlySpace(_Name) == true)	// Prevents a name containing only space. (We could also tranform _Name to null string. This would produce "player1" name that is more sensible.
			return (false);
		
		return (true);	// The name is valid.
	}
	
	/// <summary>
	/// Case-insensitive, so only A-Z typed letters pass; digits and other keys are dropped.
	/// </summary>
	bool IsQwertyChar(char _c)
	{
		for(int i = 0; i < m_QwertyChars.Length ; ++i)
		{
			if(m_QwertyChars[i] == char.ToUpper(_c))
				return (true);
		}
		return (false);
	}
	
	// Update is called once per frame
	public void Update()
	{
		if(ScMenuEditProfile.m_WhichMenu != ScMenuEditProfile.State.Select)
			return;
	
		UpdateKeyBoard();
	}
	
	#endregion
	
	public void ResetAnswers()
	{
		m_LRKey.Clear();
	}

	
	public void PrepareKeyBoard()
	{
		
		// Centres a 4:3 area with a 1/12 margin on each side. At 1920x1080: ratio 0.444,
		// HScreenWidth 0.75, x = 120 + 240 = 360, width 1200. At 1024x768: x is about 85.
		float	ratio = ((float)Screen.width /(float)Screen.height) - (1.3333334f);

		float	HScreenWidth = 1.3333334f * Screen.height / Screen.width ;
		
		
		m_RKeyBoard.x = (Screen.width * HScreenWidth) / 12 + ((ratio * Screen.height) / 2);
		// Four rows, each a quarter of the 3/8-screen-high block starting at 62% of the height.
		m_RKeyBoard.y = Screen.height * (0.15f + 0.47f);
		m_RKeyBoard.width = Screen.width - m_RKeyBoard.x * 2;
		m_RKeyBoard.height = Screen.height * 3 / 8;
		
		// Keys are one tenth of the keyboard wide and 23% of its height, just under one row.
		Rect			pRKey = new Rect(0, 0, m_RKeyBoard.width / 10 , m_RKeyBoard.height * 0.23f);

		for(int i=0; i<m_NameSizeMax ; i++)
		{
			pRKey.x = m_RKeyBoard.x + (i * m_RKeyBoard.width / 10) + (m_RKeyBoard.width/10 - pRKey.width) / 2;
			pRKey.y = m_RKeyBoard.y + (m_RKeyBoard.height / 4 - pRKey.height) / 2;
			
			m_LRKey.Add(pRKey);
		}

		for(int i=0; i<9; i++)
		{
			// The second row is shifted half a key right and the third row 1.5 keys.
			pRKey.x = m_RKeyBoard.x + (i * m_RKeyBoard.width / 10) + m_RKeyBoard.width / 10 / 2;
			pRKey.y = m_RKeyBoard.y + m_RKeyBoard.height / 4 + (m_RKeyBoard.height / 4 - pRKey.height) / 2;
			
			m_LRKey.Add(pRKey);
		}
		
		for(int i=0; i<7; i++)
		{
			pRKey.x = m_RKeyBoard.x + ((i + 1.5f) * m_RKeyBoard.width / 10)+ (m_RKeyBoard.width/10 - pRKey.width) / 2;
			pRKey.y = m_RKeyBoard.y + m_RKeyBoard.height * (2.0f/4) + (m_RKeyBoard.height / 4 - pRKey.height) / 2;
			
			m_LRKey.Add(pRKey);
		}
		
		// Space bar on the fourth row. x is computed before the width becomes a third of the
		// keyboard.
		pRKey.x = m_RKeyBoard.x + (3 * m_RKeyBoard.width / 9) + ((m_RKeyBoard.width/9 - pRKey.width)) / 2;
		pRKey.y = m_RKeyBoard.y + (m_RKeyBoard.height * (3f/4)) + (m_RKeyBoard.height / 4 - pRKey.height) / 2;
		
		pRKey.width = 3 * m_RKeyBoard.width / 9;
		m_LRKey.Add(pRKey);
		
		// Back key, an eighth of the width, right-aligned on the third row. Shift (next) is the
		// same size at the left edge.
		pRKey.width = m_RKeyBoard.width/8;
		pRKey.x = m_RKeyBoard.x + m_RKeyBoard.width - pRKey.width;
		pRKey.y = m_RKeyBoard.y + (m_RKeyBoard.height * 2f/4) + (m_RKeyBoard.height / 4 - pRKey.height) / 2;
		
		m_LRKey.Add(pRKey);
		
		pRKey.x = m_RKeyBoard.x;
		
		m_LRKey.Add(pRKey);
		
		m_TexKey = (Texture2D)Resources.Load("Std/Tex/Button2/KeyEmpty");
		m_TexMaj = (Texture2D)Resources.Load("Std/Tex/Button2/KeyMaj");
		m_TexBack = (Texture2D)Resources.Load("Std/Tex/Button2/KeyBack");
		
		m_KeyMajuscule = true;
	}
	
	
	void PlayKeyBoardSound()
	{
		GOMusicMgr.PlayClip2D("Sounds/Menu/Click_KEYBOARD");
	}
	
	void UpdateKeyBoard()
	{
		// It seems that unity can't have non-ASCII input. So I use internationnal character
		
		string 	inputS = Input.inputString;
		char 	c;
		
		for(int i=0 ; i < inputS.Length; ++i)
		{
			c = inputS[i];
			string	k = c.ToString();
			
			// Backspace marks the name as edited even when it is already empty.
			if(k=="\b") // is a backspace
			{
				m_NameHasBeenEdited = true;
				
				if(m_Text.Length > 0)
					m_Text = m_Text.Substring( 0, m_Text.Length - 1 );
			}
			else if(k == "\n" || k == "\r") // Enter/Return key pressed
			{
				continue;
			}
			else if(IsQwertyChar(c))
			{
				m_NameHasBeenEdited = true;
				
				// A letter typed past the limit still plays the click sound.
				if(m_Text.Length < m_NameSizeMax) 
				{
					// A typed letter keeps its own case; on-screen keys follow m_KeyMajuscule
					// instead.
					if(IsDefaultName(m_Text)) // If default text (not modified by player), we replace the default text by new character.
						m_Text = k;
					else
						m_Text += k;
				}
				
				PlayKeyBoardSound();
			}
		}
		
		
		if(m_Text.Length>0 && MouseFinger.TestButtonUp(m_LRKey[27], true)) // Check if back key has been pressed with down & up moves.
		{
			m_Text = m_Text.Substring(0, m_Text.Length - 1);
			PlayKeyBoardSound();
		}
		
		if(MouseFinger.TestButtonUp(m_LRKey[28], true))
		{
			m_KeyMajuscule = !m_KeyMajuscule;
			PlayKeyBoardSound();
		}
		
		// Returning here skips the key handling below, so validity is updated before returning
		// while the name is full.
		if(m_Text.Length >= m_NameSizeMax)
		{
			m_IsValidText = IsAValidName(ref m_Text);
			return;
		}
		
		// i indexes both m_QwertyChars and m_LRKey.
		for(int i = 0; i < 26; ++i)
		{
			if(MouseFinger.TestButtonUp(m_LRKey[i]))
			{
				string k = m_QwertyChars[i].ToString();
				
				if(!m_KeyMajuscule)
					k = k.ToLower();
				
				if(IsDefaultName(m_Text)) // If default text (not modified by player), we replace the default text by new character.
					m_Text = k;
				else
					m_Text += k;
				
				m_NameHasBeenEdited = true;
				
				PlayKeyBoardSound();
			}
		}
		
		if(MouseFinger.TestButtonUp(m_LRKey[26])) // Special edit box for space char
		{
			m_Text += ' ';
			PlayKeyBoardSound();
		}
		
		// Strips forbidden characters from m_Text in place.
		m_IsValidText = IsAValidName(ref m_Text);
	}
	
	
	// Useful to draw filling wider than clic detection.
	public void OnGUIKeyBoard()
	{
		Rect	RMaj;
		
		
		for(int i=0; i < m_LRKey.Count; ++i)
		{
			if(i != 26)
			{
				RMaj= m_LRKey[i];
				// Backgrounds are drawn a sixth taller, upward, than the click area.
				RMaj.y -= RMaj.height / 6;
				RMaj.height += RMaj.height / 6;
				
				if(i == 27)
					GUI.DrawTexture(RMaj, m_TexBack);
				else if(i == 28)
					GUI.DrawTexture(RMaj, m_TexMaj);
				else
					GUI.DrawTexture(RMaj, m_TexKey);
			}
		}
		
		Rect pRSpace = m_LRKey[26];
		// Borders of 30 px are not stretched, so the wide space key keeps its rounded ends.
		Graphics.DrawTexture(pRSpace, m_TexKey, 30, 30, 0, 0);
		
		for(int i = 0; i < 26; ++i)
		{	
			string k = m_QwertyChars[i].ToString();
			
			if(!m_KeyMajuscule)
				k = k.ToLower();
			
			Rect	R = m_LRKey[i] ;
			// Moves the label up by 2% of its y, so lower rows move further.
			R.y = R.y * 0.98f;
			FontMgr.GUILabel(R, k, 1, TextAnchor.MiddleCenter);
		}
	}
	
	public void OnGUI()
	{
		string newName = m_Text;
		if (newName == string.Empty && !m_NameHasBeenEdited)
		{ 
			// This test is done to show a default text until the player clic on a key for editing the name. 
			// If the player erase all characters, we want to keep an empty edit box.
			newName = m_DefaultName;
		}
		
		GameObject.Find("TXT_PlayerName").GetComponent<TextMesh>().text = newName;
	}
	

}
