/*
 * Title shot: queues a step running the base camera setup, then a linear camera move from Pos1 to
 * Pos2 over m_Duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shoot_Title : Cinematic_Shoot {
	public ActionInterpolatePosition aip;

	public override void Init() {
		Debug.Log("init");
		// Both positions are read when Init runs.
		aip = new ActionInterpolatePosition(Cinematic_Intro.Instance.m_ActionMgr, Cinematic_Intro.Instance.m_Camera.gameObject, findPos("Pos", 1), findPos("Pos", 2), m_Duration, InterpolateFct.Equations.Linear, true);
		ActionDelegate a = new ActionDelegate();
		a.StartActionEvent += delegate {
			base.Init();
		};
		m_ActionSerie.AddAction(a);
		m_ActionSerie.AddAction(aip);
	}
}
