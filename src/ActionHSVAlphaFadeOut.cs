/*
 * Fades a game object's shader alpha factor from 1 to 0 over 0.3 s with a cubic ease-in, through a
 * one-step series registered with the level action manager and also advanced by Update_LL. When
 * the series finishes, EndAction destroys the object.
 */
using UnityEngine;
using static InterpolateFct;

public class ActionHSVAlphaFadeOut : ActionBase
{
	protected float m_StartTime = 0f;
	
	ActionSerie m_LongestSerie;
	
	GameObject m_GO = null;
	
	public bool m_DoAction = true;
	
	#region Constructors / Destructor
	public ActionHSVAlphaFadeOut ( GameObject _GO )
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

		ActionInterpolate ActIF_bgalpha = new ActionInterpolate(Equations.CubicEaseIn, 1f, 0f, 0.3f);
		
		ActIF_bgalpha.m_UpdateValue += delegate ()
		{
			// The null check covers an object destroyed during the fade.
			if ( m_GO != null )
				m_GO.GetComponent<Renderer>().material.SetFloat("_FactorAlpha", ActIF_bgalpha.GetValue());
		};

		m_LongestSerie.AddAction (ActIF_bgalpha);
		LvInst.m_Inst.m_ActMgr.Add(m_LongestSerie);
	}

	public override void EndAction ()
	{
		base.EndAction ();
		
		// The object is destroyed once the fade reaches 0, so it never stays around fully
		// transparent.
		Object.Destroy ( m_GO );
	}

	public override bool Update_LL ()
	{
		m_DoAction = m_LongestSerie.Update_LL();

		if( m_DoAction == false)
		{
			EndAction();
			return false;
		}
		
		return true;
	}
}
