/*
 * Runs a scripted tutorial as an action. Starting it fades in a cinematic overlay and a banner,
 * blocks the player's input and adds a close button. Derived classes use the protected helpers to
 * set up hand animations and to feed synthetic clicks, drags and input events into the game's
 * input manager. The close button, or a key press or zoom change once m_CanBeInterrupted is true,
 * calls AbortAll, whose SetInGameMode restores input and ends the hand animations. TestBravo later
 * shows a bravo text and sends the tutorial's badges to the Polydex. StartAction must run first,
 * because m_ActionGUI is only created there and Update_LL and OnGUI use it.
 */
using UnityEngine;
using System.Collections.Generic;

//---------------------------------------------------------------------------------------------------
public class TutoControl : ActionBase
{
    //---------------------------------------------------------------------------------------------------
    public bool CanBeInterrupted()
    {
        return m_CanBeInterrupted;
    }

    /// <summary>
    /// False while the tutorial is blocked and true after StopTutoBlockedMode. Update_LL (key and
    /// zoom aborts), the hold delegate in StartGUIFadeIn, TestBravo and SetInGameMode all read it.
    /// </summary>
    protected bool m_CanBeInterrupted = true;

    /// <summary>
    /// Only read in ComputeCanDoAction, where it is compared with the new result to decide whether
    /// SetRules(true) runs.
    /// </summary>
    protected bool m_CanDoAction = false;

    /// <summary>
    /// Cleared by SetEnabled(false); while it is false, ComputeCanDoAction always returns false.
    /// </summary>
    protected bool m_IsEnabled = true;

    protected int m_CurrentObjId = -1;

    /// <summary>
    /// Set to Time.time in StartAction and again each time SetInGameMode runs.
    /// </summary>
    protected float m_StartTime;

    /// <summary>
    /// Fade length for the overlay textures. m_Duration is the hold length, large enough that in
    /// practice the hold step ends through the delegate in StartGUIFadeIn.
    /// </summary>
    private static float m_FadeDuration = 0.5f;
    private static float m_Duration = 9999f;

    protected float m_DelayBeforeNextAction = 3.0f;

    /// <summary>
    /// Evaluated once, at construction, from the screen size at that moment; on a 1920x1080 screen
    /// it gives (1720, 860).
    /// </summary>
    protected Vector2 m_HandStartPos = new Vector2(Screen.width - 200, Screen.height - 220);

    protected TutoClickHandAnim m_TutoClickHand;
    protected TutoObjectiveAnim m_TutoObjective;

    protected TutoFadePointingAnim m_TutoFadeHand;
    protected TutoMoveHandAnim m_TutoMoveHand;
    protected TutoMoveHandAnim m_TutoDragHand;

    protected EltShapeBase m_CreatedShape = null;

    protected float m_DelayIntro = 2.5f;

    protected Vector2 m_ObjectivePos = new Vector2(412, 100);

    /// <summary>
    /// Holds the overlay steps built by StartGUIFadeIn and StartGUIFadeOut. It is null until
    /// StartAction, and Update_LL and OnGUI dereference it without a check.
    /// </summary>
    private ActionSerie m_ActionGUI = null;

    // Badge

    Texture2D m_TexBanner = null;
    Texture2D m_TexCinematic = null;
    /// <summary>
    /// Screen rect of the "Tuto.NewPower" label drawn by OnGUI.
    /// </summary>
    Rect m_RectNewPowerLabel;
    /// <summary>
    /// Length of the first fade-out step, during which both textures stay at full value before they
    /// fade.
    /// </summary>
    private static float m_BadgeMoveDuration = 0.333f;
    /// <summary>
    /// Top-centred banner position in reference-screen units, computed in StartGUIFadeIn.
    /// </summary>
    private Vector2 m_BannerPos = Vector2.zero;
    private Vector2 m_BadgeRatio = new Vector2(0.5f, 0.5f);

    protected float m_TextDisplayDuration = 2.0f;
    protected float m_TextStartTime;

    protected Button m_BtCloseTuto;

    private bool m_StartOnce = false;

    /// <summary>
    /// Set by TestBravo so the bravo text and badge flight run only once.
    /// </summary>
    public bool m_ShowBravo = false;
    private Rect m_RctBravo = new Rect(0,0,0,0);

    /// <summary>
    /// Kept so TestBravo can abort the "your turn" text if it is still running.
    /// </summary>
    private ActionShowText m_ActTextYourTurn = null;

