/*
 * Boss shot: the series first runs the base Init through a delegate action. It then, in parallel,
 * fades the fog tint from half-alpha grey to transparent over 3 and moves the camera linearly from
 * Pos 1 to Pos 2 over m_Duration.
 */
using UnityEngine;

public class Shoot_Boss : Cinematic_Shoot
{
	public ActionInterpolatePosition aip;
	public ActionParallel ap;
	public GameObject Fog;



	public override void Init()
	{
		ActionDelegate ad = new ActionDelegate();
		// base.Init runs only when the delegate action starts in the series, not during this
		// method.
		ad.StartActionEvent += () =>
		{
			base.Init();
		};
		m_ActionSerie.AddAction(ad);
		
		ap = new ActionParallel();
		ap.AddAction(EyeTimeLine());
		ap.AddAction(CameraTimeLine());

		m_ActionSerie.AddAction(ap);
	}

	ActionSerie EyeTimeLine()
	{
		ActionSerie s = new ActionSerie();
		ActionInterpolateTintColor ai = new ActionInterpolateTintColor(Cinematic_Intro.Instance.m_ActionMgr, Fog, new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(0, 0, 0, 0), 3, InterpolateFct.Equations.QuadEaseInOut);
		s.AddAction(ai);
				
		return s;
	}

	ActionSerie CameraTimeLine()
	{
		ActionSerie s = new ActionSerie();
		
		// Both timelines use the intro's shared action manager, so Cinematic_Intro.Instance must
		// already be set.
		aip = new ActionInterpolatePosition(Cinematic_Intro.Instance.m_ActionMgr, Cinematic_Intro.Instance.m_Camera.gameObject, findPos("Pos", 1),
											                                                  findPos("Pos", 2), m_Duration, 
											                                                  InterpolateFct.Equations.Linear, true);

		s.AddAction(aip);

		return s;
	}
}
