/*
 * Animates four float properties of a GameObject's renderer material from start to end values over
 * one duration. StartAction builds an ActionParallel with one ActionInterpolate each for h, s, v
 * and the alpha factor. Each callback writes its current value into a named shader property, and
 * the group is registered with the ActionMgr. Update_LL forwards to the same group and ends this
 * action once the group reports it is done; the material keeps the last written values.
 */
using UnityEngine;

public class ActionInterpolateHSV:ActionBase
{	protected float m_StartTime;

	/// <summary>
	/// _Equation	Defines which Function to use for interpolation
	/// </summary>
	private ActionParallel m_LongestSerie;
	private GameObject m_GO;
	private HSV From;
	private HSV To;
	float AlphaFrom = 1f;
	float AlphaTo = 1f;
	private Material Current;
	private float m_duration;
	private ActionMgr m_ActionMgr;
	public bool m_DoAction = true;
	private InterpolateFct.Equations m_Equation;

	public ActionInterpolateHSV(ActionMgr _ActionMgr, GameObject _GO, HSV _From, float _AlphaFrom, HSV _To, float _AlphaTo, float _duration, InterpolateFct.Equations _Equation) 
	{
		m_ActionMgr 	= _ActionMgr;
		m_GO 		= _GO;
		From 		= _From;
		To 			= _To;
		m_duration 		= _duration;
		// Renderer.material gives this renderer its own material instance, so the property changes
		// below affect only this object.
		Current 		= m_GO.GetComponent<Renderer>().material;
		m_Equation = _Equation;
		AlphaFrom = _AlphaFrom;
		AlphaTo = _AlphaTo;
	}	

	
	public override void StartAction()
	{
		base.StartAction();
		SetupAlpha();
	}
	

	public void SetupAlpha()
	{
		m_LongestSerie 		= new ActionParallel();

		ActionInterpolate ActIF4 = new ActionInterpolate(m_Equation, From.h, To.h , m_duration, null);
		ActIF4.m_UpdateValue += 					
			() => Current.SetFloat("_DecalHue" 		, ActIF4.GetValue());
		m_LongestSerie.AddAction(ActIF4);

		ActionInterpolate ActIF5 = new ActionInterpolate(m_Equation, From.s, To.s , m_duration, null);
		ActIF5.m_UpdateValue += 					
			() => Current.SetFloat("_DecalChroma"	, ActIF5.GetValue());
		m_LongestSerie.AddAction(ActIF5);

		ActionInterpolate ActIF6 = new ActionInterpolate(m_Equation, From.v, To.v , m_duration, null);
		ActIF6.m_UpdateValue += 					
			() => Current.SetFloat("_DecalValue"	, ActIF6.GetValue());
		m_LongestSerie.AddAction(ActIF6);

		ActionInterpolate ActIF7 = new ActionInterpolate(m_Equation, AlphaFrom, AlphaTo, m_duration, null);
		ActIF7.m_UpdateValue += 					
			() => Current.SetFloat("_FactorAlpha"	, ActIF7.GetValue());
		m_LongestSerie.AddAction(ActIF7);

		m_ActionMgr.Add(m_LongestSerie);
	}
	

	public override bool Update_LL()
	{
		// m_LongestSerie only exists after StartAction has run SetupAlpha, so StartAction must be
		// called before this.
		m_DoAction = m_LongestSerie.Update_LL();
		if (m_DoAction == false)
		{
			EndAction();
			return false;
		}
		return true;
	}
}
