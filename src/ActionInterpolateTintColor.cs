/*
 * Blends a color property of a GameObject's material from one color to another over a duration.
 * StartAction sets up one 0-to-1 ActionInterpolate whose callback writes Color.Lerp(From, To, t)
 * into the property named by m_ColorName. Update_LL runs it until done and leaves the last color
 * in place.
 */
using UnityEngine;

public class ActionInterpolateTintColor:ActionBase
{	protected float m_StartTime;

	/// <summary>
	/// _Equation	Defines which Function to use for interpolation
	/// </summary>
	public string m_ColorName = "_TintColor";
	private ActionParallel m_LongestSerie;
	private GameObject m_GO;
	private Color From = Color.black;
	private Color To = Color.black;
	private Material Current;
	private float m_duration;
	private ActionMgr m_ActionMgr;
	public bool m_DoAction = true;
	private InterpolateFct.Equations m_Equation;

	public ActionInterpolateTintColor(ActionMgr _ActionMgr, GameObject _GO, Color _From, Color _To, float _duration, InterpolateFct.Equations _Equation) 
	{
		m_ActionMgr 	= _ActionMgr;
		m_GO 			= _GO;
		From 			= _From;
		To 				= _To;
		m_duration 		= _duration;
		Current 		= m_GO.GetComponent<Renderer>().material;
		m_Equation 		= _Equation;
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
		Color tmp = new Color();
		ActIF4.m_UpdateValue += 					
			() => { tmp = Color.Lerp(From, To, ActIF4.GetValue());
				  // m_ColorName is read here on every call rather than at setup, so changing it
				  // later sends the following writes to another property; the alpha channel is
				  // blended too.
				  Current.SetColor(m_ColorName, tmp);  };
		m_LongestSerie.AddAction(ActIF4);
		
		m_ActionMgr.Add(m_LongestSerie);
	}
	

	public override bool Update_LL()
	{
		m_DoAction = m_LongestSerie.Update_LL();
		if (m_DoAction == false)
		{
			EndAction();
			return false;
		}
		return true;
	}
}
