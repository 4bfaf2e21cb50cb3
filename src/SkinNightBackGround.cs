/*
 * Night background loader that replaces the Picmin loading without calling it. It loads a goal
 * panel and a fixed foreground, takes the background from the current chapter when one is set, and
 * places the goal panel at the bottom left of the standard screen.
 */
using UnityEngine;

 
public class SkinNightBackGround : SkinPicminBackGround
{
	//------------------------------------------------------------------
	public SkinNightBackGround()
	{
	}
	
	//------------------------------------------------------------------
	public override void LoadBackGround()
	{
		m_TexGoalBackGround = (Texture2D)Resources.Load("Skin/Night/GoalBg");
		m_TexForeGround = (Texture2D)Resources.Load("Skin/Night/PremierPlanNuit");
		
		if(ChapterMgr.m_Inst.m_CurrentChapter!=null)
		{
			m_TexBackGround = (Texture2D)Resources.Load("Skin/Dragonbox/Background/"+ChapterMgr.m_Inst.m_CurrentChapter.m_BackgroundName);		
		}
		else
		{
			m_TexBackGround = (Texture2D)Resources.Load("Skin/Night/fondNuit");		
		}
		
		float w = m_TexGoalBackGround.width;
		float h = m_TexGoalBackGround.height;
		Rect rect = ScreenMgr.GetScreenStandard();
		// With a standard height of 768 and a panel 100 high, the panel's top is at 673, so its
		// bottom sits 5 units below the screen edge.
		m_RectGoalBackGround = new Rect( 0, rect.height - h + 5, w, h);
		
		
		if(m_TexForeGround != null)
		{
			m_GUIRct1 = new GUIRect(new Vector2(0f,0f), new Vector2(m_TexForeGround.width,m_TexForeGround.height), new Vector2(m_TexForeGround.width/2.0f, m_TexForeGround.height/2.0f));
		}
		
		if (FadeLevelMgr.Instance != null)
		{
			FadeLevelMgr.Instance.SetTexture(m_TexBackGround);
		}

	}
}
