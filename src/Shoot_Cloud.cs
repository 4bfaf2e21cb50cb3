/*
 * Cloud shot: queues a delegate that runs the base Init when reached, followed by a linear camera
 * move from Pos 1 to Pos 2 over m_Duration.
 */
using UnityEngine;

public class Shoot_Cloud : Cinematic_Shoot
{
	public ActionInterpolatePosition aip;

	public override void Init()
	{
		Debug.Log("init");
		// The move is built here but added to the series after the delegate that runs base.Init.
		aip = new ActionInterpolatePosition(Cinematic_Intro.Instance.m_ActionMgr, Cinematic_Intro.Instance.m_Camera.gameObject, findPos("Pos", 1),
		                                                                                                                        findPos("Pos", 2), m_Duration,
		                                                                                                                        InterpolateFct.Equations.Linear, true);

		ActionDelegate ad = new ActionDelegate();
		ad.StartActionEvent += () =>
		{
			base.Init();
		};
		m_ActionSerie.AddAction(ad);

		m_ActionSerie.AddAction(aip);
	}
}
