/*
 * Lets the player drag the free end of a length that sits as a radius of a circle, sweeping it
 * around that circle as a "snake" and creating or recolouring lengths along the path. DragStart
 * picks the length whose midpoint is nearest the touch, clones it into a temporary snake and
 * starts its width pulse and zone display. DragMove snaps the head to the circle, feeds the
 * previous and new head points to RlCircleToLength as an arc constraint, and records every length
 * it adds or changes. DragEnd removes duplicates from that record, reports it, and tears down the
 * temporary snake and its actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class CbInputCircleSnake
{
    /// <summary>
    /// Temporary clone being dragged; null when no drag is active or after the first move is
    /// rejected, which makes later DragMove calls return false.
    /// </summary>
    EltLength       m_TmpSnake;
    EltLength       m_LenghtFound;
    public EltCircle    m_FoundCircle;
    /// <summary>
    /// True when P1 is the moving head on the circle and P2 sits on the centre; false for the
    /// reverse.
    /// </summary>
    bool            m_HeadIsOnSide1;
    /// <summary>
    /// Pivot is the centre end and repere the head end, both captured on the first move only.
    /// </summary>
    Vector2         m_PosPivot = Vector2.zero;
    Vector2         m_PosRepere = Vector2.zero;
    Vector2         m_MousePos = Vector2.zero;
    bool            m_FirstMove;
    ActionHighLightElt m_ActH;
    ActionSerie     m_ActS;
    ActionPlaySound m_AcTPS;
    ActionShowLengthZoneOncircle m_ActShowLength;
    /// <summary>
    /// Lengths added or changed during this drag; may hold duplicates until DragEnd filters them.
    /// </summary>
    List<EltBase>   LLenghtHist = new List<EltBase>();

    /// <summary>
    /// Accepts only a length within 0.01 of the radius with one end on the centre, and sets the
    /// head flag to the other end; on false the flag is left untouched.
    /// </summary>
    bool LengthIsOnCircle(EltLength EL, ref bool _HeadOnSide1, EltCircle EC)
    {
        float D = Vector2.Distance(EL.m_P1, EL.m_P2);
        if(Mathf.Abs(D - EC.m_Radius) > 0.01f)
            return false;
        if(EltFunc.IsSamePlace(EL.m_P1, EC.m_Center))
        {
            _HeadOnSide1 = false;
            return true;
        }
        if(EltFunc.IsSamePlace(EL.m_P2, EC.m_Center))
        {
            _HeadOnSide1 = true;
            return true;
        }
        return false;
    }

    EltCircle FindCircle(EltLength EL, ref bool _HeadOnSide1, List<EltCircle> LCirc)
    {
        for(int C= 0; C < LCirc.Count; ++C)
        {
            if(LengthIsOnCircle(EL, ref _HeadOnSide1, LCirc[C]))
                return LCirc[C];
        }
        return null;
    }
    /// <summary>
    /// The loop runs once with N = 1, so d = 0.5 and only the midpoint is measured. Example: a
    /// length of 6 gives S = 2; a touch 1.5 from the midpoint returns 1.5, one 2.5 away returns -1.
    /// </summary>
    float TouchMiddle(MouseUtil.Evt _Evt, EltLength _tmp)
    {
        float S = Vector2.Distance(_tmp.m_P1, _tmp.m_P2)/3.0f;
        float DD = 10000000.0f;
        {
            int S1 = 1;
            int S2 = 2;
            for(int N = S1; N < S2; ++N)
            {
                float d = (1 + N)/4.0f;
                Vector2 PP = _tmp.m_P1 + (_tmp.m_P2 - _tmp.m_P1) * d;
                float DDD = Vector2.Distance(PP, _Evt.m_StartRealPos);
                if(DDD < DD)
                    DD = DDD;
            }
        }
        if(DD < S)
            return DD;
        return -1;
    }

    /// <summary>
    /// Refuses unless the current context fits this combo, then keeps the filtered length with the
    /// smallest positive TouchMiddle result.
    /// </summary>
    public bool DragStart(MouseUtil.Evt _Evt)
    {
        List<EltBase> LEltFiltre = CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre;
        if(CbMgr.m_Inst.m_ContextMgr.ContextFitWithCombo(this) == false)
            return false;
        float DD = 1000000.0f;
        int _idx = -1;
        for(int c = 0; c < LEltFiltre.Count; ++c)
        {
            if(LEltFiltre[c] is EltLength)
            {
                float d = TouchMiddle(_Evt, (EltLength)LEltFiltre[c]);
                if(d > 0.0f && d < DD)
                {
                    DD = d;
                    _idx = c;
                }
            }
        }
        if(_idx >= 0)
        {
            EltLength EL = (EltLength)LEltFiltre[_idx];
            // Default used when neither end matches the centre, in which case LengthIsOnCircle
            // leaves the flag as set here.
            m_HeadIsOnSide1 = true;
            // The circle is taken from the first element of the current context, not searched for
            // among the filtered elements.
            m_FoundCircle = (EltCircle)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
            if(m_FoundCircle != null)
            {
                LengthIsOnCircle(EL, ref m_HeadIsOnSide1, m_FoundCircle);
                // Work on a clone so the real length stays in the graph while the snake moves; the
                // ID suffix and disabled collision keep the clone apart from it.
                m_TmpSnake = (EltLength)EL.Clone();
                m_TmpSnake.SetState(EltBase.State.Contextible, true);
                m_TmpSnake.m_ID += "-CircleSnake";
                m_TmpSnake.m_DrawCollision = false;
                m_LenghtFound = EL;
                m_FirstMove = true;
                m_ActH = null;
                m_AcTPS = null;
                InitActS();
                // Reset so DragMove's first call recomputes pivot and repere and runs
                // AllowStartControl.
                InputShapeMgr.m_AllowPointEffect = false;
                m_ActShowLength = new ActionShowLengthZoneOncircle(m_TmpSnake, null);
                LvInst.m_Inst.m_ActMgr.Add(m_ActShowLength);
                LLenghtHist.Clear();
                return true;
            }
        }
        return false;
    }
    Vector2 ComputHead(Vector2 _Mouse, EltCircle _circle)
    {
        Vector2 P0 = _circle.Snap(_Mouse);
        return P0;
    }

    Vector2 GetDirection()
    {
        Vector2 D = MouseUtil.Inst.m_CurrentEvt.m_RealPos - MouseUtil.Inst.m_CurrentEvt.m_StartRealPos;
        return D.normalized;
    }

    /// <summary>
    /// Rejects a start whose direction from the centre is within 1.0 of the length's own direction,
    /// or whose screen distance from the centre is under a quarter of the on-screen radius.
    /// Example: a radius of 200 px rejects touches within 50 px of the centre.
    /// </summary>
    bool AllowStartControl(MouseUtil.Evt _Evt)
    {
        if(Mathf.Abs(MathUtil.GetAngle(_Evt.m_RealPos - m_PosPivot, m_PosRepere - m_PosPivot, true)) < 1.0f)
        {
            return false;
        }
        if(Vector2.Distance(GUIUtil.AdaptRealToScreen(_Evt.m_RealPos), GUIUtil.AdaptRealToScreen(m_PosPivot)) < 
           Vector2.Distance(GUIUtil.AdaptRealToScreen(m_PosPivot), GUIUtil.AdaptRealToScreen(m_PosRepere))/4.0f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Builds a textured quad of half-size radius/2 × zoom × 0.55 × (aspect × 0.75). Example: 16:9
    /// at zoom 1 with radius 4 gives 2 × 0.55 × 1.333 ≈ 1.47.
    /// </summary>
    static public GameObject CreateCircleMesh(Vector3 _position, float _radius, HSV _hsv)
    {
        float _TextureFact = (float)Screen.width/(float)Screen.height * 0.75f;
        float _H = _radius/2.0f * GUIUtil.m_ZoomFactor * 0.55f * _TextureFact;
        List< Vector2 > LUV = new List< Vector2 >();
        LUV.Add(new Vector2(0, 0));
        LUV.Add(new Vector2(0, 1));
        LUV.Add(new Vector2(1, 1));
        LUV.Add(new Vector2(1, 0));
        List<Vector3> LPoints = new List< Vector3 >();
        LPoints.Add(new Vector3(-_H, -_H, 0));
        LPoints.Add(new Vector3( _H, -_H, 0));
        LPoints.Add(new Vector3( _H,  _H, 0));
        LPoints.Add(new Vector3(-_H,  _H, 0));

        Material _material = Resources.Load<Material>("Images/Materials/Mat_CircleBG");
        GameObject _go = PolyMeshUtil.CreateMesh(LPoints, "CircleMesh", LUV);
        _go.transform.parent =  GameObject.Find("Shapes").transform;
        // Converted to camera space, then pushed to z = 20 so the quad sits at a fixed depth.
        _position = GUIUtil.V2RealToV3Cam(_position);
        _position.z = 20;
        _go.transform.position = _position;
        _go.GetComponent<Renderer>().material = _material;
        _go.layer = 11;
        // This HSV material replaces the one assigned just above, and the disc texture is set on
        // it.
        _go.GetComponent<Renderer>().material = _hsv.CreateHSVMaterial();
        _go.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("Images/disque");
        LvInst.m_Inst.m_ActMgr.Add(new ActionHSVAlphaFadeIn(_go));
        return _go;
    }
    public bool DragMove(MouseUtil.Evt _Evt)
    {
        if(m_TmpSnake == null)
            return false;
        // On the first move the gesture is validated; once accepted, shape detection and the
        // latest touch pen are cancelled so only this snake handles the drag.
        if(m_FirstMove)
        {
            m_FirstMove = false;
            m_PosPivot = ((m_HeadIsOnSide1) ? m_TmpSnake.m_P2 : m_TmpSnake.m_P1);
            m_PosRepere = ((m_HeadIsOnSide1) ? m_TmpSnake.m_P1 : m_TmpSnake.m_P2);
            if(AllowStartControl(_Evt) == false)
            {
                m_TmpSnake = null;
                return false;
            }
            InputShapeMgr.m_CancelDetection = true;
            if(TouchPenMgr.Instance.m_LTouchPen.Count != 0)
                TouchPenMgr.Instance.m_LTouchPen[TouchPenMgr.Instance.m_LTouchPen.Count-1].Cancel();
        }
        else if(m_TmpSnake.GetState() != EltBase.State.Contextible)
        {
            m_TmpSnake.SetState(EltBase.State.Contextible, true);
            m_TmpSnake.m_SkinBase.m_SkinFxMeshBehaviour.GetComponent<Renderer>().material.mainTexture =
                Resources.Load<Texture2D>("Skin/Night/snakes/gris");
        }
        m_MousePos = _Evt.m_RealPos;
        
        RlCircleToLength.ConstraintArc Constraint = new RlCircleToLength.ConstraintArc();
        if(m_FoundCircle != null)
        {
            // The head's position before this move becomes the arc start, and the mouse snapped
            // onto the circle becomes the arc end.
            Constraint.m_PntPrecedent = ((m_HeadIsOnSide1) ? m_TmpSnake.m_P1 : m_TmpSnake.m_P2);
            Constraint.m_PntActual = ComputHead(m_MousePos, m_FoundCircle);
            AssignHeadSnakePosition(ref m_TmpSnake, Constraint.m_PntActual);
            // Starts a new laser sound only when none is playing, so fast moves do not stack
            // sounds.
            if(m_AcTPS == null || m_AcTPS.IsFinished())
            {
                m_AcTPS = new ActionPlaySound("Sounds/Laser", 1.0f, 0);
                LvInst.m_Inst.m_ActMgr.Add(m_AcTPS);
            }
        }
        // A head that lands on the centre end collapses the snake, so the drag is closed at once.
        if(m_TmpSnake.m_P1 == m_TmpSnake.m_P2)
        {
            DragEnd(_Evt);
            return false;
        }
        if(m_TmpSnake != null)
            ((SkinNightLength)m_TmpSnake.m_SkinBase).ForceRecomputLPnt();
        if(m_FoundCircle != null)
        {
            // For each resulting segment: if none exists at those endpoints, the new one joins the
            // graph under the original length's group; if one exists with a colour unlike the
            // snake's, it is replaced by a fresh Contextible length. Either way it goes into the
            // history.
            List<EltLength> LLengthTrached = new List<EltLength>();
            List<EltLength> LLengthRes = new List<EltLength>();
            RlCircleToLength.FindAndCreateSnakesOnCircle(m_FoundCircle, ref LLengthTrached, ref LLengthRes, Constraint);
            for(int C = 0; C < LLengthRes.Count; ++C)
            {
                EltLength EL = LvInst.m_Inst.m_ELtGraphMgr.m_EltLengthMgr.FindSegmentLength(LLengthRes[C].m_P1, LLengthRes[C].m_P2);
                if(EL == null)
                {
                    EltLength NEW_EL = LLengthRes[C];
                    LvInst.m_Inst.m_ELtGraphMgr.AddElt(NEW_EL, 0);
                    GOMusicMgr.PlayClip2D("Std/Sound/Tack");
                    NEW_EL.SetGroupID(m_LenghtFound.m_GroupID);
                    LvInst.m_Inst.m_ActMgr.Add(new ActCbSelectLength(NEW_EL, 0.35f, 1));
                    NEW_EL.SetState(EltBase.State.Contextible, true);
                    LvInst.m_Inst.m_ActMgr.Add(new ActionShowLengthZoneOncircle(NEW_EL, m_LenghtFound.m_SkinBase.GetMaterial()));
                    LLenghtHist.Add(NEW_EL);
                }
                else if(EL != null && !EqualUtil.AreSameHSV(EL.m_HSV, m_TmpSnake.m_HSV))
                {
                    LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(EL, false);
                    EL = new EltLength(EL.m_P1, EL.m_P2, EltBase.State.Contextible);
                    LvInst.m_Inst.m_ELtGraphMgr.AddElt(EL, 0);
                    GOMusicMgr.PlayClip2D("Std/Sound/Tack");
                    LvInst.m_Inst.m_ActMgr.Add(new ActionShowLengthZoneOncircle(EL, m_LenghtFound.m_SkinBase.GetMaterial()));
                    LLenghtHist.Add(EL);
                }
                // The segment found in the graph is regrouped and selected if its colour still
                // differs; this can add an element already recorded above.
                EL = (EltLength)LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(LLengthRes[C]);
                if(EL != null && !EqualUtil.AreSameHSV(EL.m_HSV, m_TmpSnake.m_HSV))
                {
                    EL.SetGroupID(m_LenghtFound.m_GroupID);
                    LvInst.m_Inst.m_ActMgr.Add(new ActCbSelectLength(EL, 0.35f, 1));
                    EL.SetState(EltBase.State.Contextible, true);
                    LLenghtHist.Add(EL);
                }
            }
                
        }
        // Keeps the zone display aligned with the snake's new head angle.
        m_ActShowLength.UpdateAngle();
        return true;
    }
    void ChangeLengthColor(EltBase _From, EltBase _To)
    {
        _To.SetGroupID(_From.m_GroupID);
        _To.m_SkinBase.SetColor(_From.m_SkinBase.GetColor());
    }
    /// <summary>
    /// Moves only the head end chosen in DragStart; the centre end stays fixed.
    /// </summary>
    public void AssignHeadSnakePosition(ref EltLength _snake, Vector2 _head)
    {
        if(m_HeadIsOnSide1)
            _snake.m_P1 = _head;
        else
            _snake.m_P2 = _head;
    }
    /// <summary>
    /// Pulses the snake width from 10 to 30 and back, run in sequence; the delegates check for null
    /// because the snake may be cleared mid-pulse.
    /// </summary>
    void InitActS()
    {
        {
            ActionInterpolate ActInte = new ActionInterpolate(InterpolateFct.Equations.Linear, 10.0f, 30.0f, 1.0f);
            ActInte.m_UpdateValue += new ActionInterpolate.Fct(delegate() {
                if(m_TmpSnake != null)
                    m_TmpSnake.m_SkinBase.SetWidth(ActInte.GetValue());
                return;
            });
            ActionInterpolate ActInte2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 30.0f, 10.0f, 1.0f);
            ActInte2.m_UpdateValue += new ActionInterpolate.Fct(delegate() {
                if(m_TmpSnake != null)
                    m_TmpSnake.m_SkinBase.SetWidth(ActInte2.GetValue());
                return;
            });
            m_ActS = new ActionSerie();
            m_ActS.AddAction(ActInte);
            m_ActS.AddAction(ActInte2);
            m_ActS.StartAction();
        }
    }
    public bool DragEnd(MouseUtil.Evt _Evt)
    {
        if(m_TmpSnake != null)// Validation -> New Snake
        {
            bool HadModif = false;
            if(LLenghtHist.Count > 0)
            {
                // The original length is reported only when something changed, together with the
                // lengths touched.
                LLenghtHist.Add(m_LenghtFound);
                HadModif = true;
            }
            // Removes the earlier entry of each same-place pair and keeps the later one. Example:
            // [A, B, A'] with A' at A's place becomes [B, A'].
            for(int i=0; i < LLenghtHist.Count; ++i)
            {
                for(int j=i+1; j < LLenghtHist.Count; ++j)
                {
                    if(LLenghtHist[i].IsSamePlace(LLenghtHist[j]))
                    {
                        LLenghtHist.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
            if(HadModif)
                HpMgr.NotifyRuleExecuted("CircleSnake", m_FoundCircle, LLenghtHist);
        }
        if(m_ActShowLength != null)
        {
            LvInst.m_Inst.m_ActMgr.Remove(m_ActShowLength);
            m_ActShowLength = null;
        }
        // The reference is dropped here, and any pulse delegate still firing is guarded by the
        // null check on m_TmpSnake.
        m_ActS = null;
        if(m_AcTPS != null)
            m_AcTPS.Stop();
        if(m_ActH != null)
            m_ActH.Stop();
        // Reached with a null snake after a rejected first move; actions are still cleaned up
        // above before returning false.
        if(m_TmpSnake == null)
            return false;
        // Hides the clone and kills its skin; the real length was never removed from the graph.
        m_TmpSnake.m_DrawElt = false;
        m_TmpSnake.m_SkinBase.Kill();
        m_TmpSnake = null;
        return true;
    }

    public void Draw()
    {
        if(m_TmpSnake != null)
        {
            m_TmpSnake.m_DrawCollision = false;
            m_TmpSnake.Draw();
        }
    }
}
