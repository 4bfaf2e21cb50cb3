/*
 * Draws a level's background, its mask layer and its foreground layers with immediate-mode GUI.
 * Subclasses fill the protected textures in LoadBackGround; until then every texture is null and
 * each draw method draws nothing. The static m_DrawBackGround switch turns off all three draw
 * methods for every instance at once.
 */
using UnityEngine;

public class SkinBackGroundBase
{
	protected Texture2D m_TexGoalBackGround;

	protected Texture2D m_TexBackGround;

	protected Texture2D m_TexBackGround2;

	protected Texture2D m_TexForeGround;

	protected Texture2D m_TexForeGround2;

	public static bool m_DrawBackGround = true;

	protected GUIRect m_GUIRct1;

	protected GUIRect m_GUIRct2;

	protected Rect m_RectGoalBackGround;

	/// <summary>
	/// Chooses the tint DrawBackGround applies to the main background.
	/// </summary>
	public SkinMgr.EditorDisplayMode m_DisplayMode;

	public Rect RectGoalBackGround
	{
		get
		{
			return this.m_RectGoalBackGround;
		}
	}

	public virtual void LoadBackGround()
	{
	}

	public void SetEditorDisplayMode(SkinMgr.EditorDisplayMode _Mode)
	{
		this.m_DisplayMode = _Mode;
	}

	public virtual void DrawBackGround()
	{
		// Static, so this one flag hides the background of every skin, not only this instance.
		if (!SkinBackGroundBase.m_DrawBackGround)
		{
			return;
		}
		if (this.m_TexBackGround != null)
		{
			// Normal gives white, Rubber a red tint and Draw a blue tint; any other mode keeps
			// whatever GUI.color already holds.
			switch (this.m_DisplayMode)
			{
			case SkinMgr.EditorDisplayMode.Normal:
				GUI.color = Color.white;
				break;
			case SkinMgr.EditorDisplayMode.Rubber:
				GUI.color = new Color(1f, 0.6f, 0.6f);
				break;
			case SkinMgr.EditorDisplayMode.Draw:
				GUI.color = new Color(0.6f, 0.6f, 1f);
				break;
			}
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard, false), this.m_TexBackGround);
			// Resets the tint so later GUI calls are not coloured by the mode.
			GUI.color = Color.white;
		}
	}

	public virtual void DrawBackGroundMask()
	{
		if (!SkinBackGroundBase.m_DrawBackGround)
		{
			return;
		}
		if (this.m_TexBackGround2 != null)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard, false), this.m_TexBackGround2);
		}
	}

	public virtual void DrawForeGround()
	{
		if (!SkinBackGroundBase.m_DrawBackGround)
		{
			return;
		}
		// Drawn in this order, so the goal texture is painted last and sits on top of both
		// foreground layers.
		if (this.m_TexForeGround != null)
		{
			GUI.DrawTexture(GUIUtil.VisibleScreenFullScreen, this.m_TexForeGround);
		}
		if (this.m_TexForeGround2 != null)
		{
			GUI.DrawTexture(this.m_GUIRct2.ScreenRect, this.m_TexForeGround2);
		}
		if (this.m_TexGoalBackGround != null)
		{
			GUI.DrawTexture(GUIUtil.AdaptToScreenR(this.m_RectGoalBackGround, false), this.m_TexGoalBackGround);
		}
	}

	public Texture2D GetTexBackGround()
	{
		return this.m_TexBackGround;
	}
}
