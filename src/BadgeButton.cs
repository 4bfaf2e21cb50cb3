/*
 * Draws a badge as a clickable button with a drop shadow, an optional rotating highlight spiral
 * behind it, and a one-shot appear animation. The constructor derives every screen rect once from
 * the badge position and texture size, and UpdateInputRect may later narrow the click area.
 * Setting m_StartAppearAnim makes the next Draw start the animation. FixedUpdate advances the
 * spiral angle, which Draw applies while m_IsHighlighted is set.
 */
using UnityEngine;


public class BadgeButton : Button
{
	private enum AnimState
	{
		Wait=0,
		Grow=1,
		Stabilize=2
	}
	
	public Polydex.Badge m_Badge = null;

	public bool m_IsSelected = false;
	public bool m_IsHighlighted = false;
	public bool m_StartAppearAnim = false;
	private bool m_IsPlayingAppearAnim = false;
	
	private Texture2D m_SelectedTexture = null;
	private Texture2D m_NormalTexture = null;
	private Texture2D m_BadgeTexture = null;
	
	private Texture2D m_ShadowTex = null;
	private Texture2D m_HighlightFxTex = null;

	private Rect m_RShadow;
	private Rect m_RBadgeContent;
	private Rect m_RSpiral;
	private Rect m_InputRect;
	
	private float m_SpiralRotAngle = 0;
	private float m_SpiralRotSpeed = 200;
	private float m_StartAnimTime;
	
	/// <summary>
	/// Wait, Grow and Stabilize last 0.4, 0.4 and 0.2 s. Grow eases the scale from m_MinScale
	/// toward m_MaxScale, and Stabilize returns it from m_MaxScale to 1.
	/// </summary>
	private float m_AnimDuration1 = 0.4f, m_AnimDuration2 = 0.4f, m_AnimDuration3 = 0.2f;
	private float m_MinScale = 0.05f, m_MaxScale = 1.2f;
	
	private AnimState m_AnimState = AnimState.Grow;

	public BadgeButton(string _Name, Polydex.Badge _Badge) : base(_Name)
	{
		m_Badge = _Badge;
		
		m_NormalTexture = m_Badge.GetTexture();
		m_SelectedTexture = m_Badge.GetSelTexture();
		
		
		Vector2 pos = m_Badge.GetPos();
		
		Rect screenrct = new Rect(pos.x, pos.y, m_NormalTexture.width, m_NormalTexture.height);
		screenrct = GUIUtil.ResizeRectToKeepRatio(screenrct);
		
		PixelInset = new Vector2(screenrct.width/2f, screenrct.height/2f);
		
		InitGuiRct(ScreenMgr.m_Inst.PixelToPctgScreen(screenrct.GetPosFromRect()), screenrct.GetSizeFromRect ());

		m_Texture = m_ClickedTexture = m_NormalTexture;
		m_GreyedTexture = null;
		m_CoinsLockedTexture = null;
		m_HasBeenClicked = false;
		
		m_ShadowTex = Resources.Load("Images/Polydex/PieceOmbre") as Texture2D;
		
		m_RShadow = GetScreenRect();
		// The shadow is the button rect moved 2 pixels right and down, scaled by the screen
		// adaptation factors.
		m_RShadow.center = new Vector2(m_RShadow.center.x + 2 * GUIUtil.AdaptScreenWidthFactor(), m_RShadow.center.y + 2 * GUIUtil.AdaptScreenHeightFactor());
		
		if(m_Badge.IsUltimateBadge())
		{
			m_RBadgeContent = GetScreenRect();
		}
		else
		{
			// Ultimate badges fill the whole rect; others draw their content at 81% of the button
			// size.
			m_RBadgeContent = GetScreenRect().ZoomRect(0.81f);
		}
		

		m_HighlightFxTex = Resources.Load("Images/Polydex/HighlightFx") as Texture2D;
		m_RSpiral = new Rect(GetScreenRect());
		
		float Ratio = 1.4f;
		m_RSpiral = m_RSpiral.ZoomRect(Ratio);
		
		m_InputRect = GetScreenRect();
	}
	
	/// <summary>
	/// Each call narrows the current m_InputRect again, not the original rect. A verso badge keeps
	/// its right 70%, e.g. x 100 and width 50 become x 115 and width 35.
	/// </summary>
	public void UpdateInputRect()
	{
		if (m_Badge.IsRecto())
		{
			if (m_Badge.GetFlippedBadge() != null)
			{
				m_InputRect.width *= 0.88f;
			}
		}
		else
		{
			m_InputRect.position = new Vector2(m_InputRect.position.x + m_InputRect.width * 0.3f, m_InputRect.position.y);
			m_InputRect.width *= 0.7f;
		}
	}
	
