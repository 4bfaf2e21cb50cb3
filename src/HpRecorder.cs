/*
 * Builds help rules while a level is played in record mode. Init snapshots the elements on the
 * board. Each AddNewRule stores a named rule with the elements it produced and its start elements,
 * then adds those elements to the snapshot, so the next rule only sees later additions.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpRecorder
{
		public List<HpRule> m_LHpRule = new List<HpRule>();
		private List<EltBase> m_LCurrentLElt = new List<EltBase>();
		
		public HpRecorder()
		{
		}
		
		public void Init()
		{
			m_LHpRule.Clear();
			m_LCurrentLElt.Clear();
			m_LCurrentLElt.AddRange(LvInst.m_Inst.m_ELtGraphMgr.GetFullElements());
		}
		
		public void AddNewRule(string _name,List<EltBase> _startElt, List<EltBase> _lElt)
		{
			List<EltBase> LEltElt = new List<EltBase>();
			List<EltBase> LFullElt = LvInst.m_Inst.m_ELtGraphMgr.GetFullElements();
			// With no explicit element list, the rule's elements are the board elements whose
			// place matches nothing in the snapshot; if none are found, no rule is added.
			if (_lElt == null || _lElt.Count ==0)
			{
				for(int iElt = 0; iElt < LFullElt.Count; iElt++)
				{
					bool PlaceAlreadyExx = false;
					for(int iCrtElt = 0; iCrtElt < m_LCurrentLElt.Count; iCrtElt++)
					{
						if(LFullElt[iElt].IsSamePlace(m_LCurrentLElt[iCrtElt]))
						{
							PlaceAlreadyExx = true;
							break;
						}
					}
					
					if(!PlaceAlreadyExx)
					{
						LEltElt.Add(LFullElt[iElt]);
					}
				}
			}
			else
			{
				LEltElt.AddRange(_lElt);
			}
			
			if(LEltElt.Count > 0)
			{
				HpRule _NerHpRule = new HpRule();
				_NerHpRule.m_HpRlName = _name;
				_NerHpRule.m_LElt = LEltElt;
				_NerHpRule.m_LStartElt.AddRange(_startElt);
				
				m_LHpRule.Add(_NerHpRule);
				m_LCurrentLElt.AddRange(LEltElt);
			}
		}
}
