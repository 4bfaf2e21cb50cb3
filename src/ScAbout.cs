/*
 * Runs the About scene. A credits column scrolls upward through the right half of the screen and
 * loops, beside buttons for rating, sharing, the privacy and licence pages and a logo link.
 * ScAwake sizes the column, ScStart finds and adapts the button textures, ScUpdate advances the
 * scroll and polls each button, and ScOnGUI draws credits and labels. The rating and share buttons
 * are shown, polled and labelled only while their feature checks pass.
 */
using UnityEngine;

public class ScAbout : ScBase
{
	public 		GameObject 		m_Rate;
	public 		GameObject 		m_Share;
	public 		GameObject 		m_Privacy;
	public 		GameObject 		m_EULA;
	public 		GameObject 		m_VALROVIA;
	public 		GameObject 		m_Version;

	private 	float 			m_CreditsPosX;
	private 	float 			m_CreditsWidth;
	/// <summary>
	/// Offset added to every credit line's y. It decreases while scrolling and is reset to loop.
	/// </summary>
	private     float   		m_CreditsScrollY;
	private     float   		m_CurScrollSpeed;
	/// <summary>
	/// Total layout height, measured once on the first credit draw. Zero means it is not yet known
	/// and disables the loop reset.
	/// </summary>
	private 	float 			m_CreditsPosMax;
	private 	float 			m_CreditsCurPosY;
	private     float   		m_ScrollSpeed = 50;
	private     float  			m_CatSpacing = 100;
	private     float   		m_FirstNameSpacing = 60;
	private     float   		m_NameSpacing = 40;
	private 	float 			m_CreditsStartPosY = 300.0f;
	
	private 	Texture2D 		m_TexVALROVIALogo;
    public Font m_DefaultFont;

    /// <summary>
    /// Returns null when nothing has that name. Otherwise the object's GUITexture pixel inset is
    /// adapted to the screen in place before it is returned.
    /// </summary>
    GameObject FindObject(string name)
    {
        GameObject obj = GameObject.Find(name);
        if(obj != null) obj.GetComponent<GUITexture>().pixelInset = GUIUtil.AdaptToScreenR(obj.GetComponent<GUITexture>().pixelInset);
        return obj;
    }

	protected override void ScAwake ()
	{
		base.ScAwake();
		// The column takes the right half of GUIUtil.IpadScreen, with width = x / 2 and left edge
		// = x - x / 2.
		m_CreditsWidth = GUIUtil.IpadScreen.x / 2;
		m_CreditsPosX = GUIUtil.IpadScreen.x - m_CreditsWidth;
		
		m_TexVALROVIALogo = Resources.Load("Std/Tex/Com/valrovia") as Texture2D;
		m_CreditsStartPosY = GUIUtil.IpadScreen.y / 2;		
	}

	protected override void ScStart ()
	{
		base.ScStart ();
		
		// Prefs must be loaded before the credits read the display version in OnGUI.
		PrefMgr.EnsureLoaded();

		FindAndAdaptToScreenR("Background");
		FindAndAdaptToScreenR("Background2");

		m_Rate = FindObject("Rate");
		m_Share = FindObject("Share");
		
		// Unavailable features are hidden here and are also skipped in ScUpdate and ScOnGUI, which
		// repeat the same checks.
		m_Rate.SetActive(GameMgr.m_Instance.m_RateApp.CanShowRateApp());
		m_Share.SetActive(Facebook.CanFeatureFacebookShare());
    	
		m_Privacy = FindObject("Privacy");
		m_EULA = FindObject ("EULA");
		m_VALROVIA = FindObject("VALROVIA");
        m_Version = FindObject("Version");
    	
	}