    /// <summary>
    /// Builds m_ActionGUI as four groups in order: fade in, hold, then the two fade-out groups from
    /// StartGUIFadeOut. It then starts the series.
    /// </summary>
    private void StartGUIFadeIn()
    {
        m_ActionGUI = new ActionSerie();
        float TextWidth = 300;
        // Label x is half the reference width minus 0.46 of the text width, which puts the label 6
        // units right of true centre. With a reference width of 1024: 512 - 138 = 374.
        m_RectNewPowerLabel = GUIUtil.AdaptToScreenR(new Rect(GUIUtil.RefScreen.x * 0.5f - TextWidth * 0.46f, 42f, TextWidth, 70f), false);

        m_TexBanner = Resources.Load<Texture2D>("Images/Tutorial/banner");
        m_TexCinematic = Resources.Load<Texture2D>("Images/Tutorial/cinematic");

        // Centres the banner horizontally. With a reference width of 1024 and a 400-wide banner, x
        // = 512 - 200 = 312.
        m_BannerPos = new Vector2(GUIUtil.RefScreen.x * 0.5f - m_TexBanner.width * 0.5f, 0);

        ActionParallel ap1 = new ActionParallel();

        // Both textures go from 0 to 1 over m_FadeDuration here. The hold uses 1 to 1 and the last
        // fade-out group uses 1 to 0.
        ActionShowTexture at1_1 = new ActionShowTexture(Vector2.zero, new Vector2(2f, 2f), 0, 1, m_TexCinematic, m_FadeDuration);
        ActionShowTexture at1_2 = new ActionShowTexture(m_BannerPos, Vector2.one, 0, 1, m_TexBanner, m_FadeDuration);
        ap1.AddAction(at1_1);
        ap1.AddAction(at1_2);
        m_ActionGUI.AddAction(ap1);

        ActionParallel ap2 = new ActionParallel();
        // Hold group: both textures stay at 1 for m_Duration, so this group lasts until adEnd
        // aborts it.
        ActionShowTexture at2_1 = new ActionShowTexture(Vector2.zero, new Vector2(2f, 2f), 1, 1, m_TexCinematic, m_Duration);
        ActionShowTexture at2_2 = new ActionShowTexture(m_BannerPos, Vector2.one, 1, 1, m_TexBanner, m_Duration);
        ap2.AddAction(at2_1);
        ap2.AddAction(at2_2);


        ActionDelegate adEnd = new ActionDelegate();

        // While the tutorial is blocked, the delegate returns true and does not abort anything.
        // Once m_CanBeInterrupted is true, it calls SpecialAbort on the hold group and returns
        // false, letting the fade-out groups follow.
        adEnd.DoActionEvent +=
          delegate()
          {
              if (m_CanBeInterrupted)
              {
                  ap2.SpecialAbort();
              }

              return !m_CanBeInterrupted;
          };

        ap2.AddAction(adEnd);

        m_ActionGUI.AddAction(ap2);

        // The fade-out groups are appended before StartAction, so the whole series exists when it
        // starts.
        StartGUIFadeOut();
        m_ActionGUI.StartAction();
    }

    private void StartGUIFadeOut()
    {
        ActionParallel ap1 = new ActionParallel();
        ActionShowTexture at1_1 = new ActionShowTexture(Vector2.zero, new Vector2(2f, 2f), 1, 1, m_TexCinematic, m_BadgeMoveDuration);
        ActionShowTexture at1_2 = new ActionShowTexture(m_BannerPos, Vector2.one, 1, 1, m_TexBanner, m_BadgeMoveDuration);
        ap1.AddAction(at1_1);
        ap1.AddAction(at1_2);
        m_ActionGUI.AddAction(ap1);

        ActionParallel ap2 = new ActionParallel();
        ActionShowTexture at2_1 = new ActionShowTexture(Vector2.zero, new Vector2(2f, 2f), 1, 0, m_TexCinematic, m_FadeDuration);
        ActionShowTexture at2_2 = new ActionShowTexture(m_BannerPos, Vector2.one, 1, 0, m_TexBanner, m_FadeDuration);
        ap2.AddAction(at2_1);
        ap2.AddAction(at2_2);
        m_ActionGUI.AddAction(ap2);
    }


    //---------------------------------------------------------------------------------------------------

