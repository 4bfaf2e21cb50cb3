/*
 * Lets the player pick level elements by pressing near them. While m_IsActive is set, Update keeps
 * m_RlMgr deactivated and tracks the pointer. On a button press it replaces the selection with
 * what the snap manager finds within the pick radius, then raises m_OnSelection. When inactive,
 * Update reactivates m_RlMgr, and Draw shows the radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectorMgr  {
	public delegate void Func ();
	public event Func m_OnSelection;
	
	public List<EltBase> m_LEltSelected;
	public float m_SelectDistance = 50f;

	public Vector2 m_Pos = Vector2.zero;
	public Color m_Color = Color.cyan;
	
	public bool m_IsActive;
	
	private LvInst m_LvInst;
	private SnapMgr m_SnapMgr;
	
	public SelectorMgr(LvInst _inst)
	{
		m_LEltSelected = new List<EltBase>();
		m_LvInst = _inst;
		m_SnapMgr = _inst.m_SnapMgr;
	}
	
	public void Update()
	{
		if(m_IsActive == false)
		{
			if(m_LvInst.m_RlMgr.m_IsActivated != true)
			{
				m_LvInst.m_RlMgr.m_IsActivated = true;
			}
			return;
		}
		if(m_LvInst.m_RlMgr.m_IsActivated != false)
		{
			m_LvInst.m_RlMgr.m_IsActivated = false;
		}
		
		m_Pos = m_LvInst.m_MouseUtil.m_CurrentEvt.m_RealPos;
		if( MouseFinger.TestButtonDown(ScreenMgr.ScreenStandard))
		{
			m_LEltSelected.Clear();
			// Dividing by the zoom keeps the radius constant on screen; at zoom 2, the 50-unit
			// radius covers 25 level units.
			m_LEltSelected = m_SnapMgr.GetSnapLEltAllType( m_Pos, m_SelectDistance*1f/GUIUtil.m_ZoomFactor, SnapMgr.AcceptSnap.All);
			
			if(m_OnSelection != null)
				m_OnSelection();
			
		}
	}
	
	public void Draw()
	{
		if(m_IsActive == false)
			return;
		GUIDraw.DrawCircle( GUIUtil.AdaptRealToScreen(m_Pos), GUIUtil.AdaptToScreen(
			new Vector2(m_SelectDistance, m_SelectDistance), false).x, 3f, m_Color);
	}
	
	public void SelectAllElements()
	{
		List<EltBase> lAll = new List<EltBase>();
		for(int i = 0; i < m_LvInst.m_ELtGraphMgr.GetEltCount(); i++)
		{
			// Cargo elements add themselves followed by their existing sub-elements; this replaces
			// the selection without raising m_OnSelection.
			if( m_LvInst.m_ELtGraphMgr.GetElt(i).GetType().IsSubclassOf(typeof(ELtCargoBase)))
			{
				lAll.Add(m_LvInst.m_ELtGraphMgr.GetElt(i));
				lAll.AddRange( ((ELtCargoBase)m_LvInst.m_ELtGraphMgr.GetElt(i)).GetLExistingSubElt() );
			}
			else
			{
				lAll.Add(m_LvInst.m_ELtGraphMgr.GetElt(i));
			}
		}
		m_LEltSelected = lAll;
	}
}
