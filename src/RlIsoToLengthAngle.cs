/*
 * Turns a click on an isosceles-triangle shape into known angles and lengths. A click-up or drag
 * start snaps to the nearest EltShapeTriIso within 20 units and runs ExecuteRule, which calls
 * ComputeAngle and then ComputeLength on that triangle. ComputeAngle creates the missing angle at
 * one of the vertices other than the iso point, copying an angle already known at the other such
 * vertex. ComputeLength finds or creates the sides that meet at the iso point and puts them in the
 * group of the first one found. Both methods queue their animations on the level's action manager,
 * and then a sound plays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RlIsoToLengthAngle : RlBase
{
    public RlIsoToLengthAngle()
    {
        // Each new instance overwrites the static m_Inst, so m_Inst always refers to the most
        // recently built rule.
        m_Inst  = this; 
        m_Name  = "Iso To Length";
    }

    public override void UpdateMouse()
    {
        base.UpdateMouse();

        // Mouse events only count when the mouse utility emits one, and only the Started state
        // reacts, so one valid click finishes the rule.
        if (RlMgr.m_MouseUtil.m_DoEmit)
        {
            switch (m_State)
            {
                case State.Started:
                    if (RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp
                        || RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart)
                    {
                        // The type filter and the is-check below mean a click that lands on
                        // anything other than an isosceles triangle leaves the rule in Started.
                        EltBase _Elt = LvInst.GetSnapMgr().GetSnapElt(RlMgr.m_MouseUtil.m_CurrentEvt.m_StartRealPos, 20, SnapMgr.AcceptSnap.NoTarget, new string[1] { "EltShapeTriIso" });
                        if (_Elt is EltShapeTriIso)
                        {
                            SetState(State.JustFinished, _Elt);
                            // SetState is expected to record the snapped element in m_LEltClicked,
                            // which ExecuteRule then needs as a single-element list.
                            ExecuteRule(LvInst.m_Inst.m_ELtGraphMgr, m_LEltClicked);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }



    // Compute if there are segments formed by two point (v1 and v2) or two point (v2 and v3) that already exist
    // or if it is a new length (with the instantiation of a segment that is not "Drawn" but will permit to 
    // make the animation Emerging_then_move)
    private static void FindOneLength(Vector2 P0, Vector2 P1, ref List<EltLength> LFoundLength, ref List<EltLength> _LCreatedLength)
    {
        // An existing length wins; only when none is found over P0-P1 is a new Contextible length
        // built, and that one is not yet added to any manager here.
        EltLength _LengthFound = LvInst.GetEltLengthMgr().FindSegmentLength(P0, P1);
        if (_LengthFound != null)
        {
            LFoundLength.Add(_LengthFound);
        }
        else
        {
            EltLength _LengthCreated = new EltLength(P0, P1, EltBase.State.Contextible, false);
            _LCreatedLength.Add(_LengthCreated);
        }
    }
    
    public static void FindAndCreateSnakesNotOnIsoPoint(EltShapeTriIso _Iso, ref List<EltLength> LFoundLength, ref List<EltLength> _LCreatedLength)
    {
        // Each side is skipped when the iso point is the vertex opposite it. For example, an iso
        // point equal to m_LPnt[2] skips side 0-1 and keeps 1-2 and 2-0, the two sides that meet
        // at it. If the iso point matches no vertex within 0.001, all three sides are handled.
        if (!EqualUtil.AreSamePoint(_Iso.GetIsoPoint(), _Iso.m_LPnt[2], 0.001f))
        {
            FindOneLength(_Iso.m_LPnt[0], _Iso.m_LPnt[1],ref LFoundLength, ref _LCreatedLength);
        }
        if (!EqualUtil.AreSamePoint(_Iso.GetIsoPoint(), _Iso.m_LPnt[0], 0.001f))
        {
            FindOneLength(_Iso.m_LPnt[1], _Iso.m_LPnt[2],ref LFoundLength, ref _LCreatedLength);
        }
        if (!EqualUtil.AreSamePoint(_Iso.GetIsoPoint(), _Iso.m_LPnt[1], 0.001f))
        {
            FindOneLength(_Iso.m_LPnt[2], _Iso.m_LPnt[0],ref LFoundLength, ref _LCreatedLength);
        }
    }




    // Compute the 3 lengths of the point (v1, v2, v3) and return a length that appears once
    // If no length appears only once, return 0
    public static float GetLessRecurrentLength(Vector2 v1, Vector2 v2, Vector2 v3)
    {
        EltLineSegment[] _tseg = new EltLineSegment[3] { new EltLineSegment(v1, v2, EltBase.State.Constructed),
            new EltLineSegment(v3, v2, EltBase.State.Constructed),
            new EltLineSegment(v3, v1, EltBase.State.Constructed)};

        Dictionary<float, int> _count = new Dictionary<float, int>();
        for (int i = 0; i < 3; i++)
        {
            // Lengths are bucketed to tens before counting. For example, sides of 100, 104 and 57
            // become keys 10, 10 and 6; key 6 occurs once, so 60 is returned. The result is the
            // rounded bucket, not the exact side.
            float _Len = Mathf.Round(_tseg[i].GetLength() / 10);
            if (_count.ContainsKey(_Len)) // If the length is allready known
            {
                _count[_Len]++;
            }
            else
            {
                _count.Add(_Len, 1);
            }
        }


        // Find a length that is appearing only [Once]
        foreach (KeyValuePair<float, int> kvp in _count) // For each (key, value) of _count
        {
            // If all three keys differ, whichever unique key the dictionary yields first is
            // returned. An equilateral triangle gives one key counted three times and falls
            // through to 0.
            if (kvp.Value == 1) return kvp.Key * 10;
        }

        return 0.0f;
    }

    public int CountIteration(Dictionary<Vector2, float> _dico, float _ToCount)
    {
        int _nInstance = 0;
        foreach (KeyValuePair<Vector2, float> kvp in _dico)
        {
            // The float comparison is exact, so values that differ only by rounding are counted
            // separately.
            if (kvp.Value == _ToCount)
            {
                _nInstance++;
            }
        }
        return _nInstance;
    }
    public void ComputeAngle(EltGraphMgr _graph, EltShapeTriIso _SelectedTri)
    {
        Vector2 _Iso = _SelectedTri.GetIsoPoint();
        EltAngleBase _AngleCalculated = null;
        EltAngleBase _AngleFound = null;

        int _IndexIso = -1;
        
        for (int i = 0; i < 3;++i)
        {
            // Unity's approximate Vector2 equality is used here. Only the two vertices other than
            // the iso point are examined, so at most one angle is recorded as found and one as
            // missing.
            if (_SelectedTri.m_LPnt[i] != _Iso)
            {
                // Adding Count before the modulo keeps the index non-negative. For i = 0 with
                // three points, prev is 2 and next is 1.
                int _iPrev = (_SelectedTri.m_LPnt.Count + i - 1) % _SelectedTri.m_LPnt.Count;
                int _iNext = (_SelectedTri.m_LPnt.Count + i + 1) % _SelectedTri.m_LPnt.Count;
                EltAngleBase _Angle = LvInst.GetGraphMgr().GetAngle(_SelectedTri.m_LPnt[i], _SelectedTri.m_LPnt[_iPrev], _SelectedTri.m_LPnt[_iNext]);
                if (_Angle == null)
                {
                    _IndexIso = i;
                }
                else
                {
                    _AngleFound = _Angle;
                }
            }
        }

        // The rule acts only when exactly one of the two vertices has a known angle. If both or
        // neither are known, nothing is created or animated.
        if (_AngleFound != null && _IndexIso != -1)
        {
            int i = _IndexIso;
            int _iPrev = (_SelectedTri.m_LPnt.Count + i - 1) % _SelectedTri.m_LPnt.Count;
            int _iNext = (_SelectedTri.m_LPnt.Count + i + 1) % _SelectedTri.m_LPnt.Count;                
            // The new angle sits at the vertex that lacks one and is spanned by unit vectors
            // toward its next and previous neighbours. Its Contextible state matches the elements
            // created in FindOneLength.
            _AngleCalculated = RlCreateAngle.AddAngleToGraphMgr(_graph, _SelectedTri.m_LPnt[i], (_SelectedTri.m_LPnt[_iNext] -_SelectedTri.m_LPnt[i]).normalized, (_SelectedTri.m_LPnt[_iPrev] - _SelectedTri.m_LPnt[i]).normalized, EltAngleBase.State.Contextible);                

            ActCbPropagateAngle _ActPropa = new ActCbPropagateAngle(_AngleFound, _AngleCalculated, true);

            ActionParallel _ActParaAngle = new ActionParallel();

            ActionThunder _ActThund = new ActionThunder(_SelectedTri.GetFaceRct().center, _SelectedTri.GetFaceRct().center, 0.7f);
            _ActThund.SetFadeOut(true, 0.5f);

            ActionDelegate _Flash = new ActionDelegate();
            // The delegate runs alongside the propagation and moves the thunder's far end onto the
            // moving angle each tick. It returns the thunder's own progress so that it finishes
            // together with the thunder.
            _Flash.DoActionEvent += delegate()
            {
                Vector2 _MovingAnglePos = _ActPropa.GetMovingAnglePos();
                _ActThund.SetPnt2(_MovingAnglePos);
                return _ActThund.GetDoAction();
            };



            _ActParaAngle.AddAction(_ActPropa);
            _ActParaAngle.AddAction(_ActThund);
            _ActParaAngle.AddAction(_Flash);

            LvInst.m_Inst.m_ActMgr.Add(_ActParaAngle);
        }
    }


    public void ComputeLength(EltGraphMgr _graph, EltShapeTriIso SelectedTri)
    {
        List<EltLength> LFoundLength = new List<EltLength>();

        List<EltLength> _LCreatedLength = new List<EltLength>();
        FindAndCreateSnakesNotOnIsoPoint(SelectedTri, ref LFoundLength, ref _LCreatedLength);

        // Without at least one existing length there is no group to join, and any lengths created
        // above are dropped.
        if (LFoundLength.Count == 0)
        {
            return;
        }

        int _GroupID = LFoundLength[0].m_GroupID;
        // A single missing side is added to the graph hidden, and a wait as long as the sweep is
        // queued on its own.
        if (_LCreatedLength.Count == 1)
        {
            _LCreatedLength[0].m_DrawElt = false;
            _graph.AddElt(_LCreatedLength[0], 0, null,true, true);

            ActionSerie _ActSerie = new ActionSerie();
            ActionWait _Wait = new ActionWait(ActCbSweepLength.m_Duration);
            _ActSerie.AddAction(_Wait);            
            LvInst.m_Inst.m_ActMgr.Add(_ActSerie);
        }

        // Existing and new lengths all take the group ID of the first found length, so they are
        // coloured as one equal-length family.
        EltLength.ColorSnakes(LFoundLength, _GroupID);
        EltLength.ColorSnakes(_LCreatedLength, _GroupID);


        if (_LCreatedLength.Count > 0)
        {
            ActionParallel _ActParaSweep = new ActionParallel();

            // Thunder effect between TriIso and EltLength
            ActionParallel _ActA = new ActionParallel();
            _ActA.AddAction(EltLengthMgr.GetThunderEffect(SelectedTri, LFoundLength[0]));
            _ActA.AddAction(EltLengthMgr.GetThunderEffect(SelectedTri, _LCreatedLength[0]));

            // Sweep effect between the created length segment
            ActCbSweepLength _Sweep = new ActCbSweepLength(LFoundLength[0], _LCreatedLength[0]);
            ActionSerie _ActAA = new ActionSerie();
            ActionDelegate _Flash = new ActionDelegate();
            // When the series reaches this step (after the sweep), the found length becomes
            // Starter and the thunder group is aborted. This ends the parallel action instead of
            // letting the thunder run on.
            _Flash.StartActionEvent += delegate()
            {
                if (LFoundLength.Count > 0 && LFoundLength[0] != null)
                {
                    LFoundLength[0].SetState(EltBase.State.Starter, true);
                }
                _ActA.Abort();
            };

            _ActAA.AddAction(_Sweep);
            _ActAA.AddAction(_Flash);

            _ActParaSweep.AddAction(_ActA);
            _ActParaSweep.AddAction(_ActAA);

            LvInst.m_Inst.m_ActMgr.Add(_ActParaSweep);
        }
    }

    public override bool ExecuteRule(EltGraphMgr _graph, List<EltBase> _lEltB)
    {
        // Only a single isosceles triangle is accepted. Any other selection returns false without
        // changes or sound.
        if (_lEltB.Count == 1 && _lEltB[0] is EltShapeTriIso)
        {   
            EltShapeTriIso SelectedTri = _lEltB[0] as EltShapeTriIso;

            // Generate ComputeAngle
            ComputeAngle(_graph, SelectedTri);

            // Generate ComputeLength
            ComputeLength(_graph, SelectedTri);
            GOMusicMgr.PlayClip2D("Sounds/Gameplay/ShapePower", 1.0f, false);
            return true;
        }
        return false;
    }    

    public override void OnGUI()
    {
    }


    public static RlIsoToLengthAngle m_Inst = null;
}
