/*
 * Runs a looping two-pass hint on the angle at index 2 of the graph's angle list. The first pass
 * taps the angle. After a short hidden pause, the second pass drags from the angle's midpoint away
 * from the sum of its two segment vectors. Update_LL ends each animated phase when its helper's
 * Update_LL returns false, and m_IsAngleSelected tells the passes apart. In non-interruptible
 * mode, the tap opens a context on the two lines through the vertex and adds an ActionSablier,
 * both released in SetInGameMode. That mode also adds a text phase before each pass and feeds
 * simulated drag moves.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

internal class TutoCbAngleOpposite : TutoControl
{
    /// <summary>
    /// The non-interruptible order is Intro, FadeIn, TextHelp1, SelectIntersect, FadeOut, Hidden,
    /// FadeIn, TextHelp2, DragAngle, FadeOut, InGame. Interruptible mode skips both texts and
    /// starts with the drag when the angle is already selected.
    /// </summary>
    private enum State
    {
        Intro,
        TextHelp1,
        FadeIn,
        SelectIntersect,
        Hidden,
        TextHelp2,      // Affichage d'un texte supplementaire si l'angle provoque une erreur de dessin
        MoveToAngle,
        Click,
        DragAngle,
        FadeOut,
        InGame
    }

    private State m_State;

    /// <summary>
    /// False during the tap pass and true during the drag pass. It is set when the first fade-out
    /// ends and cleared by SetInGameMode and by Intro.
    /// </summary>
    private bool m_IsAngleSelected;
    private EltAngleBase m_Angle;
    /// <summary>
    /// Time the Hidden pause began. Hidden lasts m_HiddenDuration seconds before the second
    /// fade-in.
    /// </summary>
    private float m_HiddenStartTime;
    private float m_HiddenDuration = 0.666f;
    /// <summary>
    /// Distance from the angle's midpoint to the drag's end point, applied before conversion to
    /// standard coordinates.
    /// </summary>
    private float m_DragLength = 100f;

    private Rect m_RLabel1;
    private Rect m_RLabel2;

    // Anti bug pour toggle context
    private ActionSablier m_ActSablier;
    // Methodes

    public TutoCbAngleOpposite() : base()
    {
        // Both labels are 500 by 100, centred on the reference screen and shifted by (-170, -100).
        // With a 1024 by 768 reference they start at x = 512 - 250 - 170 = 92 and y = 384 - 50 -
        // 100 = 234.
        Vector2 l_Origin = new Vector2(-170, -100);
        float l_Width = 500f;
        float l_Height = 100f;
        m_RLabel1 = new Rect(GUIUtil.RefScreen.x / 2f - l_Width / 2 + l_Origin.x, GUIUtil.RefScreen.y / 2f - l_Height / 2 + l_Origin.y, l_Width, l_Height);
        m_RLabel2 = new Rect(GUIUtil.RefScreen.x / 2f - l_Width / 2 + l_Origin.x, GUIUtil.RefScreen.y / 2f - l_Height / 2 + l_Origin.y, l_Width, l_Height);
        m_RLabel1 = GUIUtil.AdaptToScreenR(m_RLabel1, false);
        m_RLabel2 = GUIUtil.AdaptToScreenR(m_RLabel2, false);
    }

    override protected bool FindTargetForAction()
    {
        if (!base.FindTargetForAction()) return false;
        // The hint is withheld once the graph holds more than three angles.
        if (LvInst.GetGraphMgr().GetLEltFromType<EltAngleBase>().Count > 3) return false;
        // Sortie des l'action si un des elements n'est pas disponible
        if (m_Angle == null) return false;

        return true;
    }

    public override void StartAction()
    {
        base.StartAction();
        m_State = State.Intro;
        m_IsAngleSelected = false;
        List<EltAngleBase> l_LAngle = LvInst.GetGraphMgr().GetLAngle();
        // Only the entry at index 2 is taken, and only while m_Angle is null. With fewer than
        // three entries, or a null entry at index 2, m_Angle stays as it was. For [A, B, C, D] it
        // becomes C.
        for (int i = 0; i < l_LAngle.Count; i++)
        {
            EltAngleBase l_Angle = l_LAngle[i];
            if (l_Angle == null) continue;
            if (i == 2 && m_Angle == null)
            {
                    m_Angle = l_Angle;
                    break;
            }
        }
    }
    // Getters et Setters

    private Vector2 GetIntersectPos()
    {
        return GUIUtil.AdaptRealToStd(m_Angle.m_Pnt);
    }

    private Vector2 GetAnglePos()
    {
        return GUIUtil.AdaptRealToStd(m_Angle.GetMidPos());
    }

    private Vector2 GetAngleDragPos()
    {
        // Moves from the midpoint against the normalised sum of the two segment vectors. With
        // m_Seg1 = (1, 0) and m_Seg2 = (0, 1), the sum normalises to about (0.707, 0.707). The end
        // point is then the midpoint minus (70.7, 70.7) before conversion.
        return GUIUtil.AdaptRealToStd(m_Angle.GetMidPos()
                    - (m_Angle.m_Seg1 + m_Angle.m_Seg2).normalized * m_DragLength);
    }
    /////////////// transitions

    private void StartMoveToAngle()
    {
        // Demarrage de MoveHand
        m_State = State.MoveToAngle;
        m_TutoMoveHand = new TutoMoveHandAnim();
        // On prend en compte le fait que ce soit le Centre Card qui est drive par le clic
        SetMoveToCardParams(ref m_TutoMoveHand, GetAnglePos(), GetAnglePos(), 0.333f);
        m_TutoMoveHand.m_MvtPhase2Duration = 1f;
        m_TutoMoveHand.StartAction();
    }

    private void StartClickAngle()
    {
        // Demarrage de ClickHand
        m_State = State.Click;
        m_TutoClickHand = new TutoClickHandAnim();
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos());
        m_TutoClickHand.StartAction();
    }

    private void StartDragAngle()
    {
        // Demarrage de MoveHand
        m_State = State.DragAngle;
        // The drag uses its own field, m_TutoDragHand, whose trail AbortAll also destroys.
        m_TutoDragHand = new TutoMoveHandAnim();
        SetDragAndDropParams(ref m_TutoDragHand, GetAnglePos(), GetAngleDragPos(), true, 0.333f);
        m_TutoDragHand.StartAction();
    }

    private void StartFadeIn()
    {
        // Demarrage du Fade
        m_State = State.FadeIn;
        m_TutoFadeHand = new TutoFadePointingAnim(false);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetAnglePos();
        m_TutoFadeHand.StartAction();
    }

    private void StartFadeOut()
    {
        // Demarrage du Fade
        m_State = State.FadeOut;
        m_TutoFadeHand = new TutoFadePointingAnim(true);
        m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.5f;
        m_TutoFadeHand.m_FadeDuration = 0.5f;
        m_TutoFadeHand.m_StartPos = GetAngleDragPos();
        // By default the fade starts where the drag ended, with 0.5 waits. After a tap pass with
        // nothing selected, it starts at the angle with 0.25 waits instead.
        if (!IsIntersectSelected() && !m_IsAngleSelected)
        {
            m_TutoFadeHand.m_WaitBeforeFadeDuration = 0.25f;
            m_TutoFadeHand.m_FadeDuration = 0.25f;
            m_TutoFadeHand.m_StartPos = GetAnglePos();

        }
        m_TutoFadeHand.StartAction();
    }

    private void StartHidden()
    {
        m_State = State.Hidden;
        // Hidden draws no helper, so the hand disappears until Update_LL sees m_HiddenDuration
        // elapse and starts the second fade-in.
        m_HiddenStartTime = Time.time;
    }

    private void StartTextHelp1()
    {
        StartTextHelp(GetAnglePos(), true);
        m_State = State.TextHelp1;
    }

    private void StartTextHelp2()
    {
        StartTextHelp(GetAnglePos(), true);
        m_State = State.TextHelp2;
    }

    override protected void SetInGameMode()
    {
        if (!m_CanBeInterrupted)
        {
            // On a ajoute des blocages pour empecher le tuto de s'arreter
            // A chaque phase IN GAME du tuto on bloque le contexte et on deblocke a la fin
            if (m_ActSablier != null)
                m_ActSablier.Abort();
            // Closes the two-line context that StartSelectIntersect opened in this mode.
            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
        }
        base.SetInGameMode();
        m_State = State.InGame;
        // Cleared so the next run starts again with the tap pass.
        m_IsAngleSelected = false;
    }
    override protected void AbortAll()
    {
        // In Intro nothing has started, so the call returns without ending anything. Otherwise
        // every helper still referenced is ended, the drag hand also loses its trail, and the
        // state drops to InGame.
        if (m_State == State.Intro)
            return;
        base.AbortAll();
        if (m_TutoFadeHand != null) m_TutoFadeHand.EndAction();
        if (m_TutoDragHand != null) { m_TutoDragHand.EndAction(); m_TutoDragHand.DestroyTrail(); }
        if (m_TutoMoveHand != null) m_TutoMoveHand.EndAction();
        if (m_TutoClickHand != null) m_TutoClickHand.EndAction();
        m_State = State.InGame;
    }

    //////////////////////////

    private void StartSelectIntersect()
    {
        // Demarrage de ClickHand
        m_State = State.SelectIntersect;
        // l'angle est forced
        m_TutoClickHand = new TutoClickHandAnim();
        // The tap is aimed at the angle's midpoint, not at its vertex.
        SetSimpleTapParams(ref m_TutoClickHand, GetAnglePos());
        m_TutoClickHand.StartAction();
        // On bloque le toggle context
        // si on est en mode non abortable
        if (!m_CanBeInterrupted)
        {
            // One line is looked up through the vertex along each segment, and the new context
            // holds both.
            EltCargoLine l_CL1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Angle.m_Pnt, m_Angle.m_Seg1);
            EltCargoLine l_CL2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Angle.m_Pnt, m_Angle.m_Seg2);
            CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { l_CL1, l_CL2 });
            // The sablier is kept in m_ActSablier so SetInGameMode can abort it when the run ends.
            m_ActSablier = new ActionSablier(m_Angle);
            m_ActSablier.m_ForceDisplay = true;
            LvInst.m_Inst.m_ActMgr.Add(m_ActSablier);
        }
    }

    private bool IsIntersectSelected()
    {
        // Anti bug : force le clic sur l'angle en mode forcé
        if (!m_CanBeInterrupted) return false;
        if (m_Angle != null)
            return EltBase.EltListComparaison(true, CbMgr.m_Inst.m_ContextMgr.m_LEltFiltre, new EltBase[] { m_Angle });
        return false;
    }

    override public bool Update_LL()
    {
        if (!base.Update_LL()) return false;

        switch (m_State)
        {
            case State.Intro:
                if (Time.time > m_StartTime + m_DelayIntro)
                {
                    // Resetting here keeps a run started from Intro on the tap pass. A refused
                    // check leaves the state at Intro, so it is retried on every later frame.
                    m_IsAngleSelected = false;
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
                    // The drag pass is chosen when the angle is already selected or this is the
                    // second pass. Interruptible mode skips the text phases in both branches.
                    if (IsIntersectSelected() || m_IsAngleSelected)
                    {
                        if (m_CanBeInterrupted)
                            StartDragAngle();
                        else
                            StartTextHelp2();
                    }
                    else
                    if (m_CanBeInterrupted)
                        StartSelectIntersect();
                    else
                        StartTextHelp1();
                }
                break;

            case State.TextHelp1:
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartSelectIntersect();
                break;

            // After the tap, the short fade-out follows directly; the drag comes only in the next
            // pass.
            case State.SelectIntersect:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartFadeOut();
                }
                break;

            case State.Hidden:
                if (Time.time - m_HiddenStartTime > m_HiddenDuration)
                    StartFadeIn();
                break;

            case State.TextHelp2:
                if (Time.time - m_TextStartTime > m_TextDisplayDuration)
                    StartDragAngle();
                break;


            case State.MoveToAngle:
                if (!m_TutoMoveHand.Update_LL())
                {
                    m_TutoMoveHand.EndAction();
                    m_TutoMoveHand = null;
                    StartDragAngle();
                }
                break;

            case State.Click:
                if (!m_TutoClickHand.Update_LL())
                {
                    m_TutoClickHand.EndAction();
                    m_TutoClickHand = null;
                    StartDragAngle();
                }
                break;

            // While the drag helper still runs in non-interruptible mode, each frame feeds a drag
            // move at the hand texture's position. That position is offset by 40 times the
            // horizontal zoom on both axes, so a zoom of 1.5 gives an offset of (60, 60).
            case State.DragAngle:
                if (!m_TutoDragHand.Update_LL())
                {
                    m_TutoDragHand.EndAction();
                    StartFadeOut();
                }
                else
                if (!m_CanBeInterrupted)
                {
                    // Ca fait un peu bizard mais on passe par la queue du drag and drop
                    // pour simuler les move sur l'autre branche
                    float l_Step = 40 * GUIUtil.GetZoomScreen().x;
                    Vector2 l_AddToPos = new Vector2(l_Step, l_Step);
                    Vector2 l_CurrentMousePos;
                    l_CurrentMousePos = m_TutoDragHand.m_CurrentActionShowTexture.m_Pos + l_AddToPos;
                    AddInputDragMove(l_CurrentMousePos);
                }
                break;

            // The first fade-out flags the drag pass and pauses in Hidden; the second returns to
            // the idle wait.
            case State.FadeOut:
                if (!m_TutoFadeHand.Update_LL())
                {
                    m_TutoFadeHand.EndAction();
                    m_TutoFadeHand = null;
                    // On repete l'operation sur l'autre branche
                    if (!m_IsAngleSelected)
                    {
                        m_IsAngleSelected = true;
                        StartHidden();
                    }
                    else
                        SetInGameMode();
                }
                break;

            case State.InGame:
                // Rechecks at most once per m_DelayBeforeNextAction, resetting the timer before
                // each check.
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

        // Hidden, Intro and InGame draw no helper, so only the base output shows during the pause
        // and between runs.
        switch (m_State)
        {
            case State.TextHelp1:
                FontMgr.GUILabel(m_RLabel1, "Tuto.AngleOpp1", 3, TextAnchor.MiddleCenter, true);
                m_TutoMoveHand.OnGUI();
                break;

            case State.TextHelp2:
                FontMgr.GUILabel(m_RLabel2, "Tuto.AngleOpp2", 3, TextAnchor.MiddleCenter, true);
                m_TutoMoveHand.OnGUI();
                break;

            case State.MoveToAngle:
                m_TutoMoveHand.OnGUI();
                break;

            case State.SelectIntersect:
            case State.Click:
                m_TutoClickHand.OnGUI();
                break;

            // The drag is drawn from m_TutoDragHand, the field StartDragAngle fills, not from
            // m_TutoMoveHand.
            case State.DragAngle:
                m_TutoDragHand.OnGUI();
                break;

            case State.FadeIn:
            case State.FadeOut:
                m_TutoFadeHand.OnGUI();
                break;
        }
        return true;
    }
}
