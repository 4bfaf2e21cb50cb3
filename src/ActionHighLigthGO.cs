/*
 * Blinks a GameObject's material alpha through ten 0.35-second linear passes, and rebuilds the
 * series each time it finishes, for as long as the object exists.
 */
using UnityEngine;

public class ActionHighLigthGO : ActionBase
{
	private GameObject	m_GO;
	private bool		m_DoAction = false;
	
	private ActionSerie	m_ActS;
	
	public ActionHighLigthGO(GameObject _GO)
	{
		m_GO = _GO;
	}

	private void InitActS()
	{
		m_ActS = new ActionSerie();
		
		for (int i = 0; i < 10; ++i)
		{
			ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f + i % 2, 0f + ((i + 1) % 2), 0.35f);
			ActI.m_UpdateValue += delegate() {
				// Each update rereads the material color and overwrites only its alpha, so the RGB
				// values set elsewhere are kept.
				if (m_GO != null)
				{
					Color col = m_GO.GetComponent<Renderer>().material.GetColor("_Color");
					col.a = ActI.GetValue();
					m_GO.GetComponent<Renderer>().material.SetColor("_Color", col);
				}
			};
			m_ActS.AddAction(ActI);
		}
		
		m_ActS.StartAction();
	}

	public override void StartAction()
	{
		m_DoAction = true;
		InitActS();
	}

	public override bool Update_LL()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		
		m_DoAction = m_ActS.Update_LL();
		if (!m_DoAction && m_GO != null)
		{
			m_DoAction = true;
			InitActS();
		}
		// Once the object is destroyed, Unity's null check is true and the flag drops, so the next
		// Update_LL returns false.
		if (m_GO == null)
			m_DoAction = false;
		
		return true;
	}
	
	public override void EndAction()
	{
	}
}
