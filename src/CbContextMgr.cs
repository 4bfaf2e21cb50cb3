/*
 * Tracks which elements the player currently has selected as a context, and which elements become
 * selectable from it. InitNewContext compares the incoming selection with the current one and
 * decides whether to replace it, swap it or extend it. It then wraps the result in an
 * ActionContext. If that action reports it will run, the code registers it, builds the filter list
 * and marks each filter element Contextible. CancelCurrentContext undoes this: it aborts the
 * action, puts characters to sleep, returns filter elements to Constructed, cancels the
 * contextible actions held in CbDefBk and resets the input nodes. The FindPreselectedElt overloads
 * choose the filter by the kind of selection.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CbContextMgr{
    private ActionContext m_ActContext;
    public bool m_ContextDefine = false;
    /// <summary>
    /// Current selection; m_ContextDefine is true only while the ActionContext built on this list
    /// reported m_DoAction.
    /// </summary>
    public List<EltBase> m_LEltCurrentContext=new List<EltBase>();
    public List<EltBase> m_LEltFiltre    =new List<EltBase>();//Ensemble des elements selectionnable par cbNode
    public List<EltBase> m_LEltForcedFiltre=new List<EltBase>();//Si ce filtre dans Init est défini, il remplace le calcul de filtre definit au moment du init context
    public CbContextMgr(){
    }
    public void Init(LevelPto _pto){
    }

    public void Update(){
    }

    public void InitNewContext(params EltBase[] _AElt){       
        InitNewContext(_AElt.ToList());
    }
    /// <summary>
    /// Compares exact runtime types, so a subclass of _t counts as different. An empty context
    /// returns true.
    /// </summary>
    private bool ContextSameType(System.Type _t ){
        bool res = true;
        for ( int i = 0; i < m_LEltCurrentContext.Count; i++) {
            if (m_LEltCurrentContext[i].GetType() != _t) {                
                res = false; break;
            }
        }
        return res;
    }
    public void InitNewContext(List<EltBase> _context){  
        // An identical selection returns at once, so repeating the same input does not restart the
        // context or its actions.
        if (EltBase.EltListComparaison(true, m_LEltCurrentContext, _context)) { return; }
        if (m_ContextDefine && m_LEltCurrentContext.Count == 1 && !(m_LEltCurrentContext[0] is EltCargoLine)) {//on ne considere le nouveau context comme annulant l'anciien si l'elt sélectionné est une ligne cargo
            // Only _context[0] is inspected, so _context must hold at least one element here.
            // Shapes always enter this branch; other elements enter it when every current element
            // has exactly their type, except circles.
            if ((_context[0] is EltShapeBase) || (!(_context[0] is EltCircle) && ContextSameType(_context[0].GetType()))) {//optimisation des doublons sur les formes:,
                // Touching a shape that covers the same area as the current shape sends OnTouched
                // to its character and makes it the sole context with a fresh filter, without
                // building a new ActionContext. If it has no character, nothing changes.
                if (_context[0] is EltShapeBase && m_LEltCurrentContext[0] is EltShapeBase && EltFunc.IsSameArea(((EltShapeBase)m_LEltCurrentContext[0]).m_LPnt, ((EltShapeBase)_context[0]).m_LPnt)) {              
                    if (_context[0].GetCharacter() != null) {
                        _context[0].GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnTouched), null);
                        m_LEltCurrentContext.Clear();
                        m_LEltCurrentContext.Add(_context[0]);
                        m_LEltFiltre.Clear();
                        m_LEltFiltre = FindPreselectedElt();
                    }
                    return;
                }
                List<EltBase> LEltSave = new List<EltBase>();
                LEltSave.Add(_context[0]);
                // A non-shape is put in front of the previous selection, e.g. current [A] plus new
                // [B] of the same type becomes [B, A]; a shape replaces the selection alone.
                if (!(_context[0] is EltShapeBase)) {
                    LEltSave.AddRange(m_LEltCurrentContext);//on supprime que 2 elts d'un coup (le pénultieme ne etant pas une shape
                }
                // CancelCurrentContext clears m_LEltCurrentContext, which is why the elements to
                // keep were copied into LEltSave first.
                CancelCurrentContext();
                m_LEltCurrentContext.AddRange(LEltSave);
            }else{
                CancelCurrentContext();
                m_LEltCurrentContext.AddRange(_context);
            }
        } else {
            CancelCurrentContext();
            m_LEltCurrentContext.AddRange(_context);
        }
        // When the new action does not run, m_ContextDefine stays false and the filter stays as
        // CancelCurrentContext left it.
        m_ActContext = new ActionContext(m_LEltCurrentContext);
        m_ContextDefine = m_ActContext.m_DoAction;
        if (m_ContextDefine) {
            LvInst.m_Inst.m_ActMgr.Add(m_ActContext);
            m_LEltFiltre.Clear();
            // A non-empty forced filter is used instead of the computed one.
            if (m_LEltForcedFiltre.Count == 0) {
                m_LEltFiltre = FindPreselectedElt();
            } else {
                m_LEltFiltre.AddRange(m_LEltForcedFiltre);
            }
            CbMgr.m_Inst.m_InputMgr.ResetInputNode();
            bool displayLength=false;
            // displayLength becomes true if any filter element is an EltLength, and it switches
            // length drawing on for the whole filter.
            for ( int i = 0; i < m_LEltFiltre.Count; i++) {
                if (m_LEltFiltre[i] is EltLength) {
                    displayLength = true;
                }
                m_LEltFiltre[i].SetState(EltBase.State.Contextible, true);
                // For a single circle, each filter element is cast to EltLength; the circle
                // overload of FindPreselectedElt returns only EltLength items, which this cast
                // relies on when the filter comes from it.
                if (m_LEltCurrentContext.Count == 1 && m_LEltCurrentContext[0] is EltCircle) {
                    LvInst.m_Inst.m_ActMgr.Add(new ActionShowLengthZoneOncircle((EltLength)m_LEltFiltre[i],null));
                }
            }
            LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.SetDrawLength(displayLength);

            // With two cargo lines the context action is aborted and dropped right after being
            // registered, while m_ContextDefine and the Contextible filter stay set.
            if (m_LEltCurrentContext.Count == 2 && m_LEltCurrentContext[0] is EltCargoLine && m_LEltCurrentContext[1] is EltCargoLine) {
                m_ActContext.Abort();
                m_ActContext = null;
            }
        }
    }

    /// <summary>
    /// The action is aborted before the elements are released, and characters are notified before
    /// the list is cleared, because the loop reads m_LEltCurrentContext.
    /// </summary>
    public void CancelCurrentContext(){
        LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.SetDrawLength(false);

        if (m_ActContext != null) {
            m_ActContext.Abort();
            m_ActContext = null;
        }

        for ( int i= 0; i < m_LEltCurrentContext.Count; i++) {//Notification aux persos
            EltShapeBase tmpShape= (m_LEltCurrentContext[i]) as EltShapeBase;
            if (tmpShape != null) {
                if (tmpShape.GetCharacter() != null) {
                    tmpShape.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnFallAsleep), null );
                    // The element stored in the graph manager at this shape's place also gets
                    // OnFallAsleep when it has a character, in addition to the instance held in
                    // the context.
                    EltBase tmpShapeRef = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(tmpShape,false);
                    if (tmpShapeRef!=null && tmpShapeRef.GetCharacter()!=null) {
                        tmpShapeRef.GetCharacter().GetBehavior().SendEvent(new BehaviorEvent(BehaviorEvent.Name.OnFallAsleep), null );
                    }
                }
            }
        }


        m_LEltCurrentContext.Clear();
        // Filter elements go back to Constructed before the list is emptied; otherwise they would
        // stay marked Contextible.
        for(int i=0;i< m_LEltFiltre.Count;i++){
            m_LEltFiltre[i].SetState(EltBase.State.Constructed, true);
        }
        CbDefBk.CancelActionContextible();
        m_LEltFiltre.Clear();
        m_ContextDefine = false;     
        CbMgr.m_Inst.m_InputMgr.ResetInputNode();
    }

    /// <summary>
    /// True only for a defined context made of exactly one element whose type is exactly EltCircle;
    /// the combo argument is not read.
    /// </summary>
    public bool ContextFitWithCombo(CbInputCircleSnake _cb){//si la snake est sur elt shape 
		if (!m_ContextDefine) { return false;}
        if (m_LEltCurrentContext.Count == 1 && m_LEltCurrentContext[0].GetType() == typeof(EltCircle)) {
            return true;
        }
		return false;
    }

    public bool ContextFitWithCombo(CbDefShape _cb){
        // Only the first context element is compared with the combo's shape, using IsSamePlace.
        if (m_ContextDefine && m_LEltCurrentContext[0].IsSamePlace(_cb.m_ShapeBase)) {
            return true;
        }
        return false;
    }
    public bool EltArePresentInContext(bool _listIsTheSame, params EltBase[] _AElt){
        return EltBase.EltListComparaison(_listIsTheSame, m_LEltCurrentContext, _AElt.ToList());
    }

	/// <summary>
	/// Cancels the whole context as soon as any context element is no longer found in the graph
	/// manager with AcceptSnap.All.
	/// </summary>
	void RefreshContext(){
		if (m_ContextDefine) {
			bool needRefresh = false;
			for (int i = 0; i < m_LEltCurrentContext.Count; i++) {
				if (!LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(m_LEltCurrentContext[i], SnapMgr.AcceptSnap.All)) {
					needRefresh = true; break;
				}
			}
			if (needRefresh) {
				CancelCurrentContext();
			}
		}
	}
    /// <summary>
    /// Recomputes the list only; it does not change element states and ignores m_LEltForcedFiltre.
    /// </summary>
    public void RefreshFiltre(){
        m_LEltFiltre= FindPreselectedElt();
    }
    /// <summary>
    /// Collects the length attached to each radius segment of the circle; segments with no length
    /// are skipped.
    /// </summary>
    List<EltBase> FindPreselectedElt(EltCircle _ECircle){
        List<EltBase> LEltToSelect = new List<EltBase>();
        List<EltLineSegment> LSegmentFromRadius = LvInst.m_Inst.m_ELtGraphMgr.GetLSegRadiusFromCircle(_ECircle);
        for ( int i = 0; i < LSegmentFromRadius.Count; i++) {
            EltLength tmpElt = LvInst.GetEltLengthMgr().FindSegmentLength(LSegmentFromRadius[i]);
            if (tmpElt != null) {
                LEltToSelect.Add(tmpElt);
            }
        }
        return LEltToSelect;
    }
  /// <summary>
  /// For parallel lines, any angle with a side along either line is taken, so an angle along both
  /// is added twice. Otherwise only angles lying along both lines are kept.
  /// </summary>
  List<EltBase> FindPreselectedElt(EltCargoLine _ECL1,EltCargoLine _ECL2){
        List<EltBase> LEltToSelect = new List<EltBase>();

        EltLine Line1=_ECL1.GetLineSupport();
        EltLine Line2=_ECL2.GetLineSupport();
        if (_ECL1.ArePara(_ECL2)) {
            List<EltAngleBase> LEltA=LvInst.m_Inst.m_ELtGraphMgr.GetLAngle();
            for ( int i = 0; i < LEltA.Count; i++) {
                EltAngleBase tmpElt = LEltA[i];
                if(tmpElt.LineIsAlongOneSide(Line1.m_P1,Line1.m_P2)){
                    LEltToSelect.Add(tmpElt);
                }
                if(tmpElt.LineIsAlongOneSide(Line2.m_P1,Line2.m_P2)){
                    LEltToSelect.Add(tmpElt);
                }
            }
        } else {
            List<EltAngleBase> LEltA=LvInst.m_Inst.m_ELtGraphMgr.GetLAngle();
            for ( int i = 0; i < LEltA.Count; i++) {
                EltAngleBase tmpElt = LEltA[i];
                if(tmpElt.LineIsAlongOneSide(Line1.m_P1,Line1.m_P2) && tmpElt.LineIsAlongOneSide(Line2.m_P1,Line2.m_P2)){
                    LEltToSelect.Add(tmpElt);
                }
            }     
        }
        return LEltToSelect;
    }
    public List<EltBase> FindPreselectedElt(EltCargoLine _ECL1){
        List<EltBase> LEltToSelect = new List<EltBase>();
        EltLine Line1=_ECL1.GetLineSupport();
        List<EltAngleBase> LEltA=LvInst.m_Inst.m_ELtGraphMgr.GetLAngle();
        for ( int i = 0; i < LEltA.Count; i++) {
            EltAngleBase tmpElt = LEltA[i];
            if (tmpElt.LineIsAlongOneSide(Line1.m_P1, Line1.m_P2)) {
                LEltToSelect.Add(tmpElt);
            }
        }
        return LEltToSelect;
    }

    List<EltBase> FindPreselectedElt(EltShapeBase _EShape){
        // The result lists the shape's lengths first, then its angles, then its macarons.
        List<EltBase> LEltToSelect = _EShape.GetListLength();
        LEltToSelect.AddRange(_EShape.GetListAngle());
        LEltToSelect.AddRange(_EShape.GetListMacaron());
        return LEltToSelect;
    }
    /// <summary>
    /// A circle is tested before a shape. A single cargo line or a pair of cargo lines select
    /// angles. Any other selection, including an empty one, gives an empty list.
    /// </summary>
    public List<EltBase> FindPreselectedElt(){
        if (m_LEltCurrentContext.Count == 1) {
            if (m_LEltCurrentContext[0] is EltCircle) {
                return FindPreselectedElt((m_LEltCurrentContext[0] as EltCircle));
            } else if (m_LEltCurrentContext[0] is EltShapeBase) {
                return FindPreselectedElt((m_LEltCurrentContext[0] as EltShapeBase));
            } else if (m_LEltCurrentContext[0] is EltCargoLine) {
                return FindPreselectedElt((m_LEltCurrentContext[0] as EltCargoLine));
            }
        } else if (m_LEltCurrentContext.Count == 2 && m_LEltCurrentContext[0] is EltCargoLine && m_LEltCurrentContext[1] is EltCargoLine) {
            return FindPreselectedElt((m_LEltCurrentContext[0] as EltCargoLine),(m_LEltCurrentContext[1] as EltCargoLine));
        }
        return new List<EltBase>();
    }
}
