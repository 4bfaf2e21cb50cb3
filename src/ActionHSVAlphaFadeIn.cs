/*
 * Fades a game object's shader alpha factor from 0 to 0.5 over 0.3 s with a cubic ease-in. It uses
 * a one-step series that is registered with the level action manager and also advanced by
 * Update_LL, and the action ends when that series reports it has finished.
 */
using UnityEngine;
using static InterpolateFct;

public class ActionHSVAlphaFadeIn: ActionBase
{
	protected float m_StartTime = 0f;

	ActionSerie m_LongestSerie;

	GameObject m_GO = null;

	public bool m_DoAction = true;
	
	#region Constructors / Destructor
	public ActionHSVAlphaFadeIn ( GameObject _GO )
	{
		m_GO = _GO;
	}
	#endregion
	
	#region Starter
	public override void StartAction ()
	{
		base.StartAction ();
		m_StartTime = Time.time;
		SetupAlpha();
	}
	#endregion


	public void SetupAlpha()
	{
		m_LongestSerie = new ActionSerie();

		ActionInterpolate ActIF_bgalpha = new ActionInterpolate(Equations.CubicEaseIn, 0f, 0.5f, 0.3f);
		
		ActIF_bgalpha.m_UpdateValue += delegate ()
		{
			// The null check covers an object destroyed during the fade.
			if ( m_GO != null )
				m_GO.GetComponent<Renderer>().material.SetFloat("_FactorAlpha", ActIF_bgalpha.GetValue());
		};

		m_LongestSerie.AddAction (ActIF_bgalpha);

		LvInst.m_Inst.m_ActMgr.Add(m_LongestSerie);
	}


	public override bool Update_LL ()
	{

		// StartAction must run first, because the series is created there.
		m_DoAction = m_LongestSerie.Update_LL();
		
		if( m_DoAction == false)
		{
			EndAction();
			return false;
		}
		
		return true;
	}
}