    public override void StartAction()
    {
        base.StartAction();
        // Clears the node list that AddInputEvent keeps growing, so events from an earlier run are
        // not passed to NewEvent again.
        m_LNode.Clear();
        // The replay value stays "Inst.Stop" while the tutorial runs; StopTutoBlockedMode switches
        // it to "Inst.Replay".
        LvInst.m_Inst.m_RePlayValue = "Inst.Stop";

        StartGUIFadeIn();

        // The base hook is empty; derived classes can use it to switch rules off for the demo.
        SetRules(false);

        // Replaces the 2.5 default with 0.5 + 0.5 = 1.0 second.
        m_DelayIntro = m_FadeDuration + 0.5f;
        m_StartTime = Time.time;

        // Blocks input and sets m_CanBeInterrupted to false, which keeps the hold delegate from
        // aborting the hold.
        StartTutoBlockedMode();


        // close button

        {
            Vector2 pos = new Vector2(1.0f, 0.01f);
            Texture2D btTex = (Texture2D)Resources.Load("Images/Buttons/BtnStop");
            Rect rct = new Rect(pos.x, pos.y, btTex.width, btTex.height);

            m_BtCloseTuto = new Button("CloseTuto", pos, new Vector2(btTex.width, btTex.height), btTex);
            // Offsets the button by half its width left and half its height, measured from the
            // (1.0, 0.01) position given above.
            m_BtCloseTuto.PixelInset = new Vector2(-btTex.width * 0.5f, btTex.height * 0.5f);
            // The close button works even while blocked, because AbortAll runs SetInGameMode
            // without checking m_CanBeInterrupted.
            m_BtCloseTuto.InputUp +=
            delegate()
            {
                GOMusicMgr.PlayClip2D("Sounds/Menu/Click_BACK", 1);
                AbortAll();
            };

            ButtonMgr.Instance.AddButton(m_BtCloseTuto, "");
        }

        // Replay is hidden during the tutorial; StopTutoBlockedMode shows it again through
        // ActionButtonAppears.
        Button btReplay = ButtonMgr.Instance.GetButton("Replay");
        if (btReplay != null)
        {
            btReplay.IsVisible = false;
        }
    }

    ActionParallel m_ap2 = new ActionParallel();


    /// <summary>
    /// Disabling also ends the action at once; enabling only sets the flag.
    /// </summary>
    public virtual void SetEnabled(bool _Enabled)
    {
        m_IsEnabled = _Enabled;
        if(!_Enabled)
        {
            EndAction();
        }
    }

    //---------------------------------------------------------------------------------------------------


    protected virtual Vector2 GetHandStartPos()
    {
        return m_HandStartPos;
    }

    /// <summary>
    /// Empty in the base. Called with false at start and with true from ComputeCanDoAction.
    /// </summary>
    protected virtual void SetRules(bool _enabled)
    {
       
    }

    //---------------------------------------------------------------------------------------------------

    protected bool ComputeCanDoAction()
    {
        // True only when the tutorial is enabled, the level is not won, FindTargetForAction finds
        // nothing blocking and the Polydex is closed.
        bool can = m_IsEnabled &&
            LvInst.m_Inst.m_State != LvInst.State.Won &&
            FindTargetForAction() &&
            !LvInst.m_Inst.GetPolydex().IsOpened();

        // SetRules(true) runs only when the stored m_CanDoAction is true and the new result is
        // false. This method does not store the result.
        if (m_CanDoAction != can)
        {
            if (!can)
            {
                SetRules(true);
            }
        }

        return can;
    }

    //---------------------------------------------------------------------------------------------------

    protected List<CbInputMgr.CbNode> m_LNode = new List<CbInputMgr.CbNode>();



