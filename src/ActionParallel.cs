/*
 * Runs a group of child actions side by side and reports itself finished once every child has
 * reported done. AddAction appends to two index-aligned lists, the children and one done flag per
 * child. StartAction starts the children in the order they were added. Update_LL and OnGUI each
 * tick only the children not yet flagged, and both passes share the same flags and finished
 * counter, so a child that ends in either pass is no longer ticked by both. A forced abort flag
 * lets SpecialAbort spread down through nested parallel groups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActionParallel : ActionBase
{
    int NbAction;
    /// <summary>
    /// The capacity of 16 is only a starting size; the list grows as AddAction appends.
    /// </summary>
    List<ActionBase> AAction = new List<ActionBase>(4 * 4);
    /// <summary>
    /// Holds one done flag per child at the same index as AAction, so AddAction must push to both
    /// lists together.
    /// </summary>
    List<bool> FinishedAction = new List<bool>(4 * 4);
    /// <summary>
    /// Counts the children flagged done; when it reaches NbAction the group reports finished.
    /// EndAction can also set it straight to NbAction.
    /// </summary>
    int NbFinishedAction;
    /// <summary>
    /// Set by SpecialAbort; afterwards Abort reroutes to SpecialAbort and EndAction marks every
    /// child finished.
    /// </summary>
    bool m_ForceAbort;

    public ActionParallel()
    {
    }

    public override void StartAction()
    {
        for (int i = 0; i < NbAction; ++i)
        {
            {
                {
                    AAction[i].StartAction();
                }
            }
        }
    }

    public void AddAction(ActionBase AB)
    {
        AAction.Add(AB);
        FinishedAction.Add(false);
        NbAction++;
    }

    public override bool Update_LL()
    {
        for (int i = 0; i < NbAction; ++i)
        {
            if (FinishedAction[i] == false)
            {
                // A child is flagged only the first time it returns false, so each child adds
                // exactly one to NbFinishedAction.
                if (AAction[i].Update_LL() == false)
                {
                    FinishedAction[i] = true;
                    NbFinishedAction++;
                }
            }
        }

        // With three children the group keeps returning true until the third one reports done.
        // With no children, 0 >= 0 ends it on the first call.
        if (NbFinishedAction >= NbAction) return false;

        return true;
    }

    public override bool OnGUI()
    {
        for (int i = 0; i < NbAction; ++i)
        {
            if (FinishedAction[i] == false)
            {
                // Same flags as Update_LL, so a child that ends here is also skipped by later
                // Update_LL passes.
                if (AAction[i].OnGUI() == false)
                {
                    FinishedAction[i] = true;
                    NbFinishedAction++;
                }
            }
        }

        if (NbFinishedAction >= NbAction) return false;

        return true;
    }

    /// <summary>
    /// Appends to the caller's list every child whose exact runtime type equals _t, then descends
    /// into nested series and parallels depth first. Subclasses of _t do not match.
    /// </summary>
    public void GetActionOfType(Type _t, ref List<ActionBase> _LAction)
    {
        for (int i = 0; i < AAction.Count;++i )
        {
            if (AAction[i].GetType() == _t)
            {
                _LAction.Add(AAction[i]);
            }
            if (AAction[i] is ActionSerie)
            {
                (AAction[i] as ActionSerie).GetActionOfType(_t, ref _LAction);
            }
            else if (AAction[i] is ActionParallel)
            {
                (AAction[i] as ActionParallel).GetActionOfType(_t, ref _LAction);
            }
        }
    }
    public override void EndAction()
    {
        // Once forced, marking all children finished makes the next Update_LL or OnGUI call return
        // false.
        if (m_ForceAbort)
        {
            NbFinishedAction = NbAction;
        }
    }

    public override void Abort()
    {
        if (m_ForceAbort)
        {
            SpecialAbort();
            return;
        }

        for (int i = 0; i < AAction.Count; i++)
        {
            if (AAction[i] != null)
            {
                AAction[i].Abort();
            }
        }

        base.Abort();
    }

    public void SpecialAbort()
    {
        // The flag is set before the children are visited so that a later Abort on this group goes
        // back through SpecialAbort.
        m_ForceAbort = true;

        for (int i = 0; i < AAction.Count; i++)
        {
            if (AAction[i] != null)
            {
                // Nested parallel groups get the forced path and set their own flag; every other
                // child gets a plain Abort.
                if (AAction[i] is ActionParallel)
                {
                    (AAction[i] as ActionParallel).SpecialAbort();
                }
                else
                {
                    AAction[i].Abort();
                }
            }
        }

        base.Abort();
    }

}