	public override Rect GetInputRect()
	{
		return m_InputRect;
	}
	
	public void RecomputeTextures()
	
	{
		m_NormalTexture = m_Badge.GetTexture();
		m_SelectedTexture = m_Badge.GetSelTexture();
		
		m_Texture = m_ClickedTexture = m_NormalTexture;
	}  
	
	public void SetSelected(bool _Value)
	{
		m_IsSelected = _Value;
		
		Texture2D Tex = m_IsSelected ? m_SelectedTexture : m_NormalTexture;
		
		m_Texture = m_ClickedTexture = m_GreyedTexture = Tex;
	}
	
	public override void Draw()
	{
		if(m_StartAppearAnim == true)
		{
			m_StartAppearAnim = false;
			m_IsPlayingAppearAnim = true;
			m_StartAnimTime = Time.time;
			m_AnimState = AnimState.Wait;
			GOMusicMgr.PlayClip2D("Sounds/Polydex/win-Bonus");
		}

		//////////////////////////////// draw shadow
		
		if((m_IsSelected == false && m_IsHighlighted == false && !m_Badge.IsPowerCat() && m_IsPlayingAppearAnim == false) ||
			(m_IsPlayingAppearAnim == true && m_AnimState == AnimState.Stabilize))
		{	GUI.DrawTexture(m_RShadow, m_ShadowTex);			}
		

		// Saved so that the spiral rotation and the appear scaling, which both change GUI.matrix,
		// can be undone before later GUI drawing.
		Matrix4x4 TmpMatrix = GUI.matrix;

		//////////////////////////////// draw spiral
		
		if(m_IsHighlighted == true)
		{
			// Pivots on the button centre by the angle FixedUpdate advances; the matrix is
			// restored right after so the badge is not rotated.
			GUIUtility.RotateAroundPivot(m_SpiralRotAngle, GetScreenRect().center);
			GUI.DrawTexture(m_RSpiral, m_HighlightFxTex);
			GUI.matrix = TmpMatrix;
		}
		
		
		//////////////////////////////// update scale
		bool Visible = true;
		if(m_IsPlayingAppearAnim == true)
		{
			float DeltaTime = Time.time - m_StartAnimTime;
			
			float Factor = 0;
			// Factor stays 0 in Wait, and a zero Factor skips scaling below. At 0.6 s Grow is
			// midway through its easing, and at 0.9 s Stabilize has begun settling from 1.2.
			switch(m_AnimState)
			{
				case AnimState.Wait :
					Visible = false;
					if(DeltaTime >= m_AnimDuration1)
					{	m_AnimState = AnimState.Grow;								}
					break;
					
				case AnimState.Grow :
					Factor = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut,
													 DeltaTime - m_AnimDuration1,
													 m_MinScale,
													 m_MaxScale,
													 m_AnimDuration2);
					
					if(DeltaTime >= m_AnimDuration1 + m_AnimDuration2)
					{	m_AnimState = AnimState.Stabilize;				}
					break;
					
				case AnimState.Stabilize :
					Factor = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseOut,
					                                 DeltaTime - (m_AnimDuration1 + m_AnimDuration2),
					                                 0,
					                                 m_MaxScale - 1,
					                                 m_AnimDuration3);
					
					Factor = m_MaxScale - Factor;
					break;
			}
			
			if(DeltaTime < m_AnimDuration1 + m_AnimDuration2 + m_AnimDuration3)
			{
				if(Factor > 0)
				{
					GUIUtility.ScaleAroundPivot(Vector2.one * Factor, GetScreenRect().center);
				}
			}
			else
			{
				// From 1.0 s the flag clears and no scale is applied, so the badge draws at normal
				// size and the shadow again follows selection and highlight.
				m_IsPlayingAppearAnim = false;
			}
		}

		if(Visible == true)
		{
			if(!m_Badge.IsUltimateBadge())
			{
				// Ultimate badges skip the base button frame and draw only their badge texture.
				base.Draw();
			}
			
			if(IsVisible == true)
			{
				GUI.DrawTexture(m_RBadgeContent, m_Badge.GetBadgeTexture());
			}
		}
		
		GUI.matrix = TmpMatrix;
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		
		if(m_IsHighlighted == true)
		{
			// With a 0.02 s fixed step the spiral turns 4 degrees per step; Repeat keeps the angle
			// in [0, 360).
			m_SpiralRotAngle += m_SpiralRotSpeed * Time.fixedDeltaTime;
			m_SpiralRotAngle = Mathf.Repeat(m_SpiralRotAngle, 360);
		}

	}
}
