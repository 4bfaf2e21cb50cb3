/*
 * Loads the Mondrian skin's two foreground and two background textures, builds one GUI rect for
 * each foreground from its pixel size, and hands the main background to the fade manager.
 */
using UnityEngine;

public class SkinMondrianBackGround : SkinBackGroundBase
{
	public SkinMondrianBackGround()
	{
	}	
	public override void LoadBackGround()
	{
		m_TexForeGround = (Texture2D)Resources.Load("Skin/Mondrian/Fond/foreground1");
		m_TexForeGround2 = (Texture2D)Resources.Load("Skin/Mondrian/Fond/foreground2");
		m_TexBackGround = (Texture2D)Resources.Load("Skin/Mondrian/Fond/fond");
		m_TexBackGround2 = (Texture2D)Resources.Load("Skin/Mondrian/Fond/fondCache");

		// The two rects take opposite corner vectors, (0,1) and (1,0), and half-size offsets of
		// opposite sign; for a 256×128 texture the first offset is (128,-64).
		m_GUIRct1 = new GUIRect(new Vector2(0,1), new Vector2(m_TexForeGround.width,m_TexForeGround.height), new Vector2(m_TexForeGround.width/2.0f, -m_TexForeGround.height/2.0f));
		m_GUIRct2 = new GUIRect(new Vector2(1,0), new Vector2(m_TexForeGround2.width,m_TexForeGround2.height), new Vector2(-m_TexForeGround2.width/2.0f, m_TexForeGround2.height/2.0f));
		
		FadeLevelMgr.Instance.SetTexture(m_TexBackGround);
	}
}
