/*
 * Flashes the shader's _DecalValue on an element's fx mesh. The value jumps from the element's HSV
 * value divided by 100 up to 1 in 0.01 s, then falls linearly back over m_Duration. When the
 * series ends or is missing, Update_LL restores v/100 through EndAction.
 */
using UnityEngine;

public class ActionHightLightLengthOrAngle : ActionBase
{
	public	bool	m_DoAction	= false;
	
	private	EltBase			m_Elt;
	private ActionInterpolate	m_ActInte0;
	private ActionInterpolate	m_ActInte1;
	private ActionSerie		m_ActS;
	
	private float m_StartValue;
	private float m_EndValue;
	private float m_Duration = 1f;
	
	
	public ActionHightLightLengthOrAngle(EltBase _elt, float _duration = 1f)
	{
		m_Elt = _elt;
		m_Duration = _duration;
	}

	public override void StartAction()
	{
		// Dividing by 100 maps the HSV value to the shader's value; for example, v = 40 starts the
		// flash at 0.4.
		m_StartValue = m_Elt.m_HSV.v / 100;
		m_EndValue = 1f;

		m_DoAction = true;
		
		m_ActS = new ActionSerie();
		m_ActInte0 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_StartValue, m_EndValue, 0.01f);
		m_ActInte0.m_UpdateValue += delegate() {
			// If the element has no fx mesh, the update is skipped.
			if (m_Elt != null && m_Elt.m_SkinBase.m_SkinFxMeshBehaviour != null)
			{
				m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_DecalValue", m_ActInte0.GetValue());
			}
		};

		m_ActInte1 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_EndValue, m_StartValue, m_Duration);
		m_ActInte1.m_UpdateValue += delegate() {
			if (m_Elt != null && m_Elt.m_SkinBase.m_SkinFxMeshBehaviour != null)
			{
				m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_DecalValue", m_ActInte1.GetValue());
			}
		};
		
		m_ActS.AddAction(m_ActInte0);
		m_ActS.AddAction(m_ActInte1);
		m_ActS.StartAction();
	}

	public override bool Update_LL()
	{
		// A null series, as left by Abort, ends the action on the next call.
		if (m_ActS == null || !m_ActS.Update_LL())
		{
			m_DoAction = false;
			EndAction();
			return false;
		}
		
		return true;
	}
	
	public override void EndAction()
	{
		if (m_Elt != null && m_Elt.m_SkinBase.m_SkinFxMeshBehaviour != null)
		{
			m_Elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_DecalValue", m_Elt.m_HSV.v / 100);
		}
	}

	public override void Abort()
	{
		if (m_ActS != null)
		{
			m_ActS.Abort();
			m_ActS = null;
		}
		base.Abort();
	}
}
