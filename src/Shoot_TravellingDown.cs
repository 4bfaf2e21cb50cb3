/*
 * Travelling shot: queues a step running the base camera setup, then a parallel group whose only
 * member is a linear camera move from child Pos1 to Pos2 over m_Duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shoot_TravellingDown : Cinematic_Shoot {
	public ActionInterpolatePosition aip;

	public ActionParallel ap;

	public override void Init() {
		ActionDelegate a = new ActionDelegate();
		// The camera placement and Fade lookup happen when this action starts, not when Init runs.
		a.StartActionEvent += delegate {
			base.Init();
		};
		m_ActionSerie.AddAction(a);
		ap = new ActionParallel();
		ap.AddAction(this.CameraTimeLine());
		m_ActionSerie.AddAction(ap);
	}

	private ActionSerie CameraTimeLine() {
		ActionSerie actionSerie = new ActionSerie();
		aip = new ActionInterpolatePosition(Cinematic_Intro.Instance.m_ActionMgr, Cinematic_Intro.Instance.m_Camera.gameObject, findPos("Pos", 1), findPos("Pos", 2), m_Duration, InterpolateFct.Equations.Linear, true);
		actionSerie.AddAction(aip);
		return actionSerie;
	}
}
