/*
 * Builds and runs the options screen, where the player picks the language from a grid of 22 flags
 * and changes music and sound volume with plus and minus buttons. ScStart finds the scene objects,
 * builds hit rectangles for the buttons and flags, then fills the labels. ScUpdate fades the
 * texts, handles flag and button presses, and each press calls SetLanguage again to refresh the
 * labels. ScOnGUI draws the flags with the current language highlighted, and OnDestroy saves the
 * preferences.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScOption : ScBase
{
	/// <summary>
	/// GUIText components gathered by FindAndResize, so they can be resized again after a language
	/// change and faded in ScUpdate.
	/// </summary>
	List<GUIText>		m_LGO = new List<GUIText>();
	Color				m_ColorAction = Color.red;
	
	TextMesh			m_LanguageVal;
	GameObject			m_MusicPlus, m_MusicMinus, m_SoundPlus, m_SoundMinus;
	
	TextMesh			m_LanguageTxt, m_MusicTxt, m_SoundTxt;
	GameObject			m_MusicVal, m_SoundVal;
		
	List<Texture2D>		m_LFlag = new List<Texture2D>();
	List<Rect>			m_LRFlag = new List<Rect>();
	List<Rect>			m_LRFlag2 = new List<Rect>();

	Rect				m_RFlag = new Rect();
	int					m_NbFlagPerLine = 6;

	Rect				m_RMusicMinus = new Rect();
	Rect				m_RMusicPlus = new Rect();
	Rect				m_RSoundMinus = new Rect();
	Rect				m_RSoundPlus = new Rect();
	
	
	/// <summary>
	/// Dimmed tint for flags that are not selected; the volume buttons also fade back toward this
	/// color.
	/// </summary>
	Color				UnselectedFlagColor = new Color(0.6f, 0.6f, 0.6f, 0.9f);
	
	bool IsWorkVersion()
	{
		return (!PrefMgr.m_ProdVersion);
	}
	
	protected override void ScStart()
	{
		// Needed for debug scene launching
		if(ScIntro.m_WasAwaken == false)
		{
			ScIntro.AwakeAllMgr();
		
			MouseFingerAdv.m_EventRectForced = false;
		}
		
		FindAndAdaptToScreenR("Background");
			
		FindAndAdaptToScreenR("Background2");
		
		m_LanguageTxt = GameObject.Find("LanguageTxt").GetComponentInChildren<TextMesh>();
		m_LanguageVal = GameObject.Find("LanguageVal").GetComponentInChildren<TextMesh>();
		
		m_MusicTxt = GameObject.Find("MusicTxt").GetComponentInChildren<TextMesh>();
		m_SoundTxt = GameObject.Find("SoundTxt").GetComponentInChildren<TextMesh>();
		
		
		m_MusicVal = FindAndResize("MusicVal");
		m_SoundVal = FindAndResize("SoundVal");
			
		m_MusicMinus = FindAndResize("MusicMinus", FontMgr.Type.Title);
		m_MusicPlus = FindAndResize("MusicPlus", FontMgr.Type.Title);
		
		m_SoundPlus = FindAndResize("SoundPlus", FontMgr.Type.Title);
		m_SoundMinus = FindAndResize("SoundMinus", FontMgr.Type.Title);
		
		
		// GetScreenRect measures y from the bottom of the screen, so y is flipped to a top-left
		// origin, matching the rectangles given to MouseFinger.
		m_RMusicMinus = m_MusicMinus.GetComponent<GUITexture>().GetScreenRect();
		m_RMusicMinus.y = Screen.height - (m_RMusicMinus.y + m_RMusicMinus.height);
		
		// Moving x left by half a width and then widening by 1.5 grows the minus hit area only
		// leftward; the plus rectangles are only widened, so they grow rightward.
		m_RMusicMinus.x -= m_RMusicMinus.width / 2;
		
		m_RMusicMinus.width *= 1.5f;
		
		
		
		m_RMusicPlus = m_MusicPlus.GetComponent<GUITexture>().GetScreenRect();
		m_RMusicPlus.y = Screen.height - (m_RMusicPlus.y + m_RMusicPlus.height);
		
		m_RMusicPlus.width *= 1.5f;
		
		
		
		m_RSoundMinus = m_SoundMinus.GetComponent<GUITexture>().GetScreenRect();
		m_RSoundMinus.y = Screen.height - (m_RSoundMinus.y + m_RSoundMinus.height);
		
		m_RSoundMinus.x -= m_RSoundMinus.width  / 2;
		
		m_RSoundMinus.width *= 1.5f;
		
		
		
		m_RSoundPlus = m_SoundPlus.GetComponent<GUITexture>().GetScreenRect();
		m_RSoundPlus.y = Screen.height - (m_RSoundPlus.y + m_RSoundPlus.height);
		
		m_RSoundPlus.width *= 1.5f;
		
		
		
		m_RFlag.x = Screen.width * 0.4f ;
		m_RFlag.y = Screen.height * (0.025f + 0.15f );
		// Six flags share half the screen width, with a 4:3 shape: at 1200 pixels wide, each flag
		// is 100 by 75.
		m_RFlag.width = (Screen.width / 2) / m_NbFlagPerLine;
		m_RFlag.height = m_RFlag.width * 3 / 4;
		
		Rect	R= new Rect();
		R = m_RFlag;

		// Flag i matches TextMgr.Language value i, and that index is used for loading the texture,
		// hit testing and highlighting.
		for(int i = 0; i < 22; ++i)
		{	
			m_LFlag.Add((Texture2D)Resources.Load("Std/Tex/Flag/Flag_" + TextMgr.GetExtension((TextMgr.Language)i)));		
		
			m_LRFlag.Add(R);
		
		
			// Drawing rectangle inset by a tenth on each side (4/5 size), while the full cell
			// stays the click area.
			Rect	R2 = R;
			R2.x += R.width/10;
			R2.y += R.height/10;
			R2.width = R2.width * 4/5;
			R2.height = R2.height * 4/5;
			m_LRFlag2.Add(R2); 

			
			
			R.x += m_RFlag.width;
			
			// Starts a new row after every sixth flag, so the 22 flags fill rows of 6, 6, 6 and 4.
			if((i+1) % m_NbFlagPerLine == 0)
			{
				R.x = m_RFlag.x;
				R.y += R.height;
			}
		}
		
		
		
		SetLanguage();
		
		ResetFont();
		
	}
	
	GameObject FindAndResize(string _GOName, FontMgr.Type _FontChoice = FontMgr.Type.Tuto)
	{
		GameObject	GO = GameObject.Find(_GOName);
	
		if(GO.GetComponent<GUIText>() != null)
		{
			// Font size scales with screen width against the reference width: a 30 point font at
			// the reference width becomes 60 at twice that width, rounded down.
			GO.GetComponent<GUIText>().fontSize = Mathf.FloorToInt(30f * Screen.width / GUIUtil.RefScreen.x);
			m_LGO.Add(GO.GetComponent<GUIText>());
		}
		
		return GO;
	}
	
	void ResetFont()
	{
		for(int i=0; i < m_LGO.Count; ++i)
		{
			m_LGO[i].GetComponent<GUIText>().fontSize = Mathf.FloorToInt(30f * Screen.width / GUIUtil.RefScreen.x);
		}
	}
	
	
	void SetLanguage()
	{
		m_LanguageTxt.text = TextMgr.Get("Language");
		m_LanguageVal.text = TextMgr.Get("LanguageName");
		
		m_MusicTxt.text = TextMgr.Get("Music");
		m_SoundTxt.text = TextMgr.Get("Sound");
		
		// Volumes are shown on a 0 to 10 scale: 0.7 displays as 7.
		m_MusicVal.GetComponent<GUIText>().text = Mathf.RoundToInt(GOMusicMgr.m_MusicVol * 10).ToString();
		m_SoundVal.GetComponent<GUIText>().text = Mathf.RoundToInt(GOMusicMgr.m_SoundEffectVol * 10).ToString();
	}
	
	
	protected override void ScUpdate()
	{
		for(int i=0; i < m_LGO.Count; ++i)
		{	
			Color	C = m_LGO[i].material.color;
		
			// Each channel closes part of its gap to white every frame, in proportion to frame
			// time, so texts ease toward white.
			C.g = C.g + (1 - C.g) * Time.deltaTime;
			C.b = C.b + (1 - C.b) * Time.deltaTime;
			C.r = C.r + (1 - C.r) * Time.deltaTime;
			
			m_LGO[i].material.color = C;
		}


		for(int i = 0; i < 22; ++i)
		{
			if(MouseFinger.TestButtonDown(m_LRFlag[i]))
			{	
				PlayClickButtonSound();
				PrefMgr.SetCurrentLanguage((TextMgr.Language)i);
				ResetFont();
				SetLanguage();
			}
		}

		GUITexture	GT = null;
		GT = m_MusicPlus.GetComponent<GUITexture>();
		
		if(MouseFinger.TestButtonDown(m_RMusicPlus))
		{
			PlayClickButtonSound();
			GT.color = m_ColorAction;
			GOMusicMgr.AddMusicVol(0.1f);
			SetLanguage();
		}
		
		// Runs every frame, so a button set to red on a press closes a seventh of the gap to the
		// dim color each frame: red 1 becomes about 0.94, then 0.89.
		GT.color = (GT.color*6 + UnselectedFlagColor)/7;


		GT = m_MusicMinus.GetComponent<GUITexture>();
		if(MouseFinger.TestButtonDown(m_RMusicMinus))
		{
			PlayClickButtonSound();
			GT.color = m_ColorAction;
			GOMusicMgr.AddMusicVol(-0.1f);
			SetLanguage();
		}
		GT.color = (GT.color*6 + UnselectedFlagColor)/7;
		
		
		
		GT = m_SoundPlus.GetComponent<GUITexture>();
		if(MouseFinger.TestButtonDown(m_RSoundPlus))
		{
			PlayClickButtonSound();
			GT.color = m_ColorAction;
			GOMusicMgr.AddSoundEffectVol(0.1f);
			SetLanguage();
		}
		GT.color = (GT.color*6 + UnselectedFlagColor)/7;

		
		
		GT = m_SoundMinus.GetComponent<GUITexture>();
		if(MouseFinger.TestButtonDown(m_RSoundMinus))
		{
			PlayClickButtonSound();
			GT.color = m_ColorAction;
			GOMusicMgr.AddSoundEffectVol(-0.1f);
			SetLanguage();
		}
		GT.color = (GT.color*6 + UnselectedFlagColor)/7;

		// Toggle in prod version OFF
		if(IsWorkVersion())
		if(MouseFinger.TestButtonDown(new Rect(Screen.width - 30, 0, 30, 30)))
		{
			PlayClickButtonSound();
			PrefMgr.ToggleDebug();
		}
	}
	
	/// <summary>
	/// Preferences are written once when the screen is destroyed, not after each change.
	/// </summary>
	void OnDestroy()
	{
		PrefMgr.SavePrefs();
	}
	
	protected override void ScOnGUI()
	{
		Color	C2 = GUI.color;
		
		for(int i = 0; i < 22; ++i)
		{
			GUI.color = UnselectedFlagColor;
			
			if(i== (int)PrefMgr.GetCurrentLanguage())
				GUI.color = Color.white;
			
			GUI.DrawTexture(m_LRFlag2[i], m_LFlag[i]);
		}
		
		// Restores the saved GUI tint so the flag colors don't carry over to later GUI drawing.
		GUI.color = C2;
		
		if(PrefMgr.GetShowDebug() == true)
			GUI.Label(new Rect(Screen.width - 100, 10, 100, 25), "Debug " + DebugMgr.m_ShowDebug);
	}

	protected override bool BackButtonReturnsWhereItBelongs()
	{
		return (true);
	}

}