    public void TestBravo()
    {
        // Runs only once, only when no goal or tuto display is pending and only after blocked mode
        // has ended.
        if (!m_ShowBravo && !FindTargetForAction() && CanBeInterrupted() )
        {
            if (m_ActTextYourTurn != null)
            {
                m_ActTextYourTurn.Abort();
            }

            m_ShowBravo = true;
            // Horizontally centred, three quarters down: on a 1024x768 standard screen this is
            // (512, 576).
            Vector2 pos = new Vector2(ScreenMgr.ScreenStandard.width / 2.0f, (ScreenMgr.ScreenStandard.height / 4.0f) * 3);
            ActionShowText showText = new ActionShowText(pos, 5, TextMgr.Get("Tuto.Bravo"), 1.0f, Color.white);
            LvInst.m_Inst.m_ActMgr.Add(showText);

            if (LvInst.m_Inst.m_HpMgr.m_BtHpOpCl != null)
            {
                LvInst.m_Inst.m_HpMgr.m_BtHpOpCl.m_Activated = true;
            }

            // The tutorial name comes from the current chapter using the current level's ID, and
            // that name selects the badge list.
            string TutoName = ChapterMgr.m_Inst.m_CurrentChapter.GetTutoName(StatusMgr.m_Inst.m_CurrentLevelStat.m_ID);

            List<TutoBk.BadgeInfo> badges = TutoBk.GetBadgeInfo(TutoName);

            ActionParallel apMove = new ActionParallel();
            // Each badge gets its own series inside one parallel group. Badge 0 starts at once,
            // and every later badge waits 1.2 s. The waits are not cumulative, so with three
            // badges, badges 1 and 2 both start at 1.2 s.
            for(int i = 0; i < badges.Count; ++i)
            {
                ActionSerie seriMove = new ActionSerie();
                if (i > 0)
                {
                    ActionWait aw = new ActionWait(1.0f + 0.2f );
                    seriMove.AddAction(aw);
                }

                TutoBk.BadgeInfo bi = badges[i];
                ActionBadgeToPolydex aShowBadge = new ActionBadgeToPolydex(bi, i);
                seriMove.AddAction(aShowBadge);
                apMove.AddAction(seriMove);

                // Every badge of the tutorial is registered as focused in the Polydex.
                LvInst.m_Inst.GetPolydex().AddFocusedBadge(bi);
            }

            // The badge flight goes to the separate badge action manager, not to m_ActMgr.
            LvInst.m_Inst.m_ActionMgrBadge.Add(apMove);
        }
    }


