/*
 * Draws a texture that spins, grows and fades around m_Center for m_Duration seconds with
 * immediate-mode GUI; Update_LL only times the effect, while OnGUI derives size, angle and alpha
 * from the elapsed time.
 */
using UnityEngine;

public class ActionWhirlpool : ActionBase
{

	Texture2D m_Tex = null;

	public float m_StartTime;

	public Vector2 m_Center = Vector2.zero;

	public float m_StartSize = 30.0f;
	public float m_SpeedExpand = 200.0f;
	public float m_SpeedRotate = 300.0f;
	public Color m_Color = Color.white;

	public float m_Duration = 0.9f;

    
        
        
	public ActionWhirlpool(Vector2 Center)
	{
        
        

		m_Center = Center;
		
		InitTex();

	}

	void InitTex()
	{
        
		m_Tex = (Texture2D)Resources.Load("Skin/Picmin/Fx/hypno");

        
	}

	public override void StartAction()
	{
		m_StartTime = Time.time;
	}

	public override bool Update_LL()
	{

		if ((Time.time - m_StartTime) >= m_Duration)
			return false;

		return true;
	}

	public override bool OnGUI()
	{


		float dt = Time.time - m_StartTime;

		if (dt >= m_Duration)
			return false;


		if (m_Tex == null)
			InitTex();

		// Example: 0.45 s in at zoom 1 gives 30 + 200 * 0.45 = 120 units across and an angle of
		// 135 degrees.
		float size = (m_StartSize + m_SpeedExpand * dt) / GUIUtil.m_ZoomFactor;
        
		float angle = m_SpeedRotate * dt;

		Rect r = new Rect(m_Center.x - size / 2, m_Center.y - size / 2, size, size);

		
		Rect rr = GUIUtil.AdaptRealToScreen(r);

		GUIUtility.RotateAroundPivot(angle, (Vector2)rr.center);

		Color _colorO = GUI.color;
		//on interpole l'alpha
		m_Color.a = InterpolateFct.QuadEaseInOut(dt, 1, -1, m_Duration);
		GUI.color = m_Color;
		GUI.DrawTexture(rr, m_Tex);

		// The rotation and GUI.color are undone after drawing so later GUI calls are unaffected.
		GUIUtility.RotateAroundPivot(-angle, rr.center);

		GUI.color = _colorO;
		return true;
	}
}
