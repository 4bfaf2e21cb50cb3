/*
 * Runs a looping hint in which the hand taps a line through one angle, moves to that angle and
 * drags from it to a second angle of equal value. StartAction picks the two angles and the line.
 * Update_LL advances a state machine, ending each animated phase when its helper's Update_LL
 * returns false. From the tap phase until the fade-out or an abort, an ActionContext built on that
 * line stays registered. In non-interruptible mode, a text phase comes before the tap and another
 * before the drag. Interruptible mode skips both, and an already selected line sends the hand
 * straight to the drag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

internal class TutoCbAngleAltInt : TutoControl
{
    /// <summary>
    /// In non-interruptible mode the order is Intro, FadeIn, TextHelp1, ClickLine, MoveToAngle,
    /// TextHelp2, DragAngle, FadeOut, InGame. The interruptible path skips both text phases and may
    /// also skip ClickLine and MoveToAngle.
    /// </summary>
    private enum State
    {
        Intro,
        TextHelp1,
        FadeIn,
        ClickLine,
        TextHelp2,      // Affichage d'un texte supplementaire si l'angle provoque une erreur de dessin
        MoveToAngle,
        DragAngle,
        FadeOut,
        InGame
    }

    private State m_State;

    private float m_DragLength = 75f;

    /// <summary>
    /// The line tapped in ClickLine and the only element of the action context. It is looked up
    /// only when m_Angle1 is found.
    /// </summary>
    private EltCargoLine m_Line;
    /// <summary>
    /// The drag starts at m_Angle1 and ends at m_Angle2. m_Angle2 is chosen first, and m_Angle1
    /// must match its value.
    /// </summary>
    private EltAngleBase m_Angle1;
    private EltAngleBase m_Angle2;

    private Rect m_RLabel1;
    private Rect m_RLabel2;

    /// <summary>
    /// Context registered in StartClickLine. It is held here so CancelActionContext can abort it
    /// from StartFadeOut or AbortAll.
    /// </summary>
    private ActionContext m_ActContext;

    // Methodes

    public TutoCbAngleAltInt() : base()
    {
        // Both labels are 500 by 100, centred on the reference screen and raised by 50 before
        // screen adaptation. With a 1024 by 768 reference, the rectangle starts at x = 512 - 250 =
        // 262 and y = 384 - 50 - 50 = 284.
        float l_Width  = 500f;
        float l_Height = 100f;
        m_RLabel1 = new Rect(GUIUtil.RefScreen.x / 2f - l_Width / 2, GUIUtil.RefScreen.y / 2f - l_Height / 2 - 50, l_Width, l_Height);
        m_RLabel2 = new Rect(GUIUtil.RefScreen.x / 2f - l_Width / 2, GUIUtil.RefScreen.y / 2f - l_Height / 2 - 50, l_Width, l_Height);
        m_RLabel1 = GUIUtil.AdaptToScreenR(m_RLabel1, false);
        m_RLabel2 = GUIUtil.AdaptToScreenR(m_RLabel2, false);
    }

    override protected bool FindTargetForAction()
    {
        if (!base.FindTargetForAction()) return false;
        // The hint is withheld as soon as the graph holds any EltMacaron element.
        if (LvInst.GetGraphMgr().GetLEltFromType<EltMacaron>().Count > 0) return false;

        // Sortie des l'action si un des elements n'est pas disponible
        if (m_Angle1 == null || m_Angle2 == null) return false;
        return true;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        // On cherche le premier angle vu dans le graph
        List<EltAngleBase> l_LAngle = LvInst.GetGraphMgr().GetLAngle();
        // The first non-null angle becomes m_Angle2. The first later angle whose m_AngleValue
        // matches it within 0.001 becomes m_Angle1 and ends the search. For values [30, 45, 30],
        // the first is m_Angle2, the 45 is skipped and the third becomes m_Angle1. With no match,
        // m_Angle1 stays null.
        for (int i = 0; i < l_LAngle.Count; i++)
        {
            EltAngleBase l_Angle = l_LAngle[i];
            if (l_Angle == null) continue;
            if (m_Angle2 == null)
                m_Angle2 = l_Angle;
            else
            if (m_Angle1 == null)
            {
                // L'angle doit avoir la meme valeur que l'angle 2
                if ( EqualUtil.AreSameLength(l_Angle.m_AngleValue, m_Angle2.m_AngleValue, 0.001f) )
                {
                    m_Angle1 = l_Angle;
                    break;
                }
            }
        }
        // The line is looked up from m_Angle1's vertex along its second segment scaled by 100.
        // Without a matching pair no lookup happens and m_Line keeps its value.
        if (m_Angle1 != null)
            m_Line = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Angle1.m_Pnt, m_Angle1.m_Seg2 * 100f);
    }

    protected void CancelActionContext()
    {
        // Calling this with no context registered does nothing, so both callers can use it without
        // checking first.
        if (m_ActContext != null)
        {
            m_ActContext.Abort();
            m_ActContext = null;
        }

    }
    // Getters et Setters

    private Vector2 GetPt1()
    {
        // The tap point is m_Angle1's vertex plus m_Seg2 scaled by 155. It lies along the same
        // segment used to look up m_Line.
        return GUIUtil.AdaptRealToStd( m_Angle1.m_Pnt + m_Angle1.m_Seg2 * 155f);
    }

    private Vector2 GetPt2()
    {
        return GUIUtil.AdaptRealToStd(m_Angle2.m_Pnt - m_Angle2.m_Seg1 * 100f);
    }

    /////////////// transitions

    private void StartClickLine()
    {
        // Demarrage de ClickHand
        m_State = State.ClickLine;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetPt1());
        m_TutoClickHand.StartAction();

        // Demarrage du context qui oblige a cliquer la ligne
        List<EltBase> l_LElt = new List<EltBase>();
        l_LElt.Add(m_Line);
        // A one-element list is passed so the context covers m_Line alone.
        m_ActContext = new ActionContext(l_LElt);
        LvInst.m_Inst.m_ActMgr.Add(m_ActContext);
    }

    private Vector2 GetAngle1Pos()
    {
        return GUIUtil.AdaptRealToStd(m_Angle1.GetMidPos());
    }

    private Vector2 GetAngle2Pos()
    {
        return GUIUtil.AdaptRealToStd(m_Angle2.GetMidPos());
    }

    private Vector2 GetAngleDragPos()
    {
        return GUIUtil.AdaptRealToStd(m_Angle1.GetMidPos() 
                    - (m_Angle1.m_Seg1+m_Angle1.m_Seg2).normalized * m_DragLength);
    }

    private void StartMoveToAngle()
    {
        // Demarrage de MoveHand
        m_State = State.MoveToAngle;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // On prend en compte le fait que ce soit le Centre Card qui est drive par le clic
        SetMoveToCardParams(ref m_TutoMoveHand, GetPt1(), GetAngle1Pos(), 0.333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartDragAngle()
    {
        // Demarrage du Drag
        m_State = State.DragAngle;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // Drags from the first angle's midpoint to the second's, which is where StartFadeOut then
        // begins.
        SetDragAndDropParams(ref m_TutoMoveHand, GetAngle1Pos(), GetAngle2Pos(), true, 0.333f);
        m_TutoMoveHand.StartAction();
    }

    private void StartFadeIn()
    {
        // Demarrage du Fade
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        // Starts at the angle when the line is already selected, otherwise at the tap point on the
        // line. In interruptible mode these are where the drag and the tap begin.
        m_TutoFadeHand.m_StartPos = IsLineSelected() ? GetAngle1Pos() : GetPt1();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        // Demarrage du Fade
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetAngle2Pos();
        m_TutoFadeHand.StartAction();
        // The line-only context is released once the drag is done.
        CancelActionContext();
    }


    private void StartTextHelp1()
    {
        StartTextHelp(GetPt1(), true);
        m_State = State.TextHelp1;
    }

    private void StartTextHelp2()
    {
        StartTextHelp(GetAngle1Pos(), true);
        m_State = State.TextHelp2;
    }

    override protected void SetInGameMode()
    {
        base.SetInGameMode();
        m_State = State.InGame;
    }

    override protected void AbortAll()
    {
        // In Intro nothing is running, so nothing is ended and the context is left alone.
        // Otherwise the base abort runs, the state drops to InGame and the line context is
        // cancelled.
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        m_State = State.InGame;
        CancelActionContext();
    }

    protected bool IsLineSelected()
    {
        // A current context holding more than one element never counts, even if it includes
        // m_Line. Otherwise the result comes from comparing the context with a list holding only
        // m_Line.
        if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count > 1) return false;
        // Si on a selectionne sans l'aide, on n'a pas le droit de passer
        bool l_Comp = EltBase.EltListComparaison(false, CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext, new EltBase[] { m_Line });
        return l_Comp;
    }

    override public bool Update_LL()
    {
        if (!base.Update_LL()) return false;

        switch (m_State)
        {
            case State.Intro:
                // Unlike the first file's Intro, a refused check leaves the state at Intro without
                // resetting the timer, so the check repeats on every later frame.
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
                    // Interruptible mode skips the text. With the line already selected, it also
                    // skips the tap and the move and goes straight to the drag. Non-interruptible
                    // mode always shows the first text and then taps the line.
                    if (m_CanBeInterrupted)
                    {
                        if (IsLineSelected())
                            StartDragAngle();
                        else
                            StartClickLine();
                    }
                    else
                        StartTextHelp1();
                }
                break;

            case State.TextHelp1:
                // Waits until m_TextDisplayDuration has passed since m_TextStartTime before
                // tapping the line.
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartClickLine();
                break;

            case State.ClickLine:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartMoveToAngle();
                }
                break;

            // After the move, interruptible mode drags at once; non-interruptible mode shows the
            // second text first.
            case State.MoveToAngle:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    // Rentre dans le hover avant de passer au DragAngle
                    if (m_CanBeInterrupted)
                        StartDragAngle();
                    else
                        StartTextHelp2();
                }
                break;

            case State.TextHelp2:
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartDragAngle();
                break;


            // When the drag ends, the fade-out starts at the second angle and releases the line
            // context.
            case State.DragAngle:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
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

            // Rechecks at most once per m_DelayBeforeNextAction, resetting the timer before each
            // check.
            case State.InGame:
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

    override public bool OnGUI()
    {
        base.OnGUI();

        switch (m_State)
        {
            // Each text phase draws its label in the rectangle prepared by the constructor,
            // together with the move hand.
            case State.TextHelp1:
                FontMgr.GUILabel(m_RLabel1, "Tuto.AngleAltInt1", 3, TextAnchor.MiddleCenter, true);
                m_TutoMoveHand.OnGUI();
                break;

            case State.TextHelp2:
                FontMgr.GUILabel(m_RLabel2, "Tuto.AngleAltInt2", 3, TextAnchor.MiddleCenter, true);
                m_TutoMoveHand.OnGUI();
                break;

            case State.MoveToAngle:
            case State.DragAngle:
                m_TutoMoveHand.OnGUI();
                break;

            case State.ClickLine:
                m_TutoClickHand.OnGUI();
                break;

            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;
    }
}
