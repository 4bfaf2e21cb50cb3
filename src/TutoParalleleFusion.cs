/*
 * Guides the player to drag one macaron onto another until both sit at the same place with the
 * same group ID. FindTargetForAction picks the two macarons by list index from a level that holds
 * exactly six, and reports a target only while they are not fused. Update_LL then plays a fade-in
 * at the first macaron, a move onto it, a drag to the second and a fade-out before idling in
 * InGame. It retries each time m_DelayBeforeNextAction passes. AbortAll ends no child animation
 * itself; it only calls the base and resets the state.
 */
using UnityEngine;
using System.Collections.Generic;

class TutoParalleleFusion : TutoControl
{
    enum State { 
        Intro,
        FadeIn,
        MoveToMac,
        DragMac,
        FadeOut,
        InGame,
    }
    State m_State;

    /// <summary>
    /// Recomputed on every FindTargetForAction call that gets past the count check.
    /// </summary>
    bool m_AreMacaronFused;
    EltMacaron m_Mac1;
    EltMacaron m_Mac2;
    



    /// <summary>
    /// Requires the base check and exactly six macarons. With five or seven it returns false, and
    /// m_Mac1 and m_Mac2 keep whatever they held before.
    /// </summary>
    protected override bool FindTargetForAction()
    {
        if (!base.FindTargetForAction())
            return false;

        // The chosen indices depend on the order in which GetLEltFromType returns the macarons.
        List<EltMacaron> lMac = LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>();
        if (lMac.Count != 6)
            return false;

        // Macaron a fusionner
        // Index a modifier en fonction de la map de depart
        m_Mac1 = lMac[5];  // Directionnel
        m_Mac2 = lMac[3]; // A coté du départ

        // Test deja fusionne
        m_AreMacaronFused = m_Mac1.IsSamePlace(m_Mac2);
        // Both conditions must hold. Two macarons at the same place but with different group IDs
        // still count as not fused, so the hint keeps playing.
        m_AreMacaronFused &= m_Mac1.m_GroupID == m_Mac2.m_GroupID;
        
   
        // The hint is offered only while the pair is not fused.
        return !m_AreMacaronFused;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
    }

    /// <summary>
    /// Both positions come from m_Pnt converted with GUIUtil.AdaptRealToStd, so they follow the
    /// macarons if those move.
    /// </summary>
    Vector2 GetMac1Pos() { return GUIUtil.AdaptRealToStd(m_Mac1.m_Pnt); }
    Vector2 GetMac2Pos() { return GUIUtil.AdaptRealToStd(m_Mac2.m_Pnt); }


    void StartMoveToMacaron()
    {
        m_State = State.MoveToMac;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Start and end are both on m_Mac1, so the hand settles on the first macaron before the
        // drag.
        SetMoveToCardParams(ref m_TutoMoveHand, GetMac1Pos(), GetMac1Pos(), 0.333f);
        m_TutoMoveHand.StartAction();
        
    }

    void StartDragMacaron()
    {
        m_State = State.DragMac;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Drags from the first macaron to the second. The false, 0.5f and null arguments are
        // passed to SetDragAndDropParams as given.
        SetDragAndDropParams(ref m_TutoMoveHand, GetMac1Pos(), GetMac2Pos(), false, 0.5f, null);
        m_TutoMoveHand.StartAction();

    }

    void StartFadeIn()
    {
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // The fade starts on the first macaron, where the move step will pick up.
        m_TutoFadeHand.m_StartPos = GetMac1Pos();
        m_TutoFadeHand.StartAction();
    }

    void StartFadeOut()
    {
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // The fade-out starts on the second macaron, where the drag ended.
        m_TutoFadeHand.m_StartPos = GetMac2Pos();
        m_TutoFadeHand.StartAction();
    }


    protected override void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    protected override void AbortAll()
    {
        // Only Intro is skipped, so the base AbortAll also runs when the state is already InGame.
        if (m_State == State.Intro)
            return; 
        
        // Abort objective
        base.AbortAll();
      
        // Resetting to InGame makes the next attempt wait for the delay.
        m_State = State.InGame;
    }

    public override bool Update_LL()
    {       
        // Update Base Class
        bool bRet = base.Update_LL();
        // End of Tuto => No child to update
        if (!bRet)
            return false;


        switch (m_State)
            {
                case State.Intro:
                    // If no action is possible, the state stays Intro and m_StartTime is
                    // unchanged, so the check repeats on every later frame.
                    if (Time.time > m_StartTime + m_DelayIntro)
                    {
                        m_CanDoAction = ComputeCanDoAction();
                        if (m_CanDoAction)
                            StartFadeIn();
                    }
                    break;

                case State.FadeIn:
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        StartMoveToMacaron();
                    }
                    break;

                case State.MoveToMac:
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        m_TutoMoveHand = null;
                        StartDragMacaron();
                    }
                    break;

                case State.DragMac:
                    if (!m_TutoMoveHand.Update_LL())
                    {
                        m_TutoMoveHand.EndAction();
                        // Once the drag animation finishes, the fade-out takes over at the second
                        // macaron.
                        StartFadeOut();
                    }
                    break;

                case State.FadeOut:
                    if (!m_TutoFadeHand.Update_LL())
                    {
                        m_TutoFadeHand.EndAction();
                        m_TutoFadeHand = null;
                        SetInGameMode();
                    }
                    break;

                case State.InGame:
                    // The delay is not changed here, so retries use whatever value
                    // m_DelayBeforeNextAction holds from the base class.
                    if (Time.time > m_StartTime + m_DelayBeforeNextAction)
                    {
                        m_StartTime = Time.time;
                        m_CanDoAction = ComputeCanDoAction();
                        if (m_CanDoAction)
                            StartFadeIn();
                    }
                    break;
            }
        
        return true;
    }

    public override bool OnGUI()
    {
        base.OnGUI();
        // MoveToMac and DragMac share m_TutoMoveHand, and both fade states share m_TutoFadeHand.
        switch (m_State)
        {
            case State.MoveToMac:
            case State.DragMac:
                m_TutoMoveHand.OnGUI();
                break;

            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;

    }
}
