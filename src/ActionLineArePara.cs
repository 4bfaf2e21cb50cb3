/*
 * Drives an empty parallel action through Update_LL until it reports completion. The action draws
 * nothing and changes nothing itself.
 */
using UnityEngine;

public class ActionLineArePara : ActionBase
{
	private ActionParallel m_ActP;
	private bool m_DoAction;
	
	public ActionLineArePara(EltCargoLine _cl1, EltCargoLine _cl2)
	{

	}

	public override void StartAction()
	{
		m_DoAction = true;
		m_ActP = new ActionParallel();

		m_ActP.StartAction();
	}
	
	public override bool Update_LL()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}

		m_DoAction = m_ActP.Update_LL();
		return true;
	}
	
	public override void EndAction()
	{
	}
}
