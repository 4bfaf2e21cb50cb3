/*
 * Holds the list of combo definitions and static registries of running actions that are shared by
 * the combo code: contextible actions, triangle and shape morphing, and laser thunder actions on
 * lengths and angles. The constructor resets these registries and fills m_LCombo with a fixed
 * sequence of definitions. Static helpers find a running action from its elements, abort and
 * remove one, or abort a whole registry. Because the registries are static, building another
 * CbDefBk wipes them for every user.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CbDefBk{
    public List<CbDefBase> m_LCombo=new List<CbDefBase>();
    /// <summary>
    /// action unique pour une instance cb particulière car pas de plus son actif
    /// liste des actions provenant de contexteble et pouvant etre supprimées si un nouveau contexte est créé
    /// Et peuvent etre stoppé ultérieurement pour passage en etat contexte defini
    /// </summary>
    public static List<ActionBase> m_LActContextible = new List<ActionBase>();

    /// <summary>
    /// Stays null until a CbDefBk has been constructed, and the static morph helpers iterate it, so
    /// they need the constructor to have run first.
    /// </summary>
    public static List<ActionTriMorphing> m_LActMorphTri=null;
	public static List<ActionMorphingShape> m_LActMorphShape=null;//On utilise cette action seulement pour les defs "MorphShapePara et RotaTri"

    /// <summary>
    /// Thunder corrspond a interaction lazer. Fournit des handle d'arret d'action pour le moment 
    /// </summary>
    public static List<ActionThunderLength> m_LActThL=new List<ActionThunderLength>();
    public static List<ActionThunderAngle> m_LActThA=new List<ActionThunderAngle>();
	public static float m_LazerStartTime=0.0f;//sert pour def nElt juste en dessous et anim cbinputcircleSnake

    /// <summary>
    /// The contextible and thunder lists are cleared in place, but the morph lists are replaced
    /// with new ones, so morph actions in the old lists are dropped without Abort.
    /// </summary>
    public CbDefBk(){
		m_LActContextible.Clear();
		m_LActThL.Clear();
		m_LActThA.Clear();
        m_LActMorphTri = new List<ActionTriMorphing>();
        m_LActMorphShape = new List<ActionMorphingShape>();
        m_LCombo.Add(new CbDefNElt<EltLength>());
        m_LCombo.Add(new CbDefNElt<EltAngleBase>());
        m_LCombo.Add(new CbDefNElt<EltMacaron>());
        m_LCombo.Add(new CbDefTriRectFromAngle());
        m_LCombo.Add(new CbDefLengthIso());
        m_LCombo.Add(new CbDefAngleIso());
        m_LCombo.Add(new CbDefAngleEquil());
        m_LCombo.Add(new CbDefLengthEquil());
        m_LCombo.Add(new CbDefParalelogramme());
        m_LCombo.Add(new CbDefParalelogrammeFromTrapez());
        m_LCombo.Add(new CbDefTrapezeFromMacaron());
        m_LCombo.Add(new CbDefParallelFromMacaron());
        m_LCombo.Add(new CbDefDiamondFromLength());
        m_LCombo.Add(new CbDefRectangleFromAngle());
        m_LCombo.Add(new CbDefSquareFromAngle());
        m_LCombo.Add(new CbDefSquareFromLength());
    }

    /// <summary>
    /// Null entries are skipped; the list is emptied even if it held only nulls.
    /// </summary>
    public static void CancelActionContextible(){
        for ( int i = 0; i < m_LActContextible.Count; i++) {
            if (m_LActContextible[i] != null) {
                m_LActContextible[i].Abort();
            }
        }
        m_LActContextible.Clear();
    }
    /// <summary>
    /// Returns an active morph whose m_TriB is, by reference, the stored triangle found at _tri's
    /// place, or null. The lookup is repeated each iteration with the same result.
    /// </summary>
    public static ActionTriMorphing CreateNewAction(EltShapeTriBase _tri){
        for ( int i = 0; i < m_LActMorphTri.Count; i++) {        
            EltShapeTriBase tmpTri;
            tmpTri =(EltShapeTriBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_tri,false);
            if (m_LActMorphTri[i]!=null && m_LActMorphTri[i].m_Morphing && m_LActMorphTri[i].m_TriB!=null && m_LActMorphTri[i].m_TriB==tmpTri) {
                return m_LActMorphTri[i];
            }
        }    
        return null;
    }
	public static ActionMorphingShape CreateNewMorphAction(EltShapeBase _shape){
		EltShapeBase tmpShape;
		// The stored shape is looked up once and compared by reference with each active morph's
		// m_ShapeFrom.
		tmpShape =(EltShapeBase)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_shape,false);
		for ( int i = 0; i < m_LActMorphShape.Count; i++) {
			if (m_LActMorphShape[i]!=null && m_LActMorphShape[i].m_Morphing && m_LActMorphShape[i].m_ShapeFrom!=null && m_LActMorphShape[i].m_ShapeFrom==tmpShape) {
				return m_LActMorphShape[i];
			}
		}    
		return null;
	}
    /// <summary>
    /// Contextible actions are cancelled first. Each shape morph then gets m_RestoreShapeFrom set
    /// before Abort, so the flag is in place when Abort runs; triangle morphs are aborted as they
    /// are.
    /// </summary>
    public static void AbortAllMorphAction(bool _RestoreShapeFrom=true){
		CancelActionContextible();
        for ( int i = 0; i < m_LActMorphShape.Count; i++) {
			ActionMorphingShape tmpAct = m_LActMorphShape[i];
			tmpAct.m_RestoreShapeFrom=_RestoreShapeFrom;
            tmpAct.Abort();
        }
        m_LActMorphShape.Clear();
        for ( int i = 0; i < m_LActMorphTri.Count; i++){          
            ActionTriMorphing tmpAct=m_LActMorphTri[i];
            tmpAct.Abort();          
        }
        m_LActMorphTri.Clear();
    }
    /// <summary>
    /// Any name containing "Angle" gives "Stone", e.g. "EltAngleBase". "EltLength" gives "Snake",
    /// "EltShapeTriEquil" gives "Equil" and "EltMacaron" gives "Parallele". Other names come back
    /// unchanged, e.g. "EltCircle".
    /// </summary>
    public static string GetComboName(string _TypeName){
        string resName= _TypeName;
        if (_TypeName.Contains("Angle")) {
            resName= "Stone";
        }
        switch (_TypeName) {
        case "EltLength":
            resName= "Snake";
            break;
        case "EltShapeTriEquil":
            resName= "Equil";
            break;
        case "EltMacaron":
            resName= "Parallele";
            break;
        }  
        return resName;
    }
	/// <summary>
	/// True when a triangle morph that is running has a border length at the same place as _length.
	/// </summary>
	public static bool LengthUseForAnim(EltLength _length){
        for (int i = 0; i < CbDefBk.m_LActMorphTri.Count; i++) {
            List<EltBase> LengthUse = CbDefBk.m_LActMorphTri[i].m_TriI.GetListLengthOnBorder();
            if (CbDefBk.m_LActMorphTri[i] != null && CbDefBk.m_LActMorphTri[i].m_DoAction) {
                for (int j = 0; j < LengthUse.Count; j++) {
                    if (LengthUse[j].IsSamePlace(_length)) {
                        return true;
                    }
                }
            }
        }
		return false;
	}

    public static ActionBase GetActThLFromLLEngth(List<EltBase> _lBase){
        return GetActThLFromLLEngth(_lBase.ToArray());
    }
    /// <summary>
    /// Returns the first laser action all of whose lengths match some element of _ALength by
    /// IsSamePlace. Extra elements do not block a match, so an action on [L1, L2] is found with
    /// [L2, L1, L3]. An action with no lengths matches any input.
    /// </summary>
    public static ActionBase GetActThLFromLLEngth(params EltBase[] _ALength){
        for (int i = 0; i < m_LActThL.Count; i++) {
            bool[] AIsSameLength=new bool[m_LActThL[i].m_LLength.Count];
            for ( int k = 0; k < AIsSameLength.Length; k++) {
                AIsSameLength[k]=false;
            }
            for ( int j = 0; j < m_LActThL[i].m_LLength.Count; j++) {
                for ( int k = 0; k < _ALength.Length; k++) {
                    if (!AIsSameLength[j] && _ALength[k].IsSamePlace(m_LActThL[i].m_LLength[j])) {
                        AIsSameLength[j] =true;
                        break;
                    }
                }
            }
            bool sameSegment=true;
            for ( int k = 0; k < AIsSameLength.Length; k++) {
                if(AIsSameLength[k]==false){
                    sameSegment=false;
                }
            }
            if(sameSegment){              
                return m_LActThL[i];
            }
        }
        return null;
    }
    public static bool KillIfFoundActThLFromLLEngth(List<EltBase> _lBase){
        return KillIfFoundActThLFromLLEngth(_lBase.ToArray());
    }
    /// <summary>
    /// Only the first matching action is aborted and removed; the result tells whether one was
    /// found.
    /// </summary>
    public static bool KillIfFoundActThLFromLLEngth(params EltBase[] _ALength){
        ActionBase tmpAct=GetActThLFromLLEngth(_ALength);
        if (tmpAct != null) {
            tmpAct.Abort();
            m_LActThL.Remove((ActionThunderLength)tmpAct);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Aborts every laser length action and empties the registry.
    /// </summary>
    public static void KillAllActThLFromLLEngth(){
        for ( int i = 0; i <m_LActThL.Count; i++) {
            m_LActThL[i].Abort();
        }
        m_LActThL.Clear();
    }


    public static ActionBase GetActThLFromLAngle(List<EltBase> _lBase){
        return GetActThLFromLAngle(_lBase.ToArray());
    }
    /// <summary>
    /// Same matching rule as the length version, applied to m_LAngle of the angle laser actions.
    /// </summary>
    public static ActionBase GetActThLFromLAngle(params EltBase[] _AAngle){
        for (int i = 0; i < m_LActThA.Count; i++) {
            bool[] AIsSameAngle=new bool[m_LActThA[i].m_LAngle.Count];
            for ( int k = 0; k < AIsSameAngle.Length; k++) {
                AIsSameAngle[k]=false;
            }
            for ( int j = 0; j < m_LActThA[i].m_LAngle.Count; j++) {
                for ( int k = 0; k < _AAngle.Length; k++) {
                    if (!AIsSameAngle[j] && _AAngle[k].IsSamePlace(m_LActThA[i].m_LAngle[j])) {
                        AIsSameAngle[j] =true;
                        break;
                    }
                }
            }
            bool sameSegment=true;
            for ( int k = 0; k < AIsSameAngle.Length; k++) {
                if(AIsSameAngle[k]==false){
                    sameSegment=false;
                }
            }
            if(sameSegment){
                return m_LActThA[i];
            }
        }
        return null;
    }
    public static bool KillIfFoundActThLFromLAngle(List<EltBase> _lBase){
        return KillIfFoundActThLFromLAngle(_lBase.ToArray());
    }
    /// <summary>
    /// Only the first matching angle action is aborted and removed from m_LActThA.
    /// </summary>
    public static bool KillIfFoundActThLFromLAngle(params EltBase[] _AAngle){
        ActionBase tmpAct=GetActThLFromLAngle(_AAngle);
        if (tmpAct != null) {
            tmpAct.Abort();
            m_LActThA.Remove((ActionThunderAngle)tmpAct);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Aborts every laser angle action and empties the registry.
    /// </summary>
    public static void KillAllActThLFromLAngle(){
        for ( int i = 0; i < m_LActThA.Count; i++) {
            m_LActThA[i].Abort();
        }
        m_LActThA.Clear();
    }
}
