/*
 * Picmin background loader. When a chapter is current it loads that chapter's named background and
 * foreground; otherwise it loads the default Picmin textures and clears both second layers. A
 * foreground rect is built only when a foreground loaded, and the background always goes to the
 * fade manager.
 */
using UnityEngine;

public class SkinPicminBackGround : SkinBackGroundBase
{
	//------------------------------------------------------------------
	public SkinPicminBackGround()
	{
	}
	
	//------------------------------------------------------------------
	public override void LoadBackGround()
	{
		if(ChapterMgr.m_Inst.m_CurrentChapter!=null)
		{
			m_TexBackGround = (Texture2D)Resources.Load("Skin/Dragonbox/Background/"+ChapterMgr.m_Inst.m_CurrentChapter.m_BackgroundName);
			m_TexForeGround = (Texture2D)Resources.Load("Skin/Dragonbox/Foreground/"+ChapterMgr.m_Inst.m_CurrentChapter.m_ForegroundName);
		}
		else
		{		
			m_TexForeGround = (Texture2D)Resources.Load("Skin/Picmin/Fond/foreground");
			m_TexForeGround2 = null;
			m_TexBackGround = (Texture2D)Resources.Load("Skin/Picmin/Fond/fond");
			m_TexBackGround2 = null;
		}
		
		
		// Resources.Load returns null for a missing name, so a chapter with no matching foreground
		// gets no new rect.
		if(m_TexForeGround != null)
		{
			m_GUIRct1 = new GUIRect(new Vector2(0f,0f), new Vector2(m_TexForeGround.width,m_TexForeGround.height), new Vector2(m_TexForeGround.width/2.0f, m_TexForeGround.height/2.0f));
		}
		

		FadeLevelMgr.Instance.SetTexture(m_TexBackGround);
	}
}
