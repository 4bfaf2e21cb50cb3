/*
 * Scales a GameObject over a duration by multiplying the local scale it had at construction by a
 * factor blended from From to To. StartAction sets up one 0-to-1 ActionInterpolate that drives the
 * factor, and Update_LL runs it until done.
 */
using UnityEngine;

public class ActionInterpolateScale:ActionBase
{	protected float m_StartTime;

	/// <summary>
	/// _Equation	Defines which Function to use for interpolation
	/// </summary>
	private ActionParallel m_LongestSerie;
	private GameObject m_GO;
	private Vector3 From = Vector3.zero;
	private Vector3 To = Vector3.zero;
	private Vector3 q = Vector3.zero;
	private float m_duration;
	private ActionMgr m_ActionMgr;
	public bool m_DoAction = true;
	private InterpolateFct.Equations m_Equation;

	public ActionInterpolateScale(ActionMgr _ActionMgr, GameObject _GO, Vector3 _From, Vector3 _To, float _duration, InterpolateFct.Equations _Equation) 
	{
		m_ActionMgr 	= _ActionMgr;
		m_GO 		= _GO;
		From 		= _From;
		To 			= _To;
		m_duration 		= _duration;
		q 		= m_GO.transform.localScale;
		m_Equation = _Equation;
	}	

	
	public override void StartAction()
	{
		base.StartAction();
		SetupAlpha();
	}
	

	public void SetupAlpha()
	{
		m_LongestSerie 		= new ActionParallel();
		
		ActionInterpolate ActIF4 = new ActionInterpolate(m_Equation, 0f, 1f , m_duration, null);
		ActIF4.m_UpdateValue += 					
			() => { Vector3 lScale = Vector3.Lerp(From, To, ActIF4.GetValue());
										   Vector3 lS  = q;
				// From and To are per-axis multipliers of q: q = (2,2,2) with a factor of
				// (0.5,1,1) gives (1,2,2).
				lS.x = lS.x * lScale.x;
				lS.y = lS.y * lScale.y;
				lS.z = lS.z * lScale.z;
				m_GO.transform.localScale = lS; };
		m_LongestSerie.AddAction(ActIF4);
		
		m_ActionMgr.Add(m_LongestSerie);
	}
	

	public override bool Update_LL()
	{
		m_DoAction = m_LongestSerie.Update_LL();
		if (m_DoAction == false)
		{
			// The captured scale comes back at the end, so the scaling is not kept.
			m_GO.transform.localScale = q;
			EndAction();
			return false;
		}
		return true;
	}
}
