/*
 * Draws a rain texture at a given position and fades its GUI alpha linearly from 0.15 to 0 over
 * three seconds. StartAction loads the texture on first use and sizes the rect. Update_LL advances
 * the fade, and OnGUI draws the texture with the current alpha.
 */
using UnityEngine;


/// <summary>
/// Affiche une jolie pluie dans le million
/// </summary>
public class ActionLvlRain : ActionBase
{
	ActionInterpolate	m_ActInt;

	bool				m_DoAction		= false;
	
	Rect				m_RctRain		= new Rect(0, 0, 0, 0);
	/// <summary>
	/// Static, so the texture is loaded once and shared by every instance.
	/// </summary>
	static Texture2D	m_TexRain		= null;

	float				m_Scale			= 1f;
	float				m_Duration		= 3f;
	float				m_Alpha			= 0.15f;

	Color				m_ColTmp		= Color.white;
	Color				m_ColTmp2		= Color.white;

	public ActionLvlRain(Vector2 _Pos)
	{
		m_RctRain.x = _Pos.x;
		m_RctRain.y = _Pos.y;
	}

	public override void StartAction()
	{
		if (m_TexRain == null)
		{
			m_TexRain = (Texture2D) Resources.Load("Images/tach");
		}
		
		// calc rain rect
		m_RctRain.width		= m_TexRain.width / 4f;
		// The rect is a quarter of the texture's size, then adapted to screen coordinates.
		m_RctRain.height	= m_TexRain.height / 4f;
		m_RctRain			= GUIUtil.AdaptToScreenR(m_RctRain, false);

		m_ActInt = new ActionInterpolate(InterpolateFct.Equations.Linear, 0.15f, 0, m_Duration);
		m_ActInt.m_UpdateValue +=
			delegate() {
				m_Alpha = m_ActInt.GetValue();
			};
		m_ActInt.StartAction();

		m_DoAction = true;
	}

	public override bool Update_LL()
	{
		if (!m_DoAction || m_ActInt == null)
		{
			EndAction();
			return false;
		}
		
		m_DoAction = m_ActInt.Update_LL();
		return true;
	}

	public override bool OnGUI()
	{
		m_ColTmp = GUI.color;

		m_ColTmp2 = GUI.color;
		m_ColTmp2.a = m_Alpha;

		GUI.color = m_ColTmp2;
		GUI.DrawTexture(m_RctRain, m_TexRain);
		// GUI.color is restored so later GUI draws are not tinted by this alpha.
		GUI.color = m_ColTmp;

		return true;
	}
}
