/*
 * Highlights an element by widening it, marking it Contextible and raising its shader factor or
 * skin alpha. For a cargo line, every existing sub-line is highlighted instead. StartAction
 * records each touched element in m_LEltFeeCloclo so that EndAction can set them back to
 * Constructed, a zoom-scaled width and alpha 0.25. GetHightLightAct builds each element's rise,
 * optional wait and fall. A duration of -1 skips the fall and keeps the action alive until Stop or
 * Abort. ResetSkin queues a separate fade for shapes on the level's action manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionHighLightElt2 : ActionBase
{
	/// <summary>
	/// Width given to every highlighted element while it is in the Contextible state.
	/// </summary>
	public static float	m_WidthContextible = 8f;

	public EltBase	m_Elt;
	private bool	m_DoAction = false;
	public Color	m_Color = Color.white;
	public float	m_Duration = 1f;
	
	private ActionSerie	m_ActS;
	
	/// <summary>
	/// Base alpha that non-shape elements rise from and are reset to. StartAction sets it to 0.25
	/// on every start.
	/// </summary>
	private float m_SaveData;
	private List<EltBase>	m_LEltFeeCloclo;
	
	public ActionHighLightElt2(EltBase _elt, float _duration = -1f)
	{
		m_Elt		= _elt;
		m_Duration	= _duration;
	}

	public override void StartAction()
	{
		m_SaveData = 0.25f;
		m_Elt.SetSkinColor(m_Color);
		m_LEltFeeCloclo = new List<EltBase>();

		m_ActS = new ActionSerie();
		m_DoAction = true;

		// A cargo line is highlighted through its existing sub-lines, all animated in parallel,
		// and the cargo line itself is not widened.
		if (m_Elt as EltCargoLine != null)
		{
			List<EltLineBase> m_LLine = ((EltCargoLine)m_Elt).GetLSubExistingElt<EltLineBase>();
			ActionParallel	ActP = new ActionParallel();

			for (int i = 0; i < m_LLine.Count; ++i)
			{
				if (m_LLine[i] != null)
				{
					ActP.AddAction(GetHightLightAct(m_LLine[i]));
					m_LLine[i].SetState(EltBase.State.Contextible, true);
					m_LLine[i].m_SkinBase.SetWidth(m_WidthContextible);
					m_LEltFeeCloclo.Add((EltBase)m_LLine[i]);
				}
			} 
			m_ActS.AddAction(ActP);
		}
		else
		{
			m_ActS.AddAction(GetHightLightAct(m_Elt));
			m_Elt.SetState(EltBase.State.Contextible, true);
			m_Elt.m_SkinBase.SetWidth(m_WidthContextible);
			m_LEltFeeCloclo.Add(m_Elt);
		}

		m_ActS.StartAction();
	}
	
	private ActionSerie GetHightLightAct(EltBase _elt)
	{
		ActionSerie ActS = new ActionSerie();

		if (_elt as EltShapeBase != null)
		{
			ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 1.5f, 0.5f);
			ActI.m_UpdateValue += delegate()
			{
				// The shape is looked up again on every update and skipped until its fx mesh
				// object has been created, so the callback does nothing while the mesh is not
				// ready.
				EltBase Elt = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt, true);
				if (Elt != null && Elt.m_SkinBase.m_SkinFxMeshBehaviour != null && Elt.m_SkinBase.m_SkinFxMeshBehaviour.m_ObjectIsCreated)
				{
					Elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_FactorAlpha", ActI.GetValue());
				}
			};
			ActS.AddAction(ActI);
			
			// With a finite duration, the shader factor rises from 1 to 1.5 in 0.5 s, holds for
			// m_Duration, then falls back to 1 in 0.35 s. With -1 it stays at 1.5.
			if (m_Duration != -1f)
			{
				ActS.AddAction(new ActionWait(m_Duration));
				ActionInterpolate ActI2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1.5f, 1f, 0.35f);
				ActI2.m_UpdateValue += delegate() {
					_elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_FactorAlpha", ActI2.GetValue());
				};
				ActS.AddAction(ActI2);

			}
		}
		else
		{
			// Non-shape elements rise from 0.25 to full alpha in 0.1 s. With a finite duration
			// they return to 0.25 after the wait.
			ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, m_SaveData, 1f, 0.1f);
			ActI.m_UpdateValue += delegate() {
				_elt.m_SkinBase.SetColorA(ActI.GetValue());
			};
			ActS.AddAction(ActI);
			
			if (m_Duration != -1f)
			{
				ActS.AddAction(new ActionWait(m_Duration));
				ActionInterpolate ActI2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, m_SaveData, 0.35f);
				ActI2.m_UpdateValue += delegate() {
					_elt.m_SkinBase.SetColorA(ActI2.GetValue());
				};
				ActS.AddAction(ActI2);
			}
		} 
		return ActS;
	}

	public override bool Update_LL()
	{
		if (!m_DoAction)
		{
			EndAction();
			return false;
		}
		
		m_DoAction = m_ActS.Update_LL();
		// With duration -1 the finished series is not restarted. The action stays alive and keeps
		// the raised values until Stop clears the flag.
		if (m_Duration == -1f && !m_DoAction)
			m_DoAction = true;
		
		return true;
	}
	
	public override void EndAction()
	{
		if (m_Elt != null)
		{
			if (m_Elt as EltCargoLine != null)
			{
				List<EltLineBase> m_LLine = ((EltCargoLine)m_Elt).GetLSubExistingElt<EltLineBase>();
				for (int i = 0; i < m_LLine.Count; ++i)
				{
					if (m_LLine[i] != null)
						ResetSkin(m_LLine[i]);
				}
			}
			else
			{
				ResetSkin(m_Elt);
			}

			if (m_LEltFeeCloclo != null)
			{
				for (int i = 0; i < m_LEltFeeCloclo.Count; ++i)
				{
					m_LEltFeeCloclo[i].SetState(EltBase.State.Constructed, true);
					// The width is 10 divided by the zoom factor, with the factor clamped to at
					// least 1. At zoom 2 the width becomes 5; at zoom 0.5 it stays 10.
					m_LEltFeeCloclo[i].m_SkinBase.SetWidth(10f / Mathf.Max(1f, GUIUtil.m_ZoomFactor));
					m_LEltFeeCloclo[i].m_SkinBase.SetColorA(0.25f);
				}
			}
		}
	}
	
	private void ResetSkin(EltBase _elt)
	{
		if (_elt as EltShapeBase != null)
		{
			EltBase Elt = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt, true);
			// Shapes fade their shader factor from 2.5 to 1 over 0.25 s. This runs on the level's
			// action manager, so it outlives this action.
			ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.Linear, 2.5f, 1f, 0.25f);
			ActI.m_UpdateValue += delegate()
			{
				if (Elt != null && Elt.m_SkinBase.m_SkinFxMeshBehaviour != null && Elt.m_SkinBase.m_SkinFxMeshBehaviour.m_ObjectIsCreated)
				{
					Elt.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.GetComponent<Renderer>().material.SetFloat("_FactorAlpha", ActI.GetValue());
				}
			};
			LvInst.m_Inst.m_ActMgr.Add(ActI);
		}
		else
		{
			Color col = Color.white;
			col.a = m_SaveData;
			_elt.SetSkinColor(col);
			_elt.m_SkinBase.SetColorA(m_SaveData);
		} 
	}

	public override void Abort()
	{
		m_ActS.Abort();
		base.Abort();
	}

	public void Stop()
	{
		// Clearing the flag makes the next Update_LL end the action and return false.
		m_DoAction = false;
		
		EndAction();
	}
}
