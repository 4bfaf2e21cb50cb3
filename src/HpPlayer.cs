/*
 * Replays a recorded help sequence. It holds the recorded rules alongside a parallel list of done
 * flags, re-checks undone rules against the live element graph, and offers the first undone rule
 * whose start elements are on the board. Init must run first so the two lists line up index for
 * index, since every loop indexes both with the same counter. UpdateRuleDone, ValidateRule and
 * ComputeRuleIsUseLess set flags only from false to true; only Init resets them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HpPlayer
{
	private List<HpRule> m_LHpRule = new List<HpRule>();
	private List<bool> m_LRuleDone = new List<bool>();
	
	public HpPlayer()
	{	
	}
	
	/// <summary>
	/// A null list leaves the current rules untouched. Null entries are removed as they are met,
	/// with the index stepped back so the next entry is not skipped: [A, null, B] becomes [A, B]
	/// with flags [false, false].
	/// </summary>
	public void Init(List<HpRule> _lhprule)
	{
		if(_lhprule == null)
			return;
	
		m_LHpRule.Clear();
		m_LHpRule.AddRange(_lhprule);
		
		m_LRuleDone.Clear();
		for(int iRg = 0; iRg < m_LHpRule.Count; iRg++)
		{
			if(m_LHpRule[iRg] != null)
			{
				m_LRuleDone.Add(false);
			}	
			else
			{
				m_LHpRule.RemoveAt(iRg);
				iRg--;
			}
		}
		
	}
	
	/// <summary>
	/// Uses the same tutorial guard as HpMgr, then tests each undone rule against the board; a rule
	/// already marked done is not tested again.
	/// </summary>
	public void UpdateRuleDone()
	{
		//Don't compute rule if Tuto is active
		if(ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel  && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr != null && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto != null &&
				!((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto.CanBeInterrupted())
			return;

		for(int iRg = 0; iRg < m_LRuleDone.Count; iRg++)
		{
			if(!m_LRuleDone[iRg])
			{
				bool RuleDone = this.HpRuleDone(m_LHpRule[iRg]);
				if(RuleDone)
				{
					m_LRuleDone[iRg] = true;
				}
			}
		}
		
		ComputeRuleIsUseLess();

	}
	
	
	
	public string GetNextRuleName()
	{
		HpRule _Out = new HpRule();
		return this.GetNextRule(ref _Out);
	}
	
    /// <summary>
    /// Returns distinct names in record order, including rules already done.
    /// </summary>
    public List<string> GetLRuleUsedToResolveLevel()
	{
        List<string> LRuleName = new List<string>();

        for (int iHrp = 0; iHrp < m_LHpRule.Count; iHrp++)
        {
            if(!LRuleName.Contains(m_LHpRule[iHrp].m_HpRlName))
                LRuleName.Add(m_LHpRule[iHrp].m_HpRlName);
        }

        return LRuleName;
	}
	
	/// <summary>
	/// Rules with no start elements are never offered. A rule is offered only if each start element
	/// is on the board, all length elements among them share one group, and all angle elements
	/// share one absolute angle. When nothing is offered, _out is left as passed and a status is
	/// returned: Empty Help Record with no rules, Level Done when every flag is set, or Help Record
	/// Problem when undone rules remain but none qualifies.
	/// </summary>
	public string GetNextRule(ref HpRule _out)
	{
		if(m_LRuleDone.Count == 0)
			return "Empty Help Record";
		
		// Refreshes the flags first, so a rule completed since the last notification is not
		// offered again.
		UpdateRuleDone();
		
		bool LevelResolve = true;
		//Poser Elt
		for(int iRg = 0; iRg < m_LRuleDone.Count; iRg++)
		{
			if(!m_LRuleDone[iRg])
			{
				
				LevelResolve = false;
				if(m_LHpRule[iRg].m_LStartElt.Count > 0)//Si C'est une rule du debutant
				{
					bool CanDisplay = true;
					//Check if all start Elt exist 
					int GroupSquare = -1;
					int AngleValue = -1;
					
					for(int iSt = 0; iSt < m_LHpRule[iRg].m_LStartElt.Count; iSt ++)
					{
						EltBase TestElt = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetEltNoLine(m_LHpRule[iRg].m_LStartElt[iSt]);
						if(TestElt == null)
						{
							CanDisplay = false;
							break;
						}
						
						//Sub Check
						if(TestElt is EltLength)
						{
							if(GroupSquare == -1)
							{
								GroupSquare = TestElt.m_GroupID;
							}
							else if (GroupSquare != TestElt.m_GroupID)
							{
								CanDisplay = false;
								break;
							}
						}
						else if(TestElt is EltAngleBase)
						{
							if(AngleValue == -1)
							{
								AngleValue = (int)Mathf.Abs(((EltAngleBase)TestElt).m_AngleValue);
							}
							else if(AngleValue != (int)Mathf.Abs(((EltAngleBase)TestElt).m_AngleValue))
							{
								CanDisplay = false;
								break;
							}
							
						}
					}
					
					if(CanDisplay)
					{
						_out = m_LHpRule[iRg];
						return m_LHpRule[iRg].m_HpRlName;
					}
						
				}
			}
		}
		
		if(LevelResolve)
		{
			return "Level Done";
		}
		
		return "Help Record Problem";
	}
	
	/// <summary>
	/// Marks the first undone rule with this name and the same element count whose every element
	/// matches some given element by place. Matching is not one-to-one: one given element can
	/// satisfy several rule elements.
	/// </summary>
	public void ValidateRule(string _RuleName,params EltBase[] _AElt)
	{
		//Don't compute rule if Tuto is active
		if(ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel  && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr != null && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto != null &&
				!((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto.CanBeInterrupted())
			return;
			
		
		for(int iRg = 0; iRg < m_LHpRule.Count; iRg++)
		{
			if (!m_LRuleDone[iRg] && m_LHpRule[iRg].m_HpRlName == _RuleName && m_LHpRule[iRg].m_LElt.Count == _AElt.Length)
                {
                    bool OkToValidate = true;
                    for(int iElt = 0; iElt < m_LHpRule[iRg].m_LElt.Count;iElt++)
                    {
                        bool FInd = false;
                        for (int iEltAval = 0; iEltAval < _AElt.Length; iEltAval++)
                        {
                            if (_AElt[iEltAval].IsSamePlace(m_LHpRule[iRg].m_LElt[iElt]))
                            {
                                FInd = true;
                                break;
                            }
                        }

                        if (!FInd)
                        {
                            OkToValidate = false;
                            break;
                        }
                    }

                    if (OkToValidate)
                    {
                        m_LRuleDone[iRg] = true;
                        break;
                    }
                }
		}
	}
	
	/// <summary>
	/// FusionMacaron is checked differently: each rule element is a macaron mapped to its line, and
	/// the rule holds when the macaron manager finds that those lines share a macaron. For other
	/// rules, every element must be on the board, lengths must share one group id, and angles must
	/// share one absolute angle truncated to int, so 45.7 and -45.2 both count as 45.
	/// </summary>
	private bool HpRuleDone(HpRule _rule)
	{
        if (_rule.m_HpRlName == "FusionMacaron")
        {
            List<EltLineBase> lEltLineBase = new List<EltLineBase>();
            for (int iElt = 0; iElt < _rule.m_LElt.Count; iElt++)
                lEltLineBase.Add((EltLineBase)LvInst.m_Inst.m_ELtGraphMgr.GetLineFromMacaron((EltMacaron)_rule.m_LElt[iElt]));

            return LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.LinesGetSameMacaron(lEltLineBase);
        }

		// -1 means no value has been seen yet.
		int GroupSquare = -1;
		int AngleValue = -1;
		
		for(int iRgElt = 0; iRgElt < _rule.m_LElt.Count; iRgElt++)
		{
			EltBase TestElt = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetEltNoLine(_rule.m_LElt[iRgElt]);
			if(TestElt == null)
			{
				return false;
				
			}
			
			//Sub Check
			if(TestElt is EltLength)
			{
				if(GroupSquare == -1)
				{
					GroupSquare = TestElt.m_GroupID;
				}
				else if (GroupSquare != TestElt.m_GroupID)
				{
					return false;
				}
			}
			else if(TestElt is EltAngleBase)
			{
				if(AngleValue == -1)
				{
					AngleValue = (int)Mathf.Abs(((EltAngleBase)TestElt).m_AngleValue);
				}
				else if(AngleValue != (int)Mathf.Abs(((EltAngleBase)TestElt).m_AngleValue))
				{
					return false;
				}
				
			}
			
		
		}
		
		return true;
	}
	
	/// <summary>
	/// If no rule is offered, NextRule stays an empty HpRule and the loop does nothing. Otherwise
	/// each element is added to the graph, flagged for drawing and checked against goals, and the
	/// flags are refreshed after each element.
	/// </summary>
	public void ApplyNextRule()
	{
		HpRule NextRule = new HpRule();
		string NextRuleName = this.GetNextRule(ref NextRule);
		
		Debug.Log("HelpPlayer : " + NextRuleName);
		
		for(int iRgElt = 0; iRgElt < NextRule.m_LElt.Count; iRgElt ++)
		{
			// A shape is drawn first, then any matching shape already in the graph is removed
			// before the recorded one is added.
			if(NextRule.m_LElt[iRgElt] is EltShapeBase)
			{
				NextRule.m_LElt[iRgElt].Draw();
				//Remove New Shape because it can conflicts with help rule
				EltBase EltShapeToRemove = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetEltNoLine(NextRule.m_LElt[iRgElt],false);
				if(EltShapeToRemove != null)
				{
					LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(EltShapeToRemove,true);
				}
			}
			
            if (NextRule.m_LElt[iRgElt] is EltLength)
            {
                LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(NextRule.m_LElt[iRgElt], true);
            }

			LvInst.m_Inst.m_ELtGraphMgr.AddElt(NextRule.m_LElt[iRgElt]);
			
			//Update Goal
			LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetEltNoLine(NextRule.m_LElt[iRgElt]).m_DrawElt = true;
			CbMgr.m_Inst.m_GoalMgr.CheckCompleteGoalAuto(NextRule.m_LElt[iRgElt]);
			
			this.UpdateRuleDone();
		}
	}

	/// <summary>
	/// An undone rule with exactly one element is marked done when no goal of that element's type
	/// is present and no other undone rule holds that element at the same place among its start or
	/// result elements. For example, a lone length rule with no length goal and no other rule
	/// referencing it becomes done.
	/// </summary>
	public void ComputeRuleIsUseLess()
	{
		for (int iHrp = 0; iHrp < m_LHpRule.Count; iHrp++)
		{
			bool ContentCandidate = false;
			
			if (!m_LRuleDone[iHrp])
			{
				if(m_LHpRule[iHrp].m_LElt.Count == 1)
					ContentCandidate = true;
				
			}
			
			if(ContentCandidate == true)
			{
				bool ShouldDo = true;
				 
				EltBase OnlyElt = m_LHpRule[iHrp].m_LElt[0];
				if (CbMgr.m_Inst.m_GoalMgr.IsGoalTypePresent(OnlyElt.GetType().Name))
						ShouldDo = false;
				
				
				for (int iHrpComp = 0; iHrpComp < m_LHpRule.Count; iHrpComp++)
				{
					if (iHrpComp != iHrp && !m_LRuleDone[iHrpComp])
					{
						// On est sur que le premier elt Concerne la meme chose du coup oni  ls sont equivalent
						if (EltBase.EltListComparaisonSamePlace(false,m_LHpRule[iHrpComp].m_LStartElt, OnlyElt))
						{
							ShouldDo = false;
							break;
						}
						
						if ( EltBase.EltListComparaisonSamePlace(false, m_LHpRule[iHrpComp].m_LElt, OnlyElt))
						{
							ShouldDo = false;
							break;
						}
					}
				}
				
				if (ShouldDo)
				{
					m_LRuleDone[iHrp] = true;
				}
			}

		}
	}
}
