/*
 * Loads the textures for one background skin. It anchors the goal backdrop at the bottom-left of
 * the reference screen, builds a GUI rect centred on the foreground texture, and gives the main
 * background to the fade manager when one exists.
 */
using UnityEngine;

public class SkinDayBackGround : SkinPicminBackGround
{
	public SkinDayBackGround()
	{

	}

	public override void LoadBackGround()
	{
		m_TexGoalBackGround = Resources.Load("Skin/Night/GoalBg") as Texture2D;
		m_TexForeGround = Resources.Load("Skin/Night/PremierPlanJour") as Texture2D;
		m_TexBackGround = Resources.Load("Skin/Night/fondJour") as Texture2D;

		float width = m_TexGoalBackGround.width;
		float height = m_TexGoalBackGround.height;
		// The rect starts 10 units left of the screen edge, and its bottom lands 5 units below the
		// reference height. With RefScreen.y 768 and a 100-high texture, y is 673 and the bottom
		// is at 773.
		m_RectGoalBackGround = new Rect(-10, GUIUtil.RefScreen.y - height + 5, width, height);
		
		if (m_TexForeGround != null)
		{
			m_GUIRct1 = new GUIRect(new Vector2(0, 0), new Vector2(m_TexForeGround.width, m_TexForeGround.height), new Vector2(m_TexForeGround.width / 2f, m_TexForeGround.height / 2f));
		}

		if (FadeLevelMgr.Instance != null)
		{
			FadeLevelMgr.Instance.SetTexture(m_TexBackGround);
		}
	}

}
