/*
 * Background for one skin: a black texture under a mask texture, both stretched over the standard
 * screen and faded by the shared static opacity m_Opacite. LoadBackGround must run before drawing,
 * since it loads both textures and also gives the black texture to the level fade manager.
 */
using UnityEngine;

public class SkinPorteBackGround : SkinBackGroundBase
{
	private Rect m_RctVortex = new Rect(0f, 0f, 0f, 0f);

	public static float m_Opacite;

	public static bool m_Locked = false;

	public SkinPorteBackGround()
	{
	}

	public override void LoadBackGround()
	{
		// Clearing both foregrounds leaves DrawForeGround with only the goal texture to draw.
		this.m_TexForeGround = null;
		this.m_TexForeGround2 = null;
		this.m_TexBackGround = (Texture2D)Resources.Load("Std/Tex/Simple/Black64");
		this.m_TexBackGround2 = (Texture2D)Resources.Load("Skin/Porte/cache");
		MonoSingleton<FadeLevelMgr>.Instance.SetTexture(this.m_TexBackGround);
		this.m_RctVortex = ScreenMgr.ScreenStandard;
		this.m_RctVortex = ScreenMgr.ScreenStandard;
	}

	/// <summary>
	/// Overrides the base and ignores m_DrawBackGround and the display-mode tint; afterwards alpha
	/// is reset to 1, not to its earlier value.
	/// </summary>
	public override void DrawBackGround()
	{
		Color color = GUI.color;
		color.a = SkinPorteBackGround.m_Opacite;
		GUI.color = color;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(this.m_RctVortex, false), this.m_TexBackGround);
		color.a = 1f;
		GUI.color = color;
	}

	public override void DrawBackGroundMask()
	{
		Color color = GUI.color;
		color.a = SkinPorteBackGround.m_Opacite;
		GUI.color = color;
		GUI.DrawTexture(GUIUtil.AdaptToScreenR(this.m_RctVortex, false), this.m_TexBackGround2);
		color.a = 1f;
		GUI.color = color;
	}
}