	protected override void ScUpdate ()
	{
        // Any press anywhere on screen pauses the scroll, and releasing resumes it at
        // m_ScrollSpeed.
        if(MouseFinger.TestButton(new Rect(0, 0, Screen.width, Screen.height)))
		{
			m_CurScrollSpeed = 0;
		}
		else
		{
			m_CurScrollSpeed = m_ScrollSpeed;
		}

		m_CreditsScrollY -= m_CurScrollSpeed * Time.deltaTime;

		// Restarts once the last line is at least 50 units above the top, because that line sits
		// at m_CreditsScrollY + m_CreditsPosMax - 50. Resetting to half the reference height H
		// puts the first line at H / 2 + H / 2 = H, the bottom edge.
		if(m_CreditsPosMax != 0.0f && m_CreditsScrollY <= -m_CreditsPosMax)
		{
			m_CreditsScrollY = GUIUtil.IpadScreen.y / 2;
		}
		
		
		// Rate
		if (GameMgr.m_Instance.m_RateApp.CanShowRateApp() && MouseFinger.TestButtonDown(m_Rate.GetComponent<GUITexture>()))
		{
			PlayClickButtonSound();
			GameMgr.m_Instance.m_RateApp.OpenRateDialog();
		}
		
		if (Facebook.CanFeatureFacebookShare() && MouseFinger.TestButtonDown(m_Share.GetComponent<GUITexture>()))
		{
			PlayClickButtonSound();
			
			    string caption = string.Empty;
			    string titleUnder70 = string.Empty;
			    string titleUnder100 = string.Empty; 
			    string message = string.Empty;       

                    Facebook.OpenFacebookShare(
				"YOUR_FACEBOOK_APP_ID",
                    "http://gameapp.example/", 
                    caption, 
                    titleUnder70, 
                    titleUnder100,
                    message, 
				"http://www.gameapp.example/fbresponse.php");
		}
		
		// Privacy
		if (MouseFinger.TestButtonDown(m_Privacy.GetComponent<GUITexture>()))
		{
			PlayClickButtonSound();
			ScIntro.OpenUrl("http://game.example/privacy-policy", "TalreLin");			
		}

		// EULA
		if (MouseFinger.TestButtonDown(m_EULA.GetComponent<GUITexture>()))
		{
			PlayClickButtonSound();
            ScIntro.OpenUrl("http://game.example/privacy-policy", "TalreLin");
		}
		
		if (MouseFinger.TestButtonDown(m_VALROVIA.GetComponent<GUITexture>()))
		{
			PlayClickButtonSound();
			ScIntro.OpenUrl("http://game.example/", "TalreLin");			
		}
	}
	
	protected override void ScOnGUI ()
	{
		if(IsLeavingScene()) return;

		DrawScrollingCredits();
		
		GUIUtil.DrawButtonText(m_VALROVIA, "About.wwtkcom", Vector2.zero, Vector2.zero, 2.0f); 
		
		if (GameMgr.m_Instance.m_RateApp.CanShowRateApp())
		{
			GUIUtil.DrawButtonText(m_Rate, "RateApp", new Vector2(0.0f, -20.0f), new Vector2(100.0f, 30.0f), 0.0f);
		}
		
		if (Facebook.CanFeatureFacebookShare())
		{
			GUIUtil.DrawButtonText(m_Share, "Share", new Vector2(0.0f, -20.0f), new Vector2(100.0f, 30.0f), 0.0f);
		}
		
		GUIUtil.DrawButtonText(m_Privacy, "About.Privacy", Vector2.zero, Vector2.zero, -2.0f);
		GUIUtil.DrawButtonText(m_EULA, "About.EULA", Vector2.zero, Vector2.zero, 2.0f);
	}
	
