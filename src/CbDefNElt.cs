/*
 * Reacts to the player's chain of input nodes when the last node holds an element of type T. It
 * counts how many trailing nodes hold distinct T elements of one group and reports that count to
 * the goal manager. For lengths and angles it starts a selection action and compares colours back
 * along the chain, resetting the chain to the last node on the first mismatch. For macarons it
 * highlights the new one and restarts earlier macarons of the same group. Each case then plays a
 * point sound chosen from the chain.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CbDefNElt<T> : CbDefBase{
    public CbDefNElt(){
    
    }

    /// <summary>
    /// A static field in a generic class is shared by all instances with the same T, but not across
    /// different T.
    /// </summary>
    static int m_IndexToPlay=0;
    public override void ShowInput(List<CbInputMgr.CbNode> _LNode){       
        int nbMinElt=0;
        if(_LNode.Count==0){return;}
        if (_LNode[_LNode.Count - 1].m_Elt is T) {
            nbMinElt=1;
        }
        if (nbMinElt > 0) {
            // Walks back until a node whose element appears again later, or a node that is not T
            // or not in the next node's group. E.g. three distinct lengths of one group give
            // nbMinElt 3.
            for (int i = _LNode.Count - 2; i >= 0; i--) {//Save pour le décompte d'élts sur un goals macaron sinon jouait qu'un son si ctrz un éléts apres en se basant sur le nb total
                bool ready = true;
				for(int k=i+1;k<_LNode.Count;k++){
					if(_LNode[k].m_Elt==_LNode[i].m_Elt){
						ready=false;
					}
				}
                if (!ready) { break; }
                if (_LNode[i].m_Elt is T && _LNode[i].m_Elt.m_GroupID == _LNode[i + 1].m_Elt.m_GroupID) {
                    nbMinElt++;
                } else {
                    break;
                }
            }

            CbMgr.m_Inst.m_GoalMgr.ComputeGoalComplete(_LNode[_LNode.Count - 1].m_Elt, nbMinElt, true);
            // Each new length or angle gets a selection action, and that action is also registered
            // as contextible so that context changes cancel it.
            if (_LNode[_LNode.Count-1].m_Elt is EltLength || _LNode[_LNode.Count-1].m_Elt is EltAngleBase) {//Si passage validé alors on arrete tous les autres lazers     
                ActCbSelectLength tmpAct=new ActCbSelectLength(_LNode[_LNode.Count - 1].m_Elt, CbInputMgr.m_CbTimer, 1.0f);
                LvInst.m_Inst.m_ActMgr.Add(tmpAct);
				CbDefBk.m_LActContextible.Add(tmpAct);
                _LNode[_LNode.Count-1].m_ActionSelect=tmpAct;

                //update sound
                HSV hsvToCompared= _LNode[_LNode.Count - 1].m_Elt.m_HSV;
                if (_LNode[_LNode.Count - 1].m_Elt is EltAngleBase) {
                    hsvToCompared= ((EltAngleBase)_LNode[_LNode.Count - 1].m_Elt).GetHSVAngle();
                }
                CbInputMgr.CbNode tmpCbfirst=_LNode[_LNode.Count - 1];
                // Angles are compared by their angle HSV. At the first colour mismatch, the
                // selections of that node and of every earlier node are aborted, the input keeps
                // only the last node, sound a1 plays and the method returns.
                for ( int i = _LNode.Count-2; i >= 0; i--) {
                    bool notTheSame=false;
                    HSV hsvCurrent= _LNode[i].m_Elt.m_HSV;
                    if (_LNode[i].m_Elt is EltAngleBase) {
                        hsvCurrent= ((EltAngleBase)_LNode[i].m_Elt).GetHSVAngle();
                    }
                    notTheSame= !EqualUtil.AreSameHSV(hsvCurrent,hsvToCompared);
                    if (notTheSame) {
                        m_IndexToPlay=0;                        
                        for ( int k = i; k >= 0 ; k--) {
                            if (_LNode[k] != null && _LNode[k].m_ActionSelect!=null) {
                                _LNode[k].m_ActionSelect.Abort();                               
                            }
                        }
                        CbMgr.m_Inst.m_InputMgr.ResetInputNode();
                        CbMgr.m_Inst.m_InputMgr.AddNode(tmpCbfirst);
                        LvInst.m_Inst.m_ActMgr.Add(new ActionPlaySound("Sounds/PointSounds/a1",1.0f,0.0f));
                        return;
                    } else {
                        if(_LNode[i].m_ActionSelect!=null){
                            _LNode[i].m_ActionSelect.RestartSelection();
                        }
                    }                    
                }
                // The sound index follows the chain length capped at 4, e.g. 2 nodes play a2 and 6
                // nodes play a4.
                string nameSoundToPlay="Sounds/PointSounds/a"+Mathf.Min(4,_LNode.Count);
                LvInst.m_Inst.m_ActMgr.Add(new ActionPlaySound(nameSoundToPlay,1.0f,0.0f));

            }
            // m_IndexToPlay counts the contiguous earlier macarons of the same group. The sound is
            // count % 4 + 1, e.g. 4 earlier macarons play a1.
            if (_LNode[_LNode.Count-1].m_Elt is EltMacaron) {
                m_IndexToPlay = 0;
                EltMacaron tmpMacaron=(EltMacaron)_LNode[_LNode.Count-1].m_Elt;
                ActionHighlightMacaron act = new ActionHighlightMacaron(tmpMacaron);
                LvInst.m_Inst.m_ActMgr.Add(act);
                _LNode[_LNode.Count - 1].m_ActionSelect = act;
				CbDefBk.m_LActContextible.Add(act);
                for ( int i = _LNode.Count-2; i >= 0; i--) {
                    if (_LNode[i].m_Elt is EltMacaron && _LNode[_LNode.Count-1].m_Elt.m_GroupID==_LNode[i].m_Elt.m_GroupID) {
                        _LNode[i].m_ActionSelect.RestartSelection();
                        m_IndexToPlay++;
                    } else {
                        break;
                    }
                }
                string nameSoundToPlay="Sounds/PointSounds/a"+(m_IndexToPlay%4+1);
                LvInst.m_Inst.m_ActMgr.Add(new ActionPlaySound(nameSoundToPlay,1.0f,0.0f));
            }
        }     
    }
}
