/*
 * Rotates a GameObject between two Euler orientations over a duration, relative to the local
 * rotation it had at construction. StartAction sets up a single 0-to-1 ActionInterpolate whose
 * callback writes the blended rotation. Update_LL drives it until done, then restores the captured
 * rotation, so the motion is not kept.
 */
using UnityEngine;

public class ActionInterpolateRotation:ActionBase
{	protected float m_StartTime;

	/// <summary>
	/// _Equation	Defines which Function to use for interpolation
	/// </summary>
	private ActionParallel m_LongestSerie;
	private GameObject m_GO;
	private Quaternion From = Quaternion.identity;
	private Quaternion To = Quaternion.identity;
	private Quaternion q = Quaternion.identity;
	private float m_duration;
	private ActionMgr m_ActionMgr;
	public bool m_DoAction = true;
	private InterpolateFct.Equations m_Equation;


	public ActionInterpolateRotation(ActionMgr _ActionMgr, GameObject _GO, Vector3 _From, Vector3 _To, float _duration, InterpolateFct.Equations _Equation) 
	{
		m_ActionMgr 	= _ActionMgr;
		m_GO 		= _GO;
		From 		= Quaternion.Euler(_From);
		To 			= Quaternion.Euler(_To);
		m_duration 		= _duration;
		q 		= m_GO.transform.localRotation;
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
			() => { Quaternion lRot = q * Quaternion.Lerp(From, To, ActIF4.GetValue());
			m_GO.transform.localRotation = lRot;
		};
		m_LongestSerie.AddAction(ActIF4);
		
		m_ActionMgr.Add(m_LongestSerie);
	}
	

	public override bool Update_LL()
	{
		m_DoAction = m_LongestSerie.Update_LL();
		if (m_DoAction == false)
		{
			m_GO.transform.localRotation = q;
			EndAction();
			return false;
		}
		return true;
	}
}
