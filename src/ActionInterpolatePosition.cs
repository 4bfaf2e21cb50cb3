/*
 * Moves a GameObject between two positions over a duration, either in world space or as an offset
 * from its local position. The starting position is captured at construction. StartAction builds a
 * single 0-to-1 ActionInterpolate whose callback applies the lerped position. Update_LL drives it
 * until it finishes, then puts the object back at the captured position.
 */
using UnityEngine;

public class ActionInterpolatePosition:ActionBase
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
	bool useGlobalPos = false;

	public ActionInterpolatePosition(ActionMgr _ActionMgr, GameObject _GO, Vector3 _From, Vector3 _To, float _duration, InterpolateFct.Equations _Equation, bool _useGlobalPos = false) 
	{
		useGlobalPos = _useGlobalPos;
		m_ActionMgr 	= _ActionMgr;
		m_GO 		= _GO;
		From 		= _From;
		To 			= _To;
		m_duration 		= _duration;
		if (useGlobalPos)
		{
			q = m_GO.transform.position;
		}
		else
		{
			q = m_GO.transform.localPosition;
		}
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
			() => { Vector3 lPos = Vector3.Lerp(From, To, ActIF4.GetValue());
			if (useGlobalPos)
			{
				m_GO.transform.position = lPos;
			}
			else
			{
				// In local mode From and To are offsets: with q = (0,1,0), From = zero, To =
				// (2,0,0) and t = 0.5 the object sits at (1,1,0).
				m_GO.transform.localPosition = q + lPos;
			}
		};
		m_LongestSerie.AddAction(ActIF4);
		
		m_ActionMgr.Add(m_LongestSerie);
	}
	

	public override bool Update_LL()
	{
		m_DoAction = m_LongestSerie.Update_LL();
		if (m_DoAction == false)
		{
			if (useGlobalPos)
			{
				m_GO.transform.position = q;
			}
			else
			{
				m_GO.transform.localPosition = q;
			}
			EndAction();
			return false;
		}
		return true;
	}
}
