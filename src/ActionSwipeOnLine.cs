/*
 * Draws an immediate-mode light streak along a swipe, and its look depends on whether the swipe
 * succeeded. StartAction runs three interpolations in parallel: one stretches the streak, one
 * tints it red on a miss, and one fades its alpha in, holds it and fades it out. Their callbacks
 * write m_Coeff, m_ColorValue and m_AlphaValue, which OnGUI reads to draw the texture each frame.
 * StartAction must run before Update_LL, which advances the group and ends the action when the
 * group finishes. StartAction also plays a swish or a miss sound.
 */
using UnityEngine;

public class ActionSwipeOnLine : ActionBase {
	public bool m_DoAction;

	private Vector2 m_StartPnt = Vector2.zero;
	private Vector2 m_Direction = Vector2.zero;
	private bool m_Success;

	private float m_Distance;
	private float m_Coeff = 1;
	private float m_ColorValue;
	private float m_AlphaValue;
	private float m_Angle;

	private Texture2D m_Gfx_LineLight;

	private ActionParallel m_ActPara;

	public ActionSwipeOnLine(Vector2 _pntStart, Vector2 _direction, bool _success) {
		m_StartPnt = _pntStart;

		m_Direction = _direction;
		m_Success = _success;

		// The direction's angle in degrees is used as the GUI rotation around the streak's center.
		m_Angle = Mathf.Atan2 (m_Direction.y, m_Direction.x) * Mathf.Rad2Deg;
		m_Gfx_LineLight = Resources.Load("Images/Fx/lumiere") as Texture2D;
	}

	ActionBase SetupMove() {
		float coeff = 3;
		m_Distance = 100;
		if (m_Success == false) {
			coeff = 1.7f;
		}
		// m_Coeff grows from 1 to 300 on success, or to 170 on a miss, over 0.7 s.
		ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.CubicEaseOut, 1f, m_Distance * coeff, 0.7f);
		ActIF.m_UpdateValue += () => {
			m_Coeff = ActIF.GetValue();
		};

		return ActIF;
	}

	ActionBase SetupColor() {
		float coeff = 0;
		if (m_Success == false) {
			coeff = 1f;
		}
		// On success the target is 0, so the streak stays white. On a miss the value reaches 1,
		// which makes the streak red.
		ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.CubicEaseIn, 0, coeff, 0.4f);
		ActIF.m_UpdateValue += () => {
			m_ColorValue = ActIF.GetValue();
		};

		return ActIF;
	}

	/// <summary>
	/// The alpha rises over 0.1 s, holds at 1 for 0.3 s or 0.8 s on a miss, then falls over 0.3 s.
	/// That totals 0.7 s or 1.2 s.
	/// </summary>
	ActionBase SetupAlpha() {
		ActionSerie ActS = new ActionSerie();
		float timeduration = 0.3f;
		{
			ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.CubicEaseIn, 0f, 1, 0.1f);
			ActIF.m_UpdateValue += () => {
				m_AlphaValue = ActIF.GetValue();
			};
			ActS.AddAction(ActIF);
		}

		if (m_Success == false) {
			timeduration = 0.8f;
		}
		{
			ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 1, timeduration);
			ActIF.m_UpdateValue += () => {
				m_AlphaValue = ActIF.GetValue();
			};
			ActS.AddAction(ActIF);
		}

		{
			float coeff = 0;
			ActionInterpolate ActIF = new ActionInterpolate(InterpolateFct.Equations.Linear, 1, coeff, 0.3f);
			ActIF.m_UpdateValue += () => {
				m_AlphaValue = ActIF.GetValue();
			};
			ActS.AddAction(ActIF);
		}
		return ActS;
	}

	void DrawLine(Vector2 _Position, float _Angle) {
		float coeff = 1;
		if (m_Success == false) {
			coeff = 1.5f;
		}
		_Position = GUIUtil.AdaptRealToScreen(_Position);
		// Width grows by m_Coeff, and height shrinks by m_Coeff / (10 / coeff), never below 1
		// before zoom. At m_Coeff 300 the height drops by 30 on success; at 170 on a miss it drops
		// by 25.5.
		Vector2 scale = new Vector2((m_Gfx_LineLight.width + m_Coeff) * GUIUtil.m_ZoomFactor, Mathf.Max(m_Gfx_LineLight.height - m_Coeff / (10 / coeff), 1) * GUIUtil.m_ZoomFactor);
		Rect rectTmpscale = new Rect(_Position.x - scale.x / 2, _Position.y - scale.y / 2, scale.x, scale.y); 
		
		// RotateAroundPivot changes GUI.matrix, so the matrix is saved here and restored after
		// drawing. GUI.color is also reset so later GUI drawing is not tinted.
		Matrix4x4 MatrixTmp = GUI.matrix;
		GUIUtility.RotateAroundPivot(_Angle, _Position); 
		GUI.color = new Color (1, 1 - m_ColorValue, 1 - m_ColorValue, m_AlphaValue);
		GUI.DrawTexture(rectTmpscale, m_Gfx_LineLight); 
		
		GUI.matrix = MatrixTmp;
		GUI.color = new Color(1,1,1,1);
	}
	
	override public void StartAction () {
		m_ActPara = new ActionParallel();
		m_ActPara.AddAction(SetupMove());
		m_ActPara.AddAction(SetupColor());
		m_ActPara.AddAction(SetupAlpha());
		m_ActPara.StartAction();
		
		m_DoAction = true;
		string ClipName = "Sounds/Gameplay/Swish";
		if (m_Success == false) {
			ClipName = "Sounds/Gameplay/Morphing-Miss";
		}
		GOMusicMgr.PlayClip2D(ClipName, 1);
	}
	
	override public bool Update_LL () {
		if (m_DoAction == false) {
			EndAction();
			return false;
		}
		m_DoAction = m_ActPara.Update_LL();
		return true;
	}
	
	override public bool OnGUI() {
		if (m_DoAction == false) {
			EndAction();
			return false;
		}
		// The streak's center is placed at m_StartPnt plus (100 - m_Coeff) steps of m_Direction.
		// At m_Coeff 1 that is 99 steps ahead; at 300 it is 200 steps behind.
		DrawLine(m_StartPnt + m_Direction * (m_Distance - m_Coeff), m_Angle);

		return true;
	}
	
	override public void EndAction() {
	}
}