	private void DrawScrollingCredits()
	{
		// The cursor is rewound on every call because OnGUI runs several times per frame for
		// layout and repaint, and without this the lines would drift down.
		m_CreditsCurPosY = m_CreditsStartPosY;
		
		FontMgr.GUILabel(	GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX, m_CreditsScrollY + m_CreditsCurPosY, m_CreditsWidth, 30.0f)), 
							"version: " + PrefMgr.GetFullDisplayVersionNumber(), 0, TextAnchor.MiddleCenter);
        
		m_CreditsCurPosY += 30.0f;
        
		FontMgr.GUILabel(	GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX, m_CreditsScrollY + m_CreditsCurPosY, m_CreditsWidth, 30.0f)), 
							"created by", 0, TextAnchor.MiddleCenter);		
        
		m_CreditsCurPosY += m_CatSpacing;
		
		// The logo is centred in the column, with left edge = column x + width / 2 - texture width
		// / 2.
		GUI.DrawTexture(	GUIUtil.AdaptToScreenR(new Rect (m_CreditsPosX + m_CreditsWidth / 2 - m_TexVALROVIALogo.width / 2, m_CreditsScrollY + m_CreditsCurPosY, m_TexVALROVIALogo.width, m_TexVALROVIALogo.height)), 
							m_TexVALROVIALogo);		
		
		m_CreditsCurPosY += 50.0f;
		
		
		// Trace from start y S: the version is at S, 'created by' at S + 30 and the logo at S +
		// 130. The first category is at S + 280, its first name at S + 340 and the next name at S
		// + 380.
		DrawCreditsCategory("Game & Level Design");
		DrawCreditsName("Paul Durand", true);
        DrawCreditsName("Hugo Leclerc");
		DrawCreditsName("Victor Morel");
		
		DrawCreditsCategory("Project Management");
		DrawCreditsName("Marc Girard", true);
		
		DrawCreditsCategory("Programming");
		DrawCreditsName("Luc Bernard", true);
        DrawCreditsName("Noah Roux");
		DrawCreditsName("Eric Fontaine");
        DrawCreditsName("Denis Perrin");
		
		DrawCreditsCategory("Graphic Design");
		DrawCreditsName("Yves Garnier", true);
		DrawCreditsName("Henri Brun");
        DrawCreditsName("Julien Mercier");
        DrawCreditsName("Emma Garnier");
		
		DrawCreditsCategory("Sound Design");
		DrawCreditsName("Pedro Silva", true);
		
		DrawCreditsCategory("Headquarters");
		DrawCreditsName("Michel Dupont", true);
		DrawCreditsName("Ola Nordmann");
		DrawCreditsName("Kari Hansen");
		DrawCreditsName("Erik Olsen");
		DrawCreditsName("Lars Berg Dahl");
		DrawCreditsName("Pierre Lambert");
		DrawCreditsName("David Klein");
		
		DrawCreditsCategory("Beta Test");
		DrawCreditsName("Luc Bernard", true);
		DrawCreditsName("Claire Petit");
		
		DrawCreditsCategory("Special Thanks");
		DrawCreditsName("Ingrid Lund, National Film Board");
        DrawCreditsName("Pupils of the Northside School");
		DrawCreditsName("Partner Academy");
		DrawCreditsName("City Library");
		
		if(m_CreditsPosMax == 0.0f)
		{
			// The extra 50 sets how far past the last line the loop waits before restarting.
			m_CreditsPosMax = m_CreditsCurPosY + 50;
		}
	}
	
	private void DrawCreditsCategory(string _Name)
	{
		m_CreditsCurPosY += m_CatSpacing;
		FontMgr.GUILabel(	GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX, m_CreditsScrollY + m_CreditsCurPosY, m_CreditsWidth, 30.0f)), _Name, 0, TextAnchor.MiddleCenter);
	}
	
	private void DrawCreditsName(string _Name, bool _IsFirstName = false)
	{
		// The first name under a category gets 60 units of space and each later name gets 40.
		m_CreditsCurPosY += _IsFirstName ? m_FirstNameSpacing : m_NameSpacing;
		FontMgr.GUILabel(	GUIUtil.AdaptToScreenR(new Rect(m_CreditsPosX, m_CreditsScrollY + m_CreditsCurPosY, m_CreditsWidth, 20.0f)), _Name, 0, TextAnchor.MiddleCenter);
	}

}