    /// <summary>
    /// Returns false while m_ActMgr holds any ActionShowGoal or ActionShowTuto, searched
    /// recursively. Derived classes can override it to add their own targets.
    /// </summary>
    protected virtual bool FindTargetForAction()
    {
       List<ActionBase> la = LvInst.m_Inst.m_ActMgr.GetActionsOfTypeRecursive(typeof(ActionShowGoal));
        if (la.Count > 0)
            return false;

       List<ActionBase> la2 = LvInst.m_Inst.m_ActMgr.GetActionsOfTypeRecursive(typeof(ActionShowTuto));
       if (la2.Count > 0)
           return false;

        return true;
    }
    /// <summary>
    /// Pointing move: idle 0.16666 s, then the move, then idle 0.25 s. m_TimeEnd is the sum, which
    /// is 0.74996 s with the default move. Every helper below fills m_TimeEnd the same way.
    /// </summary>
    protected void SetMoveToCardParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos, float _MoveDuration = 0.333f)
    {
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_EndPos = _EndPos;
        _HandAnim.m_HandState = TutoShowTexture.HandState.Point;
        _HandAnim.m_IdlePhase1Duration = 0.16666f;
        _HandAnim.m_MvtPhase2Duration = _MoveDuration;
        _HandAnim.m_IdlePhase3Duration = 0.25f;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_HasSwipeTrail = false;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetDoubleTapParams(ref TutoClickHandAnim _HandAnim, Vector2 _Pos)
    {
        // Double-tap at _Pos; SetSimpleTapParams differs only in leaving the double-click option
        // off.
        _HandAnim.m_ClickPos = _Pos;
        _HandAnim.m_OptionDoubleClick = true;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetSimpleTapParams(ref TutoClickHandAnim _HandAnim, Vector2 _Pos)
    {
        _HandAnim.m_ClickPos = _Pos;
        _HandAnim.m_OptionDoubleClick = false;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetPinchParams(ref TutoMoveHandAnim _HandAnim, bool _IsPinchIn, Vector2 _StartPos, float _Duration = 0.333f)
    {
        // Start and end are the same, so the hand does not travel. The whole duration is the pinch
        // gesture, in or out as chosen.
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_EndPos = _StartPos;
        _HandAnim.m_HandState = _IsPinchIn ? TutoShowTexture.HandState.PinchIn : TutoShowTexture.HandState.PinchOut;
        _HandAnim.m_IdlePhase1Duration = 0;
        _HandAnim.m_MvtPhase2Duration = _Duration;
        _HandAnim.m_IdlePhase3Duration = 0;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_HasSwipeTrail = false;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetSwipeParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos)
    {
        // Fast drag with trail and move sound: 0 + 0.05 + 0.075 = 0.125 s in all.
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_EndPos = _EndPos;
        _HandAnim.m_HandState = TutoShowTexture.HandState.Drag;
        _HandAnim.m_IdlePhase1Duration = 0;
        _HandAnim.m_MvtPhase2Duration = 0.05f;
        _HandAnim.m_IdlePhase3Duration = 0.075f;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_SoundName = "Std/Sound/Move";
        _HandAnim.m_HasSwipeTrail = true;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetDragAndDropParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos, bool _DoIdlePhase = true, float _MoveDuration = 0.333f, Texture2D _CardTex = null)
    {
        // Same as the full overload with no card offset.
        SetDragAndDropParams(ref _HandAnim, _StartPos, _EndPos, _DoIdlePhase, _MoveDuration, _CardTex, Vector2.zero);
    }

    protected void SetDragAndDropParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _EndPos, bool _DoIdlePhase, float _MoveDuration, Texture2D _CardTex, Vector2 _CardOffset)
    {
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_EndPos = _EndPos;
        _HandAnim.m_HandState = TutoShowTexture.HandState.Drag;
        if (_DoIdlePhase)
        {
            // Both idle phases are 0.333 s unless start equals end, where they are 0. With the
            // default 0.333 s move, a real drag lasts 0.999 s and a drag in place lasts 0.333 s.
            _HandAnim.m_IdlePhase1Duration = _HandAnim.m_IdlePhase3Duration = (_StartPos == _EndPos) ? 0 : 0.333f;
        }
        else
        {
            _HandAnim.m_IdlePhase1Duration = _HandAnim.m_IdlePhase3Duration = 0;
        }
        _HandAnim.m_MvtPhase2Duration = _MoveDuration;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_TexCard = _CardTex;
        _HandAnim.m_TexOffsetPos = _CardOffset;
        _HandAnim.m_SoundName = "Sons/SndEff_Tuto_drag";
        _HandAnim.m_HasSwipeTrail = true;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetDragAndDropCircleParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _CenterPos,
                                              float _Radius, float _Angle)
    {
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_CenterPos = _CenterPos;
        _HandAnim.m_CircleRadius = _Radius;
        _HandAnim.m_CircleAngle = _Angle;
        _HandAnim.m_HandState = TutoShowTexture.HandState.Drag;
        _HandAnim.m_IdlePhase1Duration = 0.1666f;
        _HandAnim.m_MvtPhase2Duration = 0.1f;
        _HandAnim.m_IdlePhase3Duration = 0.01666f;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_TexCard = null;
        _HandAnim.m_TexOffsetPos = Vector2.zero;
        _HandAnim.m_SoundName = "Sons/SndEff_Tuto_drag";

        // The end point lies on the circle at _Angle, with y subtracted. For centre (100,100),
        // radius 50 and angle π/2, the end is (100, 50).
        _HandAnim.m_EndPos.x = _HandAnim.m_CenterPos.x + Mathf.Cos(_Angle) * _Radius;
        _HandAnim.m_EndPos.y = _HandAnim.m_CenterPos.y - Mathf.Sin(_Angle) * _Radius;
    }

    //---------------------------------------------------------------------------------------------------

    protected void SetDragAndDropFullCircleParams(ref TutoMoveHandAnim _HandAnim, Vector2 _StartPos, Vector2 _CenterPos,
                                              float _Radius, float _Angle = Mathf.PI, float _StartAngle = 0)
    {
        _HandAnim.m_StartPos = _StartPos;
        _HandAnim.m_CenterPos = _CenterPos;
        _HandAnim.m_CircleRadius = _Radius;
        _HandAnim.m_CircleAngle = _Angle;
        _HandAnim.m_StartAngle = _StartAngle;
        _HandAnim.m_HandState = TutoShowTexture.HandState.Drag;
        _HandAnim.m_IdlePhase1Duration = 0.1666f;
        _HandAnim.m_MvtPhase2Duration = 2.5f;
        _HandAnim.m_IdlePhase3Duration = 0.01666f;
        _HandAnim.m_TimeEnd = _HandAnim.m_IdlePhase1Duration + _HandAnim.m_MvtPhase2Duration + _HandAnim.m_IdlePhase3Duration;
        _HandAnim.m_TexCard = null;
        _HandAnim.m_TexOffsetPos = Vector2.zero;
        _HandAnim.m_SoundName = "Sons/SndEff_Tuto_drag";
        _HandAnim.m_HasSwipeTrail = true;

        // The end angle is twice _Angle plus the start angle. With the default _Angle π the hand
        // ends where it started: centre (0,0), radius 10 and start 0 give (10, 0). The movement
        // phase lasts 2.5 s.
        float angle = 2.0f * _Angle + _HandAnim.m_StartAngle;
        _HandAnim.m_EndPos = new Vector2(_CenterPos.x + Mathf.Cos(angle) * _Radius, _CenterPos.y - Mathf.Sin(angle) * _Radius);
    }

    //---------------------------------------------------------------------------------------------------
    protected virtual void StartTutoBlockedMode()
    {
        // Each input switched off below is switched back on in StopTutoBlockedMode.
        m_CanBeInterrupted = false;

        // Desactivate touch pen
        TouchPenMgr.Instance.SetActive(false);

        // Desactivate input on grid
        LvInst.m_Inst.m_InputShapeMgr.m_IsActive = false;

        // Desactivate game manager input
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;

        // Desactivate zoom
        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = false;


        // Hide Polydex bt

        ScBase.m_ScBaseInst.SetActivePolydexBtOpen(false);
    }

    //---------------------------------------------------------------------------------------------------

    protected virtual void StopTutoBlockedMode()
    {

        // Besides undoing StartTutoBlockedMode, this cancels any drag, resets shape properties and
        // swaps the close button for Replay.
        m_CanBeInterrupted = true;

        // Restore touch pen
        TouchPenMgr.Instance.SetActive(true);

        // Restore input on grid
        LvInst.m_Inst.m_InputShapeMgr.m_IsActive = true;

        // Restore game manager input
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;

        // Restore zoom
        MouseUtil.m_ZoomControl = true;
        MouseUtil.m_MoveControl = true;
        MouseUtil.Inst.CancelDrag();

        // Restore Graph settings 
        LvInst.m_Inst.m_ELtGraphMgr.InitShapeProperties();

        // restore Polydex Bt open

        ScBase.m_ScBaseInst.SetActivePolydexBtOpen(true);

        m_ap2.Abort();

        Button btReplay = ButtonMgr.Instance.GetButton("Replay");
        btReplay.IsVisible = true;
        // Replay is visible but at zero scale, so it shows nothing until ActionButtonAppears runs
        // after the close button disappears.
        ButtonMgr.Instance.GetButton("Replay").Scale = Vector2.zero;

        ActionSerie btAction = new ActionSerie();
        btAction.AddAction(new ActionButtonDisappears(m_BtCloseTuto, true));
        btAction.AddAction(new ActionButtonAppears(btReplay));

        LvInst.m_Inst.m_RePlayValue = "Inst.Replay";

        LvInst.m_Inst.m_ActMgr.Add(btAction);

        // Removes the shape the demo created, if any, and cancels the current context so the
        // player starts from a clear state.
        if (m_CreatedShape != null)
        {
            LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_CreatedShape, false);
        }
        CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
    }

    //---------------------------------------------------------------------------------------------------
    public void ForceInGameMode()
    {
        // Public entry to SetInGameMode for code outside the class hierarchy.
        SetInGameMode();
    }
    //---------------------------------------------------------------------------------------------------
    protected virtual void SetInGameMode()
    {
        m_StartTime = Time.time;
        // The full switch to play happens only while still blocked: "your turn" text, unblocking,
        // cancelling the context and morph actions, aborting every ActCbSelectBase action and
        // adding the level badge. A later call only resets m_StartTime and ends the hands.
        if (!m_CanBeInterrupted)
        {

            Vector2 pos = new Vector2(ScreenMgr.ScreenStandard.width / 2.0f, ScreenMgr.ScreenStandard.height / 2.0f);
            m_ActTextYourTurn = new ActionShowText(pos, 5, TextMgr.Get("Tuto.YourTurn"), 1.0f, Color.white);
            LvInst.m_Inst.m_ActMgr.Add(m_ActTextYourTurn);

            StopTutoBlockedMode();
            CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
            CbDefBk.AbortAllMorphAction();

            List<ActCbSelectBase> l = new List<ActCbSelectBase>();
            l = LvInst.m_Inst.m_ActMgr.GetLActFromType<ActCbSelectBase>();

            for (int i = 0; i < l.Count; i++)
            {
                l[i].Abort();
            }

            if (LvInst.m_Inst != null && LvInst.m_Inst.GetPolydex() != null)
            {
                LvInst.m_Inst.GetPolydex().AddCrtLevelBadge();
            }
        }

        // Hand animations and their trails are ended on every call, whether or not the tutorial
        // was still blocked.
        if (m_TutoFadeHand != null)
        {
            m_TutoFadeHand.EndAction();
        }

        if (m_TutoMoveHand != null)
        {
            m_TutoMoveHand.EndAction();
        }

        if (m_TutoDragHand != null)
        {
            m_TutoDragHand.EndAction();
        }

        if (m_TutoClickHand != null)
        {
            m_TutoClickHand.EndAction();
        }

        AbortHandTrail();
    }

    //---------------------------------------------------------------------------------------------------

    protected virtual void AbortAll()
    {
        // Virtual so derived tutorials can add their own cleanup around SetInGameMode.
        SetInGameMode();
    }

    //---------------------------------------------------------------------------------------------------

    protected void AbortHandTrail()
    {
        // The keep flag is cleared before DestroyTrail on both move and drag hands.
        if (m_TutoMoveHand != null)
        {
            m_TutoMoveHand.m_KeepCreatedSwipeTrail = false;
            m_TutoMoveHand.DestroyTrail();
        }

        if (m_TutoDragHand != null)
        {
            m_TutoDragHand.m_KeepCreatedSwipeTrail = false;
            m_TutoDragHand.DestroyTrail();
        }
    }

    //---------------------------------------------------------------------------------------------------
    public override bool Update_LL()
    {
        // The GUI series is advanced here. Key presses and zoom changes only abort once the
        // tutorial is interruptible.
        m_ActionGUI.Update_LL();

        if (m_CanBeInterrupted)
        {
            if (Input.anyKey || MouseUtil.ZoomFactorHasChanged())
            {
                AbortAll();
            }
        }

        // lower the priority once the level is won
        return (LvInst.m_Inst.m_State != LvInst.State.Won);
    }

    //---------------------------------------------------------------------------------------------------
    public override bool OnGUI()
    {
        base.OnGUI();
        m_ActionGUI.OnGUI();

        // The "Tuto.NewPower" label is drawn only while the GUI series still has actions, and the
        // basic font style is restored afterwards.
        if (m_ActionGUI.GetNbAction() > 0)
        {
            FontMgr.SetStyle("Slappy");
            FontMgr.GUILabel(m_RectNewPowerLabel, "Tuto.NewPower", 0, TextAnchor.MiddleCenter);
            FontMgr.SetBasicStyle();
        }

        return true;
    }

    //---------------------------------------------------------------------------------------------------

    protected void StartFx(Vector2 _PosStart, Vector2 _PosEnd, int _Size, string _Text, float _Duration, float _Delay = 0)
    {
        ActionSerie aSeri = new ActionSerie();

        // Adds a wait before the text only when _Delay is positive, then moves the text from
        // _PosStart to _PosEnd in the "Slappy" font.
        if (_Delay > 0)
        {
            aSeri.AddAction(new ActionWait(_Delay));
        }

        ActionShowText aTxt = new ActionShowText(_PosStart, _PosEnd, _Size, _Text, _Duration, "Slappy");
        aSeri.AddAction(aTxt);

        LvInst.m_Inst.m_ActMgr.Add(aSeri);
    }

    //---------------------------------------------------------------------------------------------------

    protected void StartSelectedPointFx(int _FxId, bool _PlaySound = true)
    {
        // Needs m_TutoMoveHand set. The text rises from 40 to 80 units above the hand's path
        // midpoint: for (100,200) to (300,200), from (200,160) to (200,120).
        Vector2 pos = (m_TutoMoveHand.m_StartPos + m_TutoMoveHand.m_EndPos) * 0.5f;
        StartFx(pos - new Vector2(0, 40), pos - new Vector2(0, 80), 4, _FxId.ToString(), 1, 0.2f);
        // An ID of 4 still shows "4", but plays the b1 sound.
        if (_FxId == 4)
        {
            _FxId = 1;
        }

        if (_PlaySound)
        {
            GOMusicMgr.PlayClip2D("Sounds/PointSounds/b" + _FxId.ToString(), 1);
        }
    }

    //---------------------------------------------------------------------------------------------------

    protected void AddInputEvent(EltBase _Elt)
    {
        CbInputMgr.CbNode node = new CbInputMgr.CbNode();
        node.m_Elt = _Elt;
        node.m_time = Time.time;

        m_LNode.Add(node);
        LvInst.m_Inst.m_CbMgr.m_InputMgr.NewEvent(m_LNode);
    }

    //---------------------------------------------------------------------------------------------------

    protected void AddInputClick(Vector2 _Pos)
    {
        MouseUtil.Evt evt = new MouseUtil.Evt();
        evt.m_Type = MouseUtil.Type.ClicDown;
        evt.m_Time = Time.time;
        evt.m_RealPos = _Pos;
        evt.m_MousePos = GUIUtil.AdaptRealToScreen(evt.m_RealPos);
        evt.m_StartRealPos = evt.m_RealPos;

        LvInst.m_Inst.m_CbMgr.m_InputMgr.ComputeClicDown(evt);
    }

    //---------------------------------------------------------------------------------------------------

    protected void AddInputDragStart(Vector2 _Pos)
    {
        MouseUtil.Evt DragStartEvt = new MouseUtil.Evt();
        DragStartEvt.m_Type = MouseUtil.Type.DragStart;
        DragStartEvt.m_DragStartTime = Time.time;
        DragStartEvt.m_RealPos = _Pos;
        DragStartEvt.m_MousePos = GUIUtil.AdaptRealToScreen(DragStartEvt.m_RealPos);
        DragStartEvt.m_StartRealPos = DragStartEvt.m_RealPos;

        LvInst.m_Inst.m_CbMgr.m_InputMgr.DragStart(DragStartEvt);
    }

    //---------------------------------------------------------------------------------------------------

    protected void AddInputDragMove(Vector2 _Pos)
    {
        MouseUtil.Evt DragMoveEvt = new MouseUtil.Evt();
        DragMoveEvt.m_Type = MouseUtil.Type.DragMove;
        DragMoveEvt.m_MousePos = GUIUtil.AdaptToScreen(_Pos);
        DragMoveEvt.m_RealPos = GUIUtil.AdaptScreenToReal(DragMoveEvt.m_MousePos);

        LvInst.m_Inst.m_CbMgr.m_InputMgr.DragMove(DragMoveEvt);
    }

    //---------------------------------------------------------------------------------------------------

    protected void AddInputDragEnd(Vector2 _Pos)
    {
        MouseUtil.Evt DragEndEvt = new MouseUtil.Evt();
        DragEndEvt.m_Type = MouseUtil.Type.DragEnd;
        DragEndEvt.m_MousePos = GUIUtil.AdaptToScreen(_Pos);
        DragEndEvt.m_RealPos = GUIUtil.AdaptScreenToReal(DragEndEvt.m_MousePos);

        LvInst.m_Inst.m_CbMgr.m_InputMgr.DragEnd(DragEndEvt);
    }

    //---------------------------------------------------------------------------------------------------

    protected void AbortThunderLengthAction()
    {
        // Aborts every ActionThunderLength found recursively in m_ActMgr; AbortThunderAngleAction
        // does the same for ActionThunderAngle.
        List<ActionBase> l_tl = LvInst.m_Inst.m_ActMgr.GetActionsOfTypeRecursive(typeof(ActionThunderLength));
        foreach (ActionBase aB in l_tl)
        {
            ActionThunderLength aThunderLength = aB as ActionThunderLength;
            aThunderLength.Abort();
        }
    }

    //---------------------------------------------------------------------------------------------------

    protected void AbortThunderAngleAction()
    {
        List<ActionBase> l_tl = LvInst.m_Inst.m_ActMgr.GetActionsOfTypeRecursive(typeof(ActionThunderAngle));
        foreach (ActionBase aB in l_tl)
        {
            ActionThunderAngle a = aB as ActionThunderAngle;
            a.Abort();
        }
    }

    //---------------------------------------------------------------------------------------------------

    protected void StartTextHelp(Vector2 _HandPos, bool _DisplayHand = true)
    {
        // The hand is created on first use and then reused. Start and end are both _HandPos, so it
        // stays in place.
        m_TextStartTime = Time.time;

        if (_DisplayHand)
        {
            if (m_TutoMoveHand == null)
            {
                m_TutoMoveHand = new TutoMoveHandAnim();
            }

        SetMoveToCardParams(ref m_TutoMoveHand, _HandPos, _HandPos, 666);
        m_TutoMoveHand.StartAction();
        }
    }
}
