using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds the action series that animate drawn lines and circles for a level instance.
/// </summary>
public class AnimationMgr
{
    private LvInst m_LvInst = null;

    //List of all point on the Screen to cross in all framed animation. It allows the animation to look at least if all the point that are used match (the list is filled when we create the action not at the execution, because a able can be created after the action. Ex delegate on click)
    private List<Vector2> m_LPnt = null;

    //The animation Framed contains a list of point for a same ID;
    //The point will be removed at the end of the ID Animation;
    //But the point separate an action atom will not be removed;
    private Dictionary<string, List<EltPoint>> m_DPntCrossed = null;

    public delegate void Func();
    public Func m_OnAnimationEnd = null;

    public AnimationMgr(LvInst _inst)
    {
        m_LvInst = _inst;
        m_LPnt = new List<Vector2>();
        m_DPntCrossed = new Dictionary<string, List<EltPoint>>();
    }

    public List<EltPoint> GetLPntFromID(string _id)
    {
        if (m_DPntCrossed.ContainsKey(_id) == true)
        {
            return m_DPntCrossed[_id];
        }

        return null;
    }

    public void AddPntToL(string _id, EltPoint _pnt)
    {
        if (m_DPntCrossed.ContainsKey(_id) == false)
        {
            m_DPntCrossed.Add(_id, new List<EltPoint>());
        }
        m_DPntCrossed[_id].Add(_pnt);
    }

    public void RemoveLPnt(string _id)
    {
        if (m_DPntCrossed.ContainsKey(_id) == true)
        {
            m_DPntCrossed.Remove(_id);
        }
    }

    public void GenerateAction(EltBase _elt)
    {
        // The built series is queued on the level's action manager, not run directly.
        m_LvInst.m_ActMgr.Add(GenerateAction_LL(_elt));
    }

    public ActionBase GenerateAction_LL(EltBase _elt)
    {
        // We check if the element already exist and if they already exist it means that the element is a Drag in this case we do not draw to element we just draw the line
        EltBase EltAlreadyExist = m_LvInst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_elt, true);
        if (EltAlreadyExist != null)
        {
            // An element that already exists means a drag, so only the line is animated and the
            // element itself is not drawn again.
            EltAlreadyExist.m_DrawElt = false;
        }

        ActionDrawLine3 DLine = null;
        bool Forward = InputRuleMgr.m_Forward;

        ActionSerie ActS = new ActionSerie();

        //We create a unique ID for this animation
        string FrameID = Time.realtimeSinceStartup.ToString();

        ActionDelegate EndAnimation = new ActionDelegate();
        EndAnimation.StartActionEvent += delegate ()
        {
            // The end step frees this animation's crossed points before calling the end callback.
            LvInst.m_Inst.m_AnimMgr.RemoveLPnt(FrameID);
            if (m_OnAnimationEnd != null)
            {
                m_OnAnimationEnd();
            }
        };

        if (_elt.GetType().IsSubclassOf(typeof(EltLineBase)))
        {
            EltLineBase el = _elt as EltLineBase;
            SkinLineBase Sk = el.m_SkinBase as SkinLineBase;

            ELtCargoBase EltCargo = m_LvInst.m_ELtGraphMgr.GetCargoFromElt(_elt);
            if (EltCargo != null)
            {
                EltCargoLine Cargo = EltCargo as EltCargoLine;
                // A line carried by a cargo is drawn piece by piece; each sub-line runs the same
                // way as the full line when the dot product is positive.
                List<EltLineBase> SEl = Cargo.GetSubElt(_elt);
                for (int i = 0; i < SEl.Count; i++)
                {
                    SEl[i].m_DrawElt = false;
                    // Duration is length over Speed, capped at 0.25 s; at Speed 1000 a 100-unit
                    // piece takes 0.1 s and any piece of 250 units or more takes 0.25 s.
                    float Time = Mathf.Min(0.25f, Vector2.Distance(SEl[i].m_P1, SEl[i].m_P2) / Speed);
                    Forward = Vector2.Dot((SEl[i].m_P2 - SEl[i].m_P1), el.m_P2 - el.m_P1) > 0;
                    DLine = new ActionDrawLine3(SEl[i], Time, Forward, Sk.DrawLineWithParticle(), null);
                    DLine.m_FrameID = FrameID;
                    DLine.SetLPnt(m_LPnt);
                    ActS.AddAction(DLine);
                }
            }
            else
            {
                Vector2 TampP2 = el.m_P2;
                if (el.GetType() == typeof(EltLineHalf))
                {
                    // A half line is stretched 600 units past P2 for drawing, but its duration
                    // still uses the original P2 kept in TampP2.
                    el.m_P2 = el.m_P2 + (el.m_P2 - el.m_P1).normalized * 600;
                }
                // The dot of a vector with itself is never negative, so Forward is true unless P1
                // equals P2.
                Forward = Vector2.Dot((el.m_P2 - el.m_P1), el.m_P2 - el.m_P1) > 0;
                DLine = new ActionDrawLine3(el, Mathf.Min(0.25f, Vector2.Distance(el.m_P1, TampP2) / Speed), Forward, Sk.DrawLineWithParticle(), null);
                ActS.AddAction(DLine);
            }
        }
        // For the Circle
        else if (_elt.GetType() == typeof(EltCircle))
        {
            EltCircle el = _elt as EltCircle;
            SkinLineBase Sk = el.m_SkinBase as SkinLineBase;

            // Circles always take 0.8 s and keep the direction from InputRuleMgr.
            DLine = new ActionDrawLine3(el, 0.8f, Forward, Sk.DrawLineWithParticle(), null);
            DLine.m_FrameID = FrameID;
            DLine.SetLPnt(m_LPnt);
            ActS.AddAction(DLine);
        }

        // The end step is added last so it runs after every drawing action.
        ActS.AddAction(EndAnimation);

        return ActS;
    }

    public void AddPnt(Vector2 _vec2)
    {
        m_LPnt.Add(_vec2);
    }

    public void RemovePnt(Vector2 _vec2)
    {
        for (int i = 0; i < m_LPnt.Count; i++)
        {
            // Only exact matches are removed; i-- keeps the scan from skipping the next item after
            // RemoveAt.
            if (m_LPnt[i].x == _vec2.x && m_LPnt[i].y == _vec2.y)
            {
                m_LPnt.RemoveAt(i);
                i--;
                continue;
            }
        }
    }

    public void InitFrame()
    {
        m_LPnt.Clear();
    }

    private float Speed = 1000;

    //Stash Animation
    private ActionSerie m_ActS = null;
    private List<EltBase> m_LEltstashed = null;
    public void InitStash()
    {
        m_ActS = new ActionSerie();
        m_LEltstashed = new List<EltBase>();
    }

    public void StashAnimation(EltBase _elt)
    {
        // Elements are ignored until InitStash has run, and only one element per place is stashed.
        if (_elt != null && m_LEltstashed != null)
        {
            for (int i = 0; i < m_LEltstashed.Count; i++)
            {
                if (m_LEltstashed[i].IsSamePlace(_elt) == true)
                {
                    return;
                }
            }
            m_LEltstashed.Add(_elt);
        }
    }

    public void PlayStash()
    {
        if (m_ActS != null)
        {
            Speed = 5000;
            Speed = 1000;
        }
    }
}
