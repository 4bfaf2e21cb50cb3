/*
 * Keeps the level's list of length markers and exposes the most recently constructed manager
 * through m_Inst. Lookups match markers by their endpoints, and GetLEltFromPos gathers markers
 * near a position. CreateLengthOnShape asks the graph manager for markers on a shape and registers
 * the newly created ones hidden. It then puts every marker into the group of the first existing
 * one and orders them into an endpoint-linked chain with TriLLength. Finally it queues an
 * animation: thunder beams to each marker run alongside a series of sweeps between neighbours, and
 * the beams are aborted once the sweeps end.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;

public class EltLengthMgr
{
    static public EltLengthMgr m_Inst = null;

    public List<EltLength>  m_LEltLength = new List<EltLength>();
    public bool m_DrawLElt = true;

    public EltLengthMgr()
    {
        // Each new manager replaces the static instance.
        m_Inst = this;
    }

    public void Reset()
    {
        m_LEltLength.Clear();
    }

    public bool AddElement(EltLength _Elt, bool _CreateNewColor = true)
    {
        // Markers are compared by reference, so a second add of the same object returns false and
        // skips the filter refresh.
        if (!m_LEltLength.Contains(_Elt))
        {
            m_LEltLength.Add(_Elt);
            CbMgr.m_Inst.m_ContextMgr.RefreshFiltre();
            return true;
        }
        return false;
    }

    public void RemoveElement(EltLength _Elt)
    {
        // Removes whichever stored marker occupies the same place, which may be a different object
        // from _Elt. Only the first match is removed.
        EltLength ToRemove = FindSegmentLength(_Elt.m_P1, _Elt.m_P2);
        if (ToRemove == null)
            return ;
        if (m_LEltLength.Contains(ToRemove))
        {
            m_LEltLength.Remove(ToRemove);
        }
    }

    public EltLength FindSegmentLength(EltLineSegment _Seg)
    {
        // Returns the first marker in list order whose endpoints match the segment, or null if
        // none does.
        foreach (EltLength it in m_LEltLength)
        {
            if (EltFunc.AreTwoVectorAtSamePlace(it.m_P1, it.m_P2, _Seg.m_P1, _Seg.m_P2))
            {
                return it;
            }
        }
        return null;
    }

    public EltLength FindSegmentLength(Vector2 _P1, Vector2 _P2)
    {
        // Same search as the segment overload, using raw endpoints.
        foreach (EltLength it in m_LEltLength)
        {
            if (EltFunc.AreTwoVectorAtSamePlace(it.m_P1, it.m_P2, _P1, _P2))
            {
                return it;
            }
        }
        return null;
    }

    public void Draw()
    {
        for (int i = 0; i < m_LEltLength.Count; i++)
        {
            m_LEltLength[i].Draw();
        }
    }

    public List<EltBase> GetLEltFromPos(Vector2 _pos, float _distance, SnapMgr.AcceptSnap _AcceptSnap = SnapMgr.AcceptSnap.NoTarget, List<string> _Ltype = null)
    {
        List<EltBase> LElt = new List<EltBase>();
        // A null or empty type list means that every type is accepted.
        if (_Ltype == null || _Ltype.Count == 0 || _Ltype.Contains("EltLength"))
        {
            for (int i = 0; i < m_LEltLength.Count; i++)
            {
                // With NoTarget, markers that report IsTarget are skipped.
                if (_AcceptSnap == SnapMgr.AcceptSnap.NoTarget && m_LEltLength[i].IsTarget() == true)
                    continue;
                EltLength ElLen = m_LEltLength[i];
                Vector2 pnt = EltFunc.PntProjectedOnSegment(_pos, ElLen.m_P1, ElLen.m_P2);

                // The distance is measured to the projection on the marker's segment and must be
                // strictly below _distance.
                if (Vector2.Distance(pnt, _pos) < _distance)
                {
                    LElt.Add(m_LEltLength[i]);
                }
            }
        }
        return LElt;
    }

    public static bool CreateLengthOnShape( EltShapeBase _shape )
    {
        List<EltLength> LSnk = new List<EltLength>();
        List<EltLength> LSnakCreate = new List<EltLength>();
        // LSnk receives the markers found on the shape and LSnakCreate the newly created ones, all
        // in the Contextible state.
        LvInst.m_Inst.m_ELtGraphMgr.FindAndCreateSnakesOnShape(_shape, ref LSnk, ref LSnakCreate, EltBase.State.Contextible);
        int Group;
        // When nothing is found, the method returns false before any created marker is registered
        // or coloured.
        if (LSnk.Count > 0)
            Group = LSnk[0].m_GroupID;
        else
            return false;

        for (int i = 0; i < LSnakCreate.Count; i++)
        {
            // Created markers are hidden, so Draw skips them, and then they are added to the
            // graph.
            LSnakCreate[i].m_DrawElt = false;
            LvInst.m_Inst.m_ELtGraphMgr.AddElt(LSnakCreate[i], 0, null, true, true);
        }

        EltLength.ColorSnakes(LSnk, Group);
        EltLength.ColorSnakes(LSnakCreate, Group);

        // The animation runs only when there is both an existing marker and at least one new one.
        if (LSnk.Count > 0 && LSnakCreate.Count > 0)
        {
            List<EltLength> LLength = new List<EltLength>();
            // The chain starts from the first existing marker; any other existing markers are left
            // out of the animation.
            LLength.Add( LSnk[0] );
            LLength.AddRange(LSnakCreate);
            LLength = TriLLength(LLength);

            ActionParallel ActAll = new ActionParallel();
            ActionParallel ActP = new ActionParallel();
            ActionSerie ASe = new ActionSerie();
            for (int i = 0; i < LLength.Count; i++)
            {
                // One thunder effect per chained marker, all run in parallel.
                ActP.AddAction(GetThunderEffect(_shape, LLength[i]));
            }
            
            // The series becomes Sweep(0,1), the Starter event, Sweep(1,2) and so on. With n
            // chained markers there are n-1 sweeps, and the first marker turns Starter right after
            // the first sweep.
            for (int i = 0; i < LLength.Count-1; i++)
            {
                ActCbSweepLength AcSweepBetweenSnake = new ActCbSweepLength(LLength[i], LLength[i + 1]);
                ASe.AddAction(AcSweepBetweenSnake);
                
                if (i == 0)
                {
                    ActionDelegate ActEvent = new ActionDelegate();

                    ActEvent.StartActionEvent += delegate 
                    {
                        // The lambda captures LLength, so the check runs against the list as it
                        // stands when the event fires.
                        if (LLength.Count > 0 && LLength[0] != null)
                        {
                            LLength[0].SetState(EltBase.State.Starter, true);
                        }
                    };
                    ASe.AddAction(ActEvent);
                }
            }

            ActionDelegate ActChangeGoalCol2 = new ActionDelegate();
            // Placed last in the series, this stops the parallel thunder beams once every sweep
            // has run.
            ActChangeGoalCol2.StartActionEvent += delegate { ActP.Abort(); };
            ASe.AddAction(ActChangeGoalCol2);

            ActAll.AddAction(ActP);
            ActAll.AddAction(ASe);
            LvInst.m_Inst.m_ActMgr.Add(ActAll);
        }
        return true;
    }

    public static ActionBase GetThunderEffect(EltShapeBase _shape, EltLength _length)
    {
        ActionParallel ActParThunder = new ActionParallel();

        // The beam starts at the centre of the shape's face rectangle and ends near the marker's
        // midpoint.
        Vector2 FacePnt = _shape.GetFaceRct().center;

        Vector2 Pt1 = _length.m_P1;
        Vector2 Pt2 = _length.m_P2;
        Vector2 Dir = (Pt1 - Pt2).normalized;
        float Dist = (Pt1 - Pt2).magnitude;

        ActionThunder ActTh = new ActionThunder(FacePnt, (Pt1 + Pt2) / 2.0f, -1);
        ActTh.SetFadeOut(true, 0.3f);
        ActTh.SetSnapAlpha(0.5f);
        ActTh.SetBeamTintColor(Color.white, false);
        ActTh.SetSnapTintColor(ActionThunder.GetColorRGBFromHSV(_length.m_HSV, 1.0f), false);
        ActTh.SetSnapAlpha(0.0f);
        // Each beam draws its own small tempo offsets, so beams on different markers drift out of
        // sync.
        float RandomTempo11 = Random.Range(-0.1f, 0.1f);
        float RandomTempo12 = Random.Range(-0.1f, 0.1f) * 0.25f;
        float RandomTempo21 = Random.Range(-0.1f, 0.1f);
        float RandomTempo22 = Random.Range(-0.1f, 0.1f) * 0.25f;

        ActionDelegate ActSnap = new ActionDelegate();
        ActSnap.DoActionEvent += delegate
        {
            float Tempo = Time.time * 10.0f;
            // The sum of two cosines lies in [-2, 2], so NormalizedDist lies in [-0.4, 0.4].
            // Multiplied by half the length, the end point swings over the middle 40% of the
            // marker. Example: a 50-unit marker keeps it within 10 units of the midpoint.
            float NormalizedDist = (Mathf.Cos(Tempo * (1 + RandomTempo11)) + Mathf.Cos(Tempo * (0.33f + RandomTempo12))) / 5.0f;
            ActTh.SetPnt2((Pt1 + Pt2) / 2.0f + Dir * NormalizedDist * (Dist / 2.0f));
            return true;
        };
        ActParThunder.AddAction(ActSnap);
        ActParThunder.AddAction(ActTh);
        return ActParThunder;
    }

    
    public static List<EltLength> TriLLength(List<EltLength> _llength)
    {
        // Greedy chaining that modifies the caller's list by removing each element it takes, and
        // it needs at least one element. Up to three times the count of passes are made. Example:
        // [AB, CD, BC] gives AB, then BC (shares B), then CD (shares C).
        int lengthMax = _llength.Count * 3;
        int Idx;
        List<EltLength> LTriLength = new List<EltLength>();
        EltLength CurrentLength = _llength[0];
        LTriLength.Add( _llength[0] );
        _llength.RemoveAt(0);
         
        // Each pass appends at most one marker: the first one that shares an endpoint within 1.0
        // with the current tail.
        for (int i = 0; i < lengthMax; i++)
        {
            for (Idx = 0; Idx < _llength.Count; Idx++)
            {
                // Any shared endpoint pair links the candidate to the current marker.
                if (EqualUtil.AreSamePoint(_llength[Idx].m_P1, CurrentLength.m_P1, 1.0f) ||
                    EqualUtil.AreSamePoint(_llength[Idx].m_P1, CurrentLength.m_P2, 1.0f) ||
                    EqualUtil.AreSamePoint(_llength[Idx].m_P2, CurrentLength.m_P1, 1.0f) ||
                    EqualUtil.AreSamePoint(_llength[Idx].m_P2, CurrentLength.m_P2, 1.0f))
                {
                    LTriLength.Add( _llength[Idx] );
                    CurrentLength = _llength[Idx];
                    _llength.RemoveAt(Idx);
                    break;
                }
            }
        }
        // A single unlinked leftover is appended at the end. Two or more leftovers are dropped
        // from the result.
        if (_llength.Count == 1)
        {
            LTriLength.Add( _llength[0] );
        }
        return LTriLength;
    }
}
