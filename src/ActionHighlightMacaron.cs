/*
 * Plays a selection highlight on a macaron: a scale bounce and a fading glow texture drawn over it
 * in OnGUI. When the context is focused on a shape and this macaron is in the filter list, a
 * thunder beam also runs from the shape's face to the macaron. All animations share one parallel
 * action, m_ActP, which Update_LL drives until it finishes or Abort clears it. EndAction then
 * sends OnInteractDone to the macaron's character behavior, if the macaron has a character.
 */
using UnityEngine;
using System;


public class ActionHighlightMacaron : ActCbSelectBase
{
	public bool					m_DoAction	= true;
	protected float				m_StartTime = 0;
	private ActionParallel		m_ActP		= new ActionParallel();
	ActionSerie					m_LongestSerie;

	EltMacaron					m_Elt;
	Texture2D					m_TxtGlow;
	Material					m_MatGlow;

	public ActionHighlightMacaron(EltMacaron _GO)
	{
		m_Elt = _GO;
	}

	public override void StartAction()
	{
		m_ActP = new ActionParallel();
		m_StartTime = Time.time;

		m_TxtGlow = Resources.Load<Texture2D>("Skin/ShapesHead/inZeGame/ParalleleGLOW");
		// The glow material has to exist before SetupScale runs, because SetupScale's alpha
		// interpolation writes to it.
		m_MatGlow = new HSV().CreateHSVMaterial();

		SetupScale();

		// Only the first element of the current context is tested as the thunder source.
		if (CbMgr.m_Inst.m_ContextMgr.m_ContextDefine && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase && CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre.Contains(m_Elt))
		{
			// play thunder SFX between context focused shape and cur macaron

			// Get Shape Face pos
			Rect Rct = ((EltShapeBase) CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0]).GetFaceRct();
			Vector2 From = Rct.center;
			
			// Get macaron Pos
			Vector2 To = m_Elt.m_Pnt;
			
			// manage thunder
			ActionThunder	ActTh = new ActionThunder(From, To, CbInputMgr.m_CbTimer);
			ActTh.SetFadeOut(true, .3f);
			ActTh.SetSnapAlpha(0f);
			ActTh.m_PlaySound = false;
			ActTh.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(m_Elt.m_HSV), false);
			ActTh.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(m_Elt.m_HSV), false);

			// Handler that for updating when From macaroon bonds
			ActionDelegate	ActD = new ActionDelegate();
			float	RandXSnap = UnityEngine.Random.Range(-0.1f, 0.1f);
			float	RandYSnap = UnityEngine.Random.Range(-0.1f, 0.1f) * (0.25f);
			float	RandXLoop = UnityEngine.Random.Range(-0.1f, 0.1f);
			float	RandYLoop = UnityEngine.Random.Range(-0.1f, 0.1f) * (0.25f);

			// On every update the beam's end is moved to the macaron's current point, so the
			// thunder follows the macaron while it moves.
			ActD.DoActionEvent +=
				delegate() {
				Vector2 To1 = m_Elt.m_Pnt;
				ActTh.SetPnt2(To1);
							  return true;
						  };
			m_ActP.AddAction(ActD);

			m_ActP.AddAction(ActTh);
		}
		m_ActP.StartAction();
	}

	public void SetupScale()
	{
		ActionSerie	LongSerie = new ActionSerie();

		// The x zoom bounces elastically from 1.3 to 1 while the y zoom eases from 1.15 to 1, both
		// over the shared CbTimer duration.
		ActionInterpolate	ActIF4 = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseOut, 1.3f, 1f, CbInputMgr.m_CbTimer);
		ActIF4.m_UpdateValue += delegate() {
			m_Elt.m_FxZoom.x = ActIF4.GetValue();
		};
		LongSerie.AddAction(ActIF4);

		ActionInterpolate	ActIF5 = new ActionInterpolate(InterpolateFct.Equations.QuadEaseOut, 1.15f, 1f, CbInputMgr.m_CbTimer);
		ActIF5.m_UpdateValue += delegate() {
			m_Elt.m_FxZoom.y = ActIF5.GetValue();
		};
		m_ActP.AddAction(ActIF5);

		// Over the same duration, the glow factor fades from 1 to 0.
		ActionInterpolate	ActIF6 = new ActionInterpolate(InterpolateFct.Equations.QuadEaseIn, 1f, 0f, CbInputMgr.m_CbTimer);
		ActIF6.m_UpdateValue += delegate() {
			m_MatGlow.SetFloat("_FactorAlpha", ActIF6.GetValue());
		};
		m_ActP.AddAction(ActIF6);

		m_ActP.AddAction(LongSerie);
	}

	public override void RestartSelection()
	{
		m_StartTime = Time.time;
	}

	public override bool OnGUI()
	{
		if (m_DoAction)
		{
			// The GUI is rotated around the macaron's screen-space center before drawing, and
			// rotated back by the negated angle afterwards, so later GUI drawing is not rotated.
			if (m_Elt.m_Angle != 0)
				GUIUtility.RotateAroundPivot(m_Elt.m_Angle, GUIUtil.AdaptRealToScreen(m_Elt.m_Rct.center));

			Rect finalRect = GUIUtil.AdaptRealToScreen(m_Elt.GetDrawRect());
			if (m_TxtGlow)
			{
				Graphics.DrawTexture(finalRect, m_TxtGlow, m_MatGlow);
			}

			if (m_Elt.m_Angle != 0)
				GUIUtility.RotateAroundPivot(-m_Elt.m_Angle, GUIUtil.AdaptRealToScreen(m_Elt.m_Rct.center));


			if (m_DoAction)
			{
				if (m_ActP != null)
					m_ActP.OnGUI();
			}
		}
		return true;
	}

	public override bool Update_LL()
	{
		if (!m_DoAction || m_ActP == null)
		{
			EndAction();
			return false;
		}

		m_DoAction = m_ActP.Update_LL();
		return true;
	}
	
	public override void EndAction()
	{
		if (m_Elt != null && m_Elt.GetCharacter() != null)
		{
			m_Elt.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnInteractDone), null);
		}
	}

	public override void Abort()
	{
		// With m_ActP set to null, any later Update_LL ends the action and OnGUI skips the
		// parallel draw.
		m_DoAction = false;
		if (m_ActP != null)
		{
			m_ActP.Abort();
			m_ActP = null;
		}
		base.Abort();
	}
}
