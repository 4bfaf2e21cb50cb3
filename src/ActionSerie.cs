/*
 * Runs child actions one after another: only the child at CurrentAction is ticked, and when it
 * reports done the next one is started. CurrentAction is -1 before start and again after the last
 * child ends. At that point the child list is cleared, so a finished series cannot be restarted
 * without adding actions again. OnGUI and Update_LL both advance the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ActionSerie : ActionBase
{
    int NbAction;
    List<ActionBase> AAction = new List<ActionBase>(4 * 4);
    /// <summary>
    /// -1 means not started, finished or emptied, and both OnGUI and Update_LL return false while
    /// it holds.
    /// </summary>
    int CurrentAction = -1;

    public ActionSerie()
    {
    }

    public void AddAction(ActionBase AB)
    {
        AAction.Add(AB);
        NbAction++;
    }

    public override void StartAction()
    {
        // With no children, StartAction leaves CurrentAction at -1, so the series ends on its
        // first update.
        if (NbAction > 0)
        {
            CurrentAction = 0;
            AAction[0].StartAction();
        }
    }

    public override bool OnGUI()
    {
        if (CurrentAction == -1)
            return false;

        if (AAction[CurrentAction].OnGUI() == false)
        {
            // this one is done
            CurrentAction++;
            if (CurrentAction >= NbAction)
            {
                // Emptying the list on completion also drops the children from any later
                // GetActionOfType search.
                RemoveAllAction();
                return false;
            }
            AAction[CurrentAction].StartAction();
        }

        return true;
    }


    public void RemoveAllAction()
    {
        AAction.Clear();
        NbAction = 0;
        CurrentAction = -1; // = finished
    }

    /// <summary>
    /// Removes the last entry from the list and drops the count.
    /// </summary>
    public void RemoveLastAction()
    {
        if (NbAction > 0)
        {
            NbAction--;
            AAction.RemoveAt(NbAction);
        }
        
        // Example: with three children and CurrentAction 2, removing the last one leaves NbAction
        // 2, so CurrentAction becomes -1 and the series reads as finished.
        if (CurrentAction >= NbAction)
			CurrentAction = -1;
    }

    public override bool Update_LL()
    {
        if (CurrentAction == -1)
            return false;

        // The child is driven through Update, inherited from ActionBase, not through Update_LL
        // directly.
        if (AAction[CurrentAction].Update() == false)
        {
            // this one is done
            CurrentAction++;
            if (CurrentAction >= NbAction)
            {
                RemoveAllAction();
                return false;
            }
            // start it
            AAction[CurrentAction].StartAction();

            // pour le premier ou le suivant , je suis lÃ 
            // donc l'update
            return (Update_LL());
        }

        return true;
    }
    public int GetNbAction()
    {
        return AAction.Count;
    }
    public int GetCurrentAction()
    {
        return CurrentAction;
    }
    /// <summary>
    /// Matches by exact runtime type and searches nested series and parallels depth first,
    /// appending to the caller's list.
    /// </summary>
    public void GetActionOfType(Type _t,ref List<ActionBase> _LAction)
    {
        for (int i = 0; i < AAction.Count; ++i)
        {
            if (AAction[i].GetType() == _t)
            {
                _LAction.Add(AAction[i]);
            }

            if (AAction[i] is ActionSerie)
            {
                (AAction[i]as ActionSerie).GetActionOfType(_t,ref _LAction);
            }
            else if (AAction[i] is ActionParallel)
            {
                (AAction[i] as ActionParallel).GetActionOfType(_t,ref _LAction);
            }
        }
    }


    public override void Abort()
    {
        // Only the running child is aborted; children not yet started are left as they are.
        if (CurrentAction >= 0 && AAction.Count > CurrentAction && AAction[CurrentAction] != null)
        {
            AAction[CurrentAction].Abort();

        }
        base.Abort();
    }
}
