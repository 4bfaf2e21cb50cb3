/*
 * Base for construction rules driven by mouse events. Start sets the Started state with an empty
 * pick list. Each SetState with an element stamps the time and appends the element, so subclasses
 * read their picks from m_LEltClicked in click order. The IsValidPnt helpers snap a position to a
 * point element through the level's snap manager.
 */
using UnityEngine;
using System.Collections.Generic ;
using System.Linq;

public class RlBase
{
	public enum State
    {
        UnSelected,
        Started,
        Clic1Done,
        Clic2Done,
        Clic3Done,
        JustFinished,
    }
    public  bool                m_IsActive          ;
    public  State               m_State             ;
    public  float               m_LastChangeTime    ;
    public  string              m_Name              ;
    public  float               m_Size              ;
    public  Color               m_Color             ;
    public  Vector2             m_MousePosition     ;
    public  List<EltBase>       m_LEltClicked       ;

    public virtual void         Start()
    {
        m_State = State.Started ;
        // Start must run before SetState with an element, since that overload appends to this
        // list.
        m_LEltClicked = new List<EltBase>();
    }

    public virtual void SetState(State _State)
    {
        m_State = _State ;
        // Subclasses time their short animations and timeouts from this timestamp.
        m_LastChangeTime = Time.time ;
    }
    public virtual void SetState(State _State, EltBase _EltFound)
    {
        SetState(_State);
        m_LEltClicked.Add(_EltFound);
    }

    public virtual void UpdateMouse()
    {
        m_MousePosition =  RlMgr.m_MouseUtil.m_CurrentEvt.m_RealPos;
    }

    public virtual void Abort()
    {
        m_State = State.UnSelected;
        LvInst.m_Inst.m_SnapMgr.UnSelect();
    }

    public virtual void DrawButton(Rect _R)
    {
        string ToPrint ;
        if (m_State == State.UnSelected)
        {
           ToPrint = m_Name ;
        }
        else
        {
           // A rule that is not UnSelected shows its name wrapped in angle brackets.
           ToPrint = "< " + m_Name + " >" ;
        }
        GUI.Label(_R, ToPrint);
    }

    public virtual void OnGUI()
    {

    }

    /// <summary>
    /// Returns the point element snapped within _DistMin of _P1 (default 60), or null when the snap
    /// yields no EltPoint.
    /// </summary>
    public virtual EltPoint IsValidPnt(Vector2 _P1, float _DistMin = 60.0f)
    {
        return  LvInst.m_Inst.m_SnapMgr.GetSnapElt(_P1, _DistMin, SnapMgr.AcceptSnap.NoTarget, new string[] {"EltPoint"}) as EltPoint ;
    }

    /// <summary>
    /// Writes the snapped position into VFound and returns true only when an element was found;
    /// otherwise VFound is left untouched.
    /// </summary>
    public virtual bool IsValidPnt(ref Vector2 VFound, Vector2 _P1, float _DistMin = 60.0f)
    {
        EltBase PEltB = LvInst.m_Inst.m_SnapMgr.GetSnapElt(_P1, _DistMin, SnapMgr.AcceptSnap.NoTarget, new string[] { "EltPoint" });
        if (PEltB != null)
        {
            VFound = PEltB.Snap(_P1);
            return true;
        }
        return false;
    }

    public virtual bool ExecuteRule(EltGraphMgr _graph,List<EltBase> _lEltB) 
    {
        return false;
    }

    /// <summary>
    /// Lets callers pass elements directly by copying them into a list for the virtual overload.
    /// </summary>
    public bool ExecuteRule(EltGraphMgr _graph, params EltBase[] _AEltB)
    {
        return ExecuteRule(_graph, _AEltB.ToList());
    }
    
    /// <summary>
    /// ne pas toucher surchage le juste au dessus
    /// </summary>
    public virtual bool IsShapeSnappingPos(ref Vector2 VFound)
    {
        return true;
    }
    

}
