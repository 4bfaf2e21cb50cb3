/*
 * Runs one puzzle level scene, from setup and intro animation through play, the win screen and
 * leaving. ScStart loads the level's pto into a new LvInst, builds the shepherd, buttons and
 * popups, precomputes the win-slot layout, and queues the intro through GoalIntro and
 * InitBubbleGoal as action chains on the level's action manager. Each frame, ScUpdate,
 * ScFixedUpdate and ScOnGUI forward to LvInst and TutoMgr. OnLevelComplete records the stars and
 * starts the character win animation. Once the level state is Won and the set delays pass, the win
 * menu and next-level controls appear. SaveProgress persists results before every scene change
 * that follows a completed level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Scene controller for a single level; the engine calls the ScBase hooks overridden here.
/// </summary>
public class ScPlayLevel : ScBase {
    /// <summary>
    /// Controls the debug level label in ScOnGUI. At 0 no label is drawn in non-production builds.
    /// At 1 it is drawn only while the hint panel is open. Above 1 it is always drawn. The value is
    /// also the label's font size.
    /// </summary>
    public static int m_LevelNameSize = 1;
    /// <summary>
    /// Seconds after LvInst enters Won before DrawMenuWin starts; ScStart sets it to 0 when the
    /// simplified win menu is used.
    /// </summary>
    protected float m_WaitForEndOfLevel = 1.2f;
    /// <summary>
    /// Seconds after LvInst enters Won before ScUpdate creates the next-level controls; ScStart
    /// also sets it to 0 for the simplified win menu.
    /// </summary>
    protected float m_WaitForEndOfLevelButtons = 2.9f;
    private Rect m_RctWin = new Rect(0, 0, 0, 0);
    private Rect m_RctLoose = new Rect(0, 0, 0, 0);
    public TutoMgr m_TutoMgr;
    public Popup m_PopReStart;
    public Popup m_PopBack;
    public GameObject m_BtPolydex;
    public GameObject m_CamPopup;
    public GameObject m_UltraLaser;
    public string m_DebugTutoName = string.Empty;
    /// <summary>
    /// Duration in seconds of each slide-in in DrawMenuWinSlot, used both as an offset and as the
    /// divisor of the progress value.
    /// </summary>
    private float m_Tempo = 0.3f;
    /// <summary>
    /// Star i starts its slide (i + 1) times this many seconds after the win menu opens, so with
    /// 0.3 the stars start at 0.3, 0.6 and 0.9 s.
    /// </summary>
    private float m_DelayBetweenStars = 0.3f;
    /// <summary>
    /// Screen rectangles in reference-screen units, one per star, built in ScStart and read by
    /// index in DrawMenuWinSlot.
    /// </summary>
    private List<Rect> m_LRStarWin = new List<Rect>();
    private List<Rect> m_LRSlotWin = new List<Rect>();
    private List<Rect> m_LRLabelWin = new List<Rect>();
    /// <summary>
    /// Per-slot flag; a star's sound plays only while its entry is false, and the flag is then set
    /// so the sound plays once.
    /// </summary>
    private List<bool> m_IsStarSndPlayed = new List<bool>();
    private int m_NbStars = 3; // 3 si on veut ajouter une etoile grise a partir de LevelStatus;
    /// <summary>
    /// Filled by OnLevelComplete and read by DrawMenuWin, so the win menu must not be drawn before
    /// the level has been completed.
    /// </summary>
    private LevelResult m_LevelResult = new LevelResult();
    public MouseUtil m_Mouse;
    public Button m_BtNextLvlSame;
    public Button m_BtNextLvlEasier;
    public Button m_BtNextLvlHarder;
    public LevelStatus m_LevelStat;
    public Button m_BtReplayLevel;
    public Button m_BtUndoMove;
    public Button m_BtSwitchMode;
    protected Texture2D m_SwitchModeComboTex;
    protected Texture2D m_SwitchModeRuleTex;
    protected Texture2D m_TexReplayButtonUp;
    protected Texture2D m_TexReplayButtonDown;
    protected Texture2D m_TexPlayButtonUp;
    protected Texture2D m_TexPlayButtonDown;
    protected Rect m_RButtonReplay;
    protected Rect m_RButtonUndo;
    protected Rect m_RButtonHint;

    public LvInst m_LvlInst;
    public LevelPto m_ChosenPto;
    public string m_ChosenPtoID;
    public LevelInfo m_LvlInfo;
    public ButtonFunEval2 m_BtFun;
    private bool m_IsLevelComplete = false;
    /// <summary>
    /// Zero means the win menu has not been shown yet; DrawMenuWin stores the current time on its
    /// first call.
    /// </summary>
    private float m_StartMenuWinTime = 0;
    private string m_LvlNumber = string.Empty;
    private string m_ChapNumber = string.Empty;
    private Texture2D m_TexStarWin;
    private Texture2D m_TexSlotWin;
    private AudioClip m_StarSnd;
    private Texture2D m_TexPlayButtonHarder;
    /// <summary>
    /// Hit area of the replay button, computed in CreateReplayLevelButton as a shrunk and shifted
    /// copy of its drawn rectangle.
    /// </summary>
    public Rect m_InputableRct = new Rect(0, 0, 0, 0);
    private Polydex m_Polydex;
    public ScPlayLevel() {
    }
    /// <summary>
    /// The level instance must receive the pto before shape properties are cleared, because the
    /// graph manager is filled by LoadPto.
    /// </summary>
    private void LoadChosenPto() {
        m_LvlInst.LoadPto(m_ChosenPto);
        m_LvlInst.m_ELtGraphMgr.ClearLShapeProper();
    }
    /// <summary>
    /// Setup order matters here. The LvInst must exist before InitShepherd, which hands a shepherd
    /// copy to its polydex. The pto must be loaded before GoalIntro reads its start input mode. The
    /// buttons must exist before the popups are positioned from them.
    /// </summary>
    protected override void ScStart() {

        string chapNumStr = ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName;

        // The chapter's index in the current book; it is passed to InitShepherd plus one, so the
        // first chapter uses shepherd and texture index 1.
        int chapNum = ChapterMgr.m_Inst.m_CurrentBook.GetIndex(chapNumStr);

        m_IsLevelComplete = false;
        FadeLevelMgr.Instance.gameObject.GetComponent<FadeLevelAnim>().m_Texture = (Texture2D)Resources.Load("Skin/Picmin/Fond/fond");
        base.ScStart();

        m_LvlInst = new LvInst();
        InitShepherd(chapNum + 1);

        m_LevelStat = StatusMgr.m_Inst.m_CurrentLevelStat;
        string ptoID = m_LevelStat.m_ID;
        m_ChosenPtoID = ptoID;
        // loading the pto
        if (ScMenuLevel.m_LvlPtoBk != null) {
            m_ChosenPto = LevelPtoBk.Inst.GetLevelPto(m_ChosenPtoID);
        }
        else {
            BT_Level.ToLoad = LevelPtoBk.Inst.GetLevelPto(m_ChosenPtoID);
            m_ChosenPto = BT_Level.ToLoad;
        }

        LoadChosenPto();
        // init the variable
        MouseUtil.m_ZoomControl = true;
        MouseUtil.m_MoveControl = true;
        MouseUtil.m_SpecialMoveMouseInput = 2;
        MouseUtil.m_SpecialMoveNbrTouch = 2;

        m_TutoMgr = new TutoMgr();
        // A debug tutorial named in the inspector starts only when there is no current level
        // status.
        if (m_LevelStat == null && m_DebugTutoName != string.Empty) {
            m_TutoMgr.StartTuto(m_DebugTutoName);
        }
        m_Mouse = MouseUtil.Inst;

        // back button
        if (ScWorldMap.EnableWorldMap) {
            CreateScBackButton("ScWorldMap");
        }
        else {
            CreateScBackButton("ScMenuLevel");
        }
        // The back button sits at the top-left corner. Its pixel inset is half its size, plus 22
        // extra pixels vertically.
        if (m_BtBack != null) {
            m_BtBack.Position = new Vector2(0, 0);
            m_BtBack.m_Texture =
            m_BtBack.m_ClickedTexture =
            m_BtBack.m_GreyedTexture = (Texture2D)Resources.Load("Images/Buttons/BtnMenu");
            m_BtBack.Size = new Vector2(m_BtBack.m_Texture.width, m_BtBack.m_Texture.height);
            m_BtBack.PixelInset = new Vector2(
                m_BtBack.Size.x / 2, 22 + m_BtBack.Size.y / 2
                );
        }

        // replay level button
        CreateReplayLevelButton();

        {
            m_SwitchModeComboTex = Resources.Load("Images/Buttons/BtChangeMode") as Texture2D;
            m_SwitchModeRuleTex = Resources.Load("Images/Buttons/BtChangeMode") as Texture2D;
            Rect r = new Rect(73, 210, 85, 87);
            m_BtSwitchMode = new Button("SwitchMode", r, m_SwitchModeComboTex, null, null);
            SetBtSwitchModeTexture();  // change texture
            // Toggles between Combo and Rule on release, then refreshes the texture so the button
            // keeps showing the mode it would switch to.
            m_BtSwitchMode.InputUp += delegate () {
                if (m_LvlInst.m_InputMode == LvInst.InputMode.Combo) {
                    m_LvlInst.SetInputMode(LvInst.InputMode.Rule);
                }
                else {
                    m_LvlInst.SetInputMode(LvInst.InputMode.Combo);
                }
                SetBtSwitchModeTexture(); // change color
            };
        }
        // info about win
        m_RctWin.x = 200;
        m_RctWin.y = 200;
        m_RctWin.width = 200;
        m_RctWin.height = 80;

        m_RctLoose.x = 600;
        m_RctLoose.y = 200;
        m_RctLoose.width = 200;
        m_RctLoose.height = 80;


        m_GodRaysFx1 = GameObject.Find("FxGodRay");
        m_GodRaysFx2 = GameObject.Find("FxGodRayPrecis");
        CheckGodRaysFx();

        // VICTORY SLOTS
        {

            m_TexStarWin = Resources.Load("Images/MenuWin/Star") as Texture2D;
            m_TexSlotWin = Resources.Load("Images/MenuWin/VictorySlot") as Texture2D;
            m_TexPlayButtonHarder = (Texture2D)Resources.Load("Images/MenuWin/Next");

            m_StarSnd = (AudioClip)Resources.Load("Sounds/Menu/Win_scale") as AudioClip;
            float fk = 0.8f;
            // Total width of the overlapping slots, where each slot after the first advances by
            // 0.8 of a slot width. For example, with 3 slots 200 wide: 600 − 200·0.2·2 = 520.
            float ApplicationWidth = ((float)m_TexSlotWin.width * m_NbStars - (float)m_TexSlotWin.width * (1 - fk) * (m_NbStars - 1));
            for (int i = 0; i < m_NbStars; i++) {

                // Slots are centred on the reference screen 265 units above its bottom edge. With
                // a 200-wide slot, slot 0 starts at centre − 260 and each next slot starts 160
                // further right.
                Rect r = new Rect(
                    GUIUtil.RefScreen.x / 2 - ApplicationWidth / 2 + i * m_TexSlotWin.width * fk,
                    GUIUtil.RefScreen.y - 265,
                    m_TexSlotWin.width,
                    m_TexSlotWin.height
                    );
                m_LRSlotWin.Add(r);


                // The star rectangle is offset by 19 and 135 from the slot's corner and takes the
                // star texture's own size.
                Rect r2 = new Rect(r);
                r2.width = m_TexStarWin.width;
                r2.height = m_TexStarWin.height;
                r2.x += 19;
                r2.y += 135;
                m_LRStarWin.Add(r2);

                // The label square is 60% of the slot width, centred horizontally on the slot, and
                // lowered by 25 units.
                Rect r3 = new Rect(r);
                r3.width *= 0.60f;
                r3.height = r3.width;
                r3.x = r.center.x - r3.width / 2;
                r3.y += 25;
                m_LRLabelWin.Add(r3);
                m_IsStarSndPlayed.Add(true);
            }

            // bypass the animation of the win window if conforme with UI V2
            if (UseSimplifiedMenuWin()) {
                this.m_WaitForEndOfLevel = 0f;
                this.m_WaitForEndOfLevelButtons = 0f;
            }

        }

        // Start the level
        GoalIntro();
        // set bt BT polydex img
        SetActivePolydex(true);
        m_LvlNumber = getNumberOfLevel().ToString();
        m_ChapNumber = getNumberOfChapter().ToString();


        // The default back handler is replaced, so the back button only opens the confirmation
        // popup, and only when neither popup is already open.
        m_BtBack.InputUp -= CallOnButtonBackClicked;
        m_BtBack.InputUp += delegate () {
            if (!m_PopBack.GetIsopen() && !m_PopReStart.GetIsopen())
                m_PopBack.Open();
        };
        // Open handlers run in subscription order. Input is blocked first. Then, if a tutorial
        // cannot be interrupted, the scene goes back at once and the popup is closed and forced
        // back to game mode. The scale-in animation starts last.
        m_PopBack.m_EvtOpen += OnOpenPopup;
        m_PopBack.m_EvtOpen += delegate () {
            if (m_TutoMgr.m_CurrentTuto != null && !m_TutoMgr.m_CurrentTuto.CanBeInterrupted()) {
                this.OnButtonBackClicked();
                this.m_PopBack.Close();
                m_TutoMgr.m_CurrentTuto.ForceInGameMode();
            }
        };
        m_PopBack.m_EvtOpen += OnOpenBack;
        m_PopBack.m_EvtClose += OnClosePopup;
        // Confirming goes back through the base handler first and only then reports the quit to
        // the stats manager.
        m_PopBack.m_EvtOnClickPositiv += CallOnButtonBackClicked;
        m_PopBack.m_EvtOnClickPositiv += delegate () {
            GamingStatsMgr.GetInstance().NotifyLevelQuit();
        };
        m_PopBack.m_EvtOnClickNegativ += delegate () { m_PopBack.Close(); };

        m_PopReStart.m_EvtOpen += OnOpenPopup;
        m_PopReStart.m_EvtOpen += OnOpenRestart;
        m_PopReStart.m_EvtClose += OnClosePopup;
        // Confirming a restart reloads the scene and reports the reset with the current level
        // instance.
        m_PopReStart.m_EvtOnClickPositiv += OnButtonReplayClicked;
        m_PopReStart.m_EvtOnClickPositiv += delegate () {
            GamingStatsMgr.GetInstance().NotifyLevelReset(m_LvlInst);
        };
        m_PopReStart.m_EvtOnClickNegativ += delegate () { m_PopReStart.Close(); };

        // place popup
        Vector3 worldPosBack = Vector3.zero;
        // Each popup is moved to its button's world position but keeps its own depth, so it opens
        // next to the button that triggers it.
        worldPosBack = GetWorldPosFromBt(m_BtBack);
        worldPosBack.z = m_PopBack.transform.position.z;
        m_PopBack.transform.position = worldPosBack;

        Vector3 worldPosRestart = Vector3.zero;
        worldPosRestart = GetWorldPosFromBt(m_BtReplayLevel);
        worldPosRestart.z = m_PopReStart.transform.position.z;
        m_PopReStart.transform.position = worldPosRestart;

        m_Polydex = LvInst.m_Inst.GetPolydex();
    }

    /// <summary>
    /// Handles the device back key in priority order: polydex, hint panel, back popup, restart
    /// popup, and otherwise leaving the level. Each press handles only the first match. Returns
    /// true when the key is consumed or the scene is already leaving.
    /// </summary>
    protected override bool HandleOnScBackButton() {
        if (IsLeavingScene()) {
            return true;
        }

        if (IsUserTriggersBack()) {
            if (m_Polydex.IsOpened()) {
                m_Polydex.OnBackButton();
            }
            else if (LvInst.m_Inst.m_HpMgr.GetIsOpen()) {
                LvInst.m_Inst.m_HpMgr.Close();
            }
            else if (m_PopBack.GetIsopen()) {
                OnClosePopup();
                m_PopBack.Close();
            }
            else if (m_PopReStart.GetIsopen()) {
                OnClosePopup();
                m_PopReStart.Close();
            }
            else {
                OnButtonBackClicked(true);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// GUI rectangles count y from the top, while Camera.ScreenToWorldPoint counts from the bottom.
    /// The y value is therefore flipped against the standard screen height, then scaled to the real
    /// screen, then converted at depth 0.
    /// </summary>
    private Vector3 GetWorldPosFromBt(Button _bt) {
        GameObject main = GameObject.Find("Main Camera");
        Vector2 pos = _bt.GetRect().center;
        pos.y = ScreenMgr.ScreenStandard.height - pos.y;
        pos = GUIUtil.AdaptToScreen(pos, false);
        return main.GetComponent<Camera>().ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
    }

    /// <summary>
    /// Builds the intro as one serial chain: optional foreground fade and wait, an empty parallel
    /// step, optional background fade, the point reveal, and finally shape property init.
    /// InitShapeProperties therefore runs only after every earlier step has finished.
    /// </summary>
    private void GoalIntro() {
        List<CbGoalMgr.CbGoal> lG = CbMgr.m_Inst.m_GoalMgr.m_LCbGoal;
        if (lG.Count >= 0) {

            if (this.m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Rule) {
                m_LvlInst.m_ELtGraphMgr.m_AlphaForeground = 1;
                m_LvlInst.m_ELtGraphMgr.m_AlphaBackGround = 1;
            }
            else {
                m_LvlInst.m_ELtGraphMgr.m_AlphaForeground = 0;
                m_LvlInst.m_ELtGraphMgr.m_AlphaBackGround = 0;
            }

            // Points start minimized and are restored by the delegate step, so they appear only
            // after the fades.
            m_LvlInst.m_ELtGraphMgr.SetAllPntMinimizedValue(true);
            // Shape init properties
            ActionSerie acts = new ActionSerie();

            ActionParallel actP = new ActionParallel();
            ActionDelegate actD = new ActionDelegate();
            // Adds 2 to the collision manager's counter when the points reappear. In Combo start
            // mode it also launches the goal bubbles for the scene and for the polydex.
            actD.StartActionEvent += delegate () {
                // points anim appears
                m_LvlInst.m_ELtGraphMgr.SetAllPntMinimizedValue(false);
                m_LvlInst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision += 2;
                // Ball Init properties
                if (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo) {
                    InitBubbleGoal();
                    m_LvlInst.m_Polydex.InitBubbleGoal();
                }
            };

            ActionInterpolate ActInt0 = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 1, 0.7f);
            ActInt0.m_UpdateValue += () => {
                m_LvlInst.m_ELtGraphMgr.m_AlphaForeground = ActInt0.GetValue();
            };

            ActionInterpolate ActInt = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 1, 0.7f);
            ActInt.m_UpdateValue += () => {
                m_LvlInst.m_ELtGraphMgr.m_AlphaBackGround = ActInt.GetValue();
            };

            // Fades in the foreground, waits and fades in the background only in Combo start mode,
            // from the 0 set above. A Rule start is shown at once (alphas 1).
            if (this.m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo) {
                acts.AddAction(ActInt0);
                acts.AddAction(new ActionWait(1));
            }

            acts.AddAction(actP);

            if (this.m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo) {
                acts.AddAction(ActInt);
            }

            acts.AddAction(actD);
            ActionDelegate init = new ActionDelegate();
            init.StartActionEvent += () => {
                m_LvlInst.m_ELtGraphMgr.InitShapeProperties();
            };
            acts.AddAction(init);
            m_LvlInst.m_ActMgr.Add(acts);
        }
    }

    private Boolean LevelHasTutorial() {
        return m_ChosenPto.m_TutoName != String.Empty;
    }

    /// <summary>
    /// Blocks input and then turns the level's shapes into per-type goal bubbles. It plays the
    /// bubble intro and queues a chain that moves bubbles into play, feeds each shape to the goal
    /// manager with a delay, and decrements goals. Input is released, and any tutorial started,
    /// partway through that chain.
    /// </summary>
    private void InitBubbleGoal() {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;
        List<CbGoalMgr.CbGoal> lG = CbMgr.m_Inst.m_GoalMgr.m_LCbGoal;
        ActionBulleGoal.m_NbrBubble = 0;
        ActionBulleGoal.m_LGoalBubble.Clear();
        // update m_LCbGoal :

        ActionParallel actP = new ActionParallel();

        List<EltShapeBase> ListElt =
            m_LvlInst.m_ELtGraphMgr.GetLEltFromType<EltShapeBase>();
        // init L lignes :
        for (int i = 0; i < lG.Count; i++) {
            for (int j = 0; j < ListElt.Count; j++) {
                CbGoalMgr.CbType Type2 =
                    CbGoalMgr.CbTypeFromEltName(ListElt[j].m_NameElt);
                if (lG[i].m_CbDesc.m_Type == Type2) {
                    lG[i].m_CbDesc.m_Nb++;
                    ListElt.RemoveAt(j);
                    j--;
                }
            }
        }
        // Remaining shapes are grouped by type into new goals that start at 1 and use the first
        // shape's group ID. For example, leftover shapes square, circle, square give a square goal
        // of 2 and a circle goal of 1.
        while (ListElt.Count > 0) {
            CbGoalMgr.CbType Type = CbGoalMgr.CbTypeFromEltName(ListElt[0].m_NameElt);
            CbGoalMgr.CbGoal G =
                new CbGoalMgr.CbGoal(
                    new CbGoalMgr.CbDescriptor(Type, 1, ListElt[0].m_GroupID)
                    );
            ListElt.RemoveAt(0);
            for (int j = 0; j < ListElt.Count; j++) {
                CbGoalMgr.CbType Type2 =
                    CbGoalMgr.CbTypeFromEltName(ListElt[j].m_NameElt);
                if (Type2 == Type) {
                    G.m_CbDesc.m_Nb++;
                    ListElt.RemoveAt(j);
                    j--;
                }
            }
            lG.Add(G);
        }
        List<CbGoalMgr.CbDescriptor> LD = new List<CbGoalMgr.CbDescriptor>();
        for (int i = 0; i < lG.Count; i++) {
            LD.Add(lG[i].m_CbDesc);
        }
        CbMgr.m_Inst.m_GoalMgr.InitGoal(LD);

        // launch all bulle
        for (int i = 0; i < lG.Count; i++) {
            actP.AddAction(
                new ActionBulleGoal(
                lG[i].m_CbDesc.m_Type,
                lG[i].m_CbDesc.m_Nb,
                ActionBulleGoal.BubbleState.Intro
                ));
        }
        m_LvlInst.m_ActMgr.Add(actP);
        // Miam miam
        ActionSerie acS = new ActionSerie();

        int NumChap = ScWorldMap.CurrentChapterNumber;

        ListElt =
            m_LvlInst.m_ELtGraphMgr.GetLEltFromType<EltShapeBase>();
        float DelayBeforeStart = 0;
        // DelayBetweenMiam : DelayBetweenMiam between each "miam" (in case of several elt of different type
        // In this case, the delay is doubled
        float DelayBetweenMiam = 1f / ListElt.Count;
        // In chapter 0 the feeding waits 2 s first and spreads the shapes over another 2 s. For
        // example, 4 shapes gives a 0.5 s gap.
        if (NumChap == 0) {
            DelayBeforeStart = 2.0f;
            DelayBetweenMiam = (DelayBeforeStart / ListElt.Count); // delay in order to cover wait chapter 0
        }

        // wait a bit before eating stuffs
        ActionParallel actParaWait = new ActionParallel();

        ActionWait ActW = new ActionWait(DelayBeforeStart);
        ActionDelegate actD = new ActionDelegate();
        // Runs next to the wait. As soon as a finger touches something, or the delay has passed,
        // it zeroes the wait's length and returns false. Otherwise it returns true.
        actD.DoActionEvent += () => {
            bool bDone = true;
            if (MouseFinger.IsTouchingSomething() || Time.time - ActW.m_StartTime > DelayBeforeStart) {
                bDone = false;
                ActW.m_WaitLength = 0;
            }
            return bDone;
        };

        actParaWait.AddAction(ActW);
        actParaWait.AddAction(actD);
        acS.AddAction(actParaWait);

        // Moves every goal bubble registered by the intro actions into its in-game state, one
        // delegate step each, in list order.
        for (int i = 0; i < ActionBulleGoal.m_LGoalBubble.Count; i++) {

            ActionBulleGoal ACtBG = ActionBulleGoal.m_LGoalBubble[i];
            ActionDelegate actD2 = new ActionDelegate();
            actD2.StartActionEvent += () => {
                ACtBG.ChangeState(ActionBulleGoal.BubbleState.InGame);
            };
            acS.AddAction(actD2);
        }
        acS.AddAction(new ActionWait(1));
        // fin animation final
        ActionDelegate actDUnlockInput = new ActionDelegate();
        // Releasing input here, after the bubbles are in play and a 1 s pause, keeps the player
        // from acting during the intro. The tutorial starts at the same moment.
        actDUnlockInput.StartActionEvent += () => {
            CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;
            if (LevelHasTutorial()) {
                m_TutoMgr.StartTuto(m_ChosenPto.m_TutoName);
            }
        };
        acS.AddAction(actDUnlockInput);
        // eat 
        if (LevelHasTutorial()) {
            ActionDelegate actDWaitTilCanBeStoppedInverse = new ActionDelegate();
            // Returns true while the scene's current tutorial exists and cannot be interrupted,
            // and false otherwise.
            actDWaitTilCanBeStoppedInverse.DoActionEvent += () => {
                if (ScBase.m_ScBaseInst as ScPlayLevel != null &&
                    (ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto != null &&
                    !(ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto.CanBeInterrupted()) {
                    return true;
                }
                else {
                    return false;
                }
            };
            acS.AddAction(actDWaitTilCanBeStoppedInverse);
        }

        // The list is fetched again here because the earlier copy was emptied while building
        // goals. Each shape is counted once toward its goal and opened as a new context, with a
        // wait between shapes but not after the last one inside the loop.
        for (int i = 0; i < ListElt.Count; i++) {
            EltBase EB = ListElt[i];
            ActionDelegate actD2 = new ActionDelegate();
            actD2.StartActionEvent += () => {
                CbMgr.m_Inst.m_GoalMgr.ComputeGoalComplete(EB, 1);
                CbMgr.m_Inst.m_ContextMgr.InitNewContext(new EltBase[] { EB });
            };
            acS.AddAction(actD2);
            if (i + 1 < ListElt.Count) {
                acS.AddAction(new ActionWait(DelayBetweenMiam));
            }
        }
        // The last shape's context is cancelled after one more gap, so no shape stays selected
        // when play starts.
        if (ListElt.Count > 0) {
            acS.AddAction(new ActionWait(DelayBetweenMiam));
            ActionDelegate actDCancelCrtContext = new ActionDelegate();
            actDCancelCrtContext.StartActionEvent += () => {
                CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
            };
            acS.AddAction(actDCancelCrtContext);
        }
        acS.AddAction(new ActionWait(1));

        // activate x :
        for (int i = 0; i < m_ChosenPto.m_LGoalDesc.Count; i++) {
            CbGoalMgr.CbDescriptor Desc = m_ChosenPto.m_LGoalDesc[i];
            ActionDelegate actD2 = new ActionDelegate();
            actD2.StartActionEvent += () => {
                if (!m_IsLevelComplete) {
                    ActionBulleGoal ActBG = ActionBulleGoal.GetActGoalFromType(Desc.m_Type);
                    if (ActBG != null) {
                        ActBG.ComputeActionDecrease();
                    }
                    ActionBulleGoal ActPolyDex = ActionBulleGoal.GetActPolydexGoalFromType(Desc.m_Type);
                    if (ActPolyDex != null) {
                        ActPolyDex.ComputeActionDecrease();
                    }
                }
            };
            acS.AddAction(actD2);
        }
        m_LvlInst.m_ActMgr.Add(acS);
    }

    /// <summary>
    /// Called every frame. It acts only after completion, when at least one HUD character exists
    /// and every one is in its jump-win state. Turning the laser on makes the check false on later
    /// frames. This end-of-chapter path also runs only when no next level exists.
    /// </summary>
    private void CheckForEndChapterFX() {

        if (m_IsLevelComplete) {
            List<EltCharacterBase> LChars = EltCharacterMgr.Inst.GetLHUDCharacter();
            if (LChars.Count > 0) {

                // look at the state, if one is not charSTATE_WIN then return
                bool bLaser = true;
                for (int i = 0; i < LChars.Count; i++) {
                    if (!(LChars[i].GetBehavior().GetCurrentState() is CharBehavior_StateJumpWin)) {
                        bLaser = false;
                        break;
                    }
                }

                if (bLaser) {
                    if (!m_UltraLaser.activeInHierarchy) {
                        LevelStatus level = StatusMgr.m_Inst.GetNextCurrentLevel();
                        if (level == null) {
                            m_UltraLaser.SetActive(true);
                            CreateNextLevelButtons();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Order per frame: the level updates first, then the end-chapter check, the tutorial, the win
    /// controls and the back-button state.
    /// </summary>
    protected override void ScUpdate() {
        m_LvlInst.Update();
        CheckForEndChapterFX();
        // The tutorial advances only while it blocks input or on the frame a drag ends.
        if (m_TutoMgr != null && (m_TutoMgr.IsBlocking() || m_Mouse.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd))
            m_TutoMgr.Update();
        // After the win delay, next-level buttons are created when a next level exists. The three
        // m_BtNextLvl fields are never set by CreateNextLevelButtons, so this block runs again on
        // every later frame; the fun-factor button is added once.
        if (m_LvlInst.m_State == LvInst.State.Won && Time.time > m_LvlInst.m_TimeState + m_WaitForEndOfLevelButtons) {
            if (m_BtNextLvlEasier == null || m_BtNextLvlSame == null || m_BtNextLvlHarder == null) {
                LevelStatus level = StatusMgr.m_Inst.GetNextCurrentLevel();
                if (level != null) {
                    CreateNextLevelButtons();
                }
                m_LvlInst.m_Wallet.StartAnimation();
            }
            // fun factor
            if (PrefMgr.m_ShowFunFactorMenu && m_BtFun == null) {
                m_LvlInfo = new LevelInfo();
                // The fun-factor level ID joins the book, chapter and level names with single
                // spaces.
                m_LvlInfo.m_LevelId = ChapterMgr.m_Inst.m_CurrentBook.m_BookName + " " + ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName + " " + ChapterMgr.m_Inst.m_CurrentLevel.m_Name;
                m_BtFun = new ButtonFunEval2(new Vector2(0.5f, 0.925f), OnButtonFunClicked);
                m_BtFun.Position = new Vector2(0.5f, 0.925f);
                m_BtFun.PixelInset += new Vector2(-165, 0);
                // The slider's value is copied into the LevelInfo on every button update. It
                // reaches the level status only when OnButtonFunClicked runs.
                m_BtFun.BTUpdate += () => {
                    m_LvlInfo.m_FunFactor = m_BtFun.GetValue();
                };
                ButtonMgr.Instance.AddButton(m_BtFun, string.Empty);
            }
        }

        // Disable back button if no tuto message is interruptible
        if (m_BtBack != null && m_TutoMgr.m_CurrentTuto != null) {
            // The back button is enabled exactly when the running tutorial allows interruption.
            m_BtBack.m_Activated = m_TutoMgr.m_CurrentTuto.CanBeInterrupted();
        }
    }
    /// <summary>
    /// The base fixed update runs before the level's and the tutorial's.
    /// </summary>
    protected override void ScFixedUpdate() {
        base.ScFixedUpdate();
        m_LvlInst.FixedUpdate();
        if (m_TutoMgr != null) {
            m_TutoMgr.FixedUpdate();
        }
    }
    /// <summary>
    /// Returns the 1-based position of the pto's name in the current chapter's level list, or −1 if
    /// the name is absent. ScStart turns it into the label text.
    /// </summary>
    private int getNumberOfLevel() {
        for (int i = 0; i < ChapterMgr.m_Inst.m_CurrentChapter.m_LLvlID.Count; i++) {
            if (ChapterMgr.m_Inst.m_CurrentChapter.m_LLvlID[i] == m_ChosenPto.m_Name) {
                return i + 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns the 1-based position of the current chapter in the book's chapter list, or −1 if the
    /// chapter is absent.
    /// </summary>
    private int getNumberOfChapter() {
        for (int i = 0; i < ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames.Count; i++) {
            if (ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames[i] == ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName) {
                return i + 1;
            }
        }
        return -1;
    }
    protected override void ScOnGUI() {
        m_LvlInst.OnGUI();
        if (m_TutoMgr != null) {
            m_TutoMgr.OnGUI();
        }


        // Only the first character of the player's difficulty name is used, as a prefix in both
        // labels.
        string chapterNumber = PlPlayerMgr.m_CurrentPlayer.m_ChoiceDifficulty.ToString().Substring(0, 1);

        // Outside production builds the long label shows the chapter and level numbers together
        // with their names. In production only the short form, prefix plus chapter plus "." plus
        // level, is shown, and only while the hint panel is open. For example, chapter 3, level 5
        // gives the prefix followed by "3.5".
        if (!PrefMgr.m_ProdVersion && m_LevelNameSize > 0) {
            if ((m_LvlInst.m_HpMgr != null && m_LvlInst.m_HpMgr.GetIsOpen()) || m_LevelNameSize > 1) {
                FontMgr.GUILabel(
                    GUIUtil.AdaptToScreenR(new Rect(120, 0, Screen.width - 120, 100), false),
                    "Chap : " + chapterNumber + m_ChapNumber + " (" + ChapterMgr.m_Inst.m_CurrentChapter.m_ChapterName + "), Lvl : " + m_LvlNumber + " (" + m_ChosenPto.m_Name + ")",
                    m_LevelNameSize,
                    TextAnchor.UpperLeft);
            }
        }
        else if (m_LvlInst.m_HpMgr != null && m_LvlInst.m_HpMgr.GetIsOpen()) {
            FontMgr.GUILabel(
                   GUIUtil.AdaptToScreenR(new Rect(120, 0, Screen.width - 120, 100), false),
                    chapterNumber + m_ChapNumber + "." + m_LvlNumber,
                   m_LevelNameSize,
                   TextAnchor.UpperLeft);
        }

        if (m_LvlInst.m_State == LvInst.State.Won && Time.time > m_LvlInst.m_TimeState + m_WaitForEndOfLevel) {
            DrawMenuWin();
        }


        // Drawing on Repaint only avoids issuing the collision draw and the popup camera render
        // once per GUI event in the same frame.
        if (Event.current.type == EventType.Repaint) {
            if (m_LvlInst != null && m_LvlInst.m_ELtGraphMgr != null && m_LvlInst.m_ELtGraphMgr.m_CCmgr != null) {
                m_LvlInst.m_ELtGraphMgr.m_CCmgr.Draw();
            }
            // put the popup Cam on top
            m_CamPopup.GetComponent<Camera>().Render();

        }
    }

    /// <summary>
    /// The level status must be written into StatusMgr before the chapter and player are saved,
    /// otherwise the saved chapter would miss this result.
    /// </summary>
    private void SaveProgress() {
        StatusMgr.m_Inst.SetLevelStatus(m_LevelStat.m_ID, m_LevelStat);
        SaveChapterProgress();
    }
    public static void SaveChapterProgress() {
        StatusMgr.m_Inst.SaveCurrentChapter();
        PlPlayerMgr.SaveCurrentPlayer();
    }
    // EVENT:
    public override void OnButtonBackClicked(bool _PlaySound = true) {
        if (IsLeavingScene()) {
            return;
        }

        ScWorldMap.GoToChapter = ScWorldMap.CurrentChapterNumber;
        base.OnButtonBackClicked(_PlaySound);
        if (m_IsLevelComplete) {
            SaveProgress();
        }
        SetActivePolydex(false);
    }
    /// <summary>
    /// Saves first when the level was completed, then reloads this same scene to restart the level.
    /// </summary>
    private void OnButtonReplayClicked() {
        GOMusicMgr.PlayClip2D("Sounds/Menu/Restart", 1f);
        if (m_IsLevelComplete) SaveProgress();
        LoadLevel("ScPlayLevel", true);
    }
    /// <summary>
    /// The texture shown is the one for the other mode: Rule while in Combo, and Combo otherwise.
    /// </summary>
    private void SetBtSwitchModeTexture() {
        m_BtSwitchMode.m_Texture =
            (m_LvlInst.m_InputMode == LvInst.InputMode.Combo)
            ? m_SwitchModeRuleTex : m_SwitchModeComboTex;
    }
    /// <summary>
    /// The button is created only if no button named "Replay" is registered. It is anchored at the
    /// right edge near the top, shifted left by half its width, and hidden while a tutorial runs.
    /// </summary>
    protected void CreateReplayLevelButton() {

        m_TexReplayButtonUp = (Texture2D)Resources.Load("Images/Buttons/BtnRestart");
        m_TexReplayButtonDown = (Texture2D)Resources.Load("Images/Buttons/BtnRestart");
        int w = m_TexReplayButtonUp.width;
        int h = m_TexReplayButtonUp.height;

        if (ButtonMgr.Instance.GetButton("Replay") == null) {
            Vector2 PosRB = new Vector2(1f, 0.01f);
            Vector2 SizeRB = new Vector2(w, h);
            m_BtReplayLevel = new Button(
                "Replay",
                PosRB,
                SizeRB,
                m_TexReplayButtonUp,
                null,
                null
                );
            m_BtReplayLevel.PixelInset = new Vector2(-SizeRB.x / 2, SizeRB.y / 2);

            m_BtReplayLevel.InputUp += () => {
                if (!m_PopBack.GetIsopen() && !m_PopReStart.GetIsopen())
                    m_PopReStart.Open();
            };
            ButtonMgr.Instance.AddButton(m_BtReplayLevel, string.Empty);
            if (m_TutoMgr.m_CurrentTuto != null) {
                m_BtReplayLevel.IsVisible = false;
            }

            // update rect
            m_InputableRct = m_BtReplayLevel.GetRect();
            m_InputableRct = GeometryUtil.ZoomRect(m_InputableRct, 0.6f);  // -40%
            m_InputableRct.x += m_BtReplayLevel.Size.x / 16f;
            m_InputableRct.y -= m_BtReplayLevel.Size.y / 16f;
            m_BtReplayLevel.m_InputableRect = m_InputableRct;
            m_BtReplayLevel.m_UseInputableRct = true;
        }
    }

    /// <summary>
    /// Places the text directly under the given rectangle. It doubles the width and shifts left by
    /// a quarter of the new width, so a 100-wide rect becomes 200 wide starting 50 to the left,
    /// still centred.
    /// </summary>
    private void DrawDifficultyText(Rect _R, string _Text) {
        _R.y += _R.height; _R.width *= 2;
        _R.x -= _R.width * 0.25f;
        FontMgr.GUILabel(_R, _Text, 2, TextAnchor.UpperCenter);
    }
    /// <summary>
    /// Slides a slot and its label up from 600 units below and, when won, slides its star in after
    /// a per-star delay. With m_Tempo 0.3 the progress value is −1 at menu start, which places the
    /// slot 1200 below. It is 0 after 0.3 s, 600 below, and at 1 after 0.6 s the slot is in place.
    /// </summary>
    private void DrawMenuWinSlot(int _i, bool _IsWon, string _Str = "") {

        float fsn = (Time.time - m_StartMenuWinTime - m_Tempo) / m_Tempo;

        Rect r1 = new Rect(m_LRSlotWin[_i]);
        Rect r3 = new Rect(m_LRLabelWin[_i]);

        if (fsn < 1) {
            r1.y += (1 - fsn) * 600;
            r3.y += (1 - fsn) * 600;
        }
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(r1, false), m_TexSlotWin);

        if (_IsWon) {
            // draw star;
            float StartTimeStar = m_StartMenuWinTime + (_i + 1) * m_DelayBetweenStars;
            if (Time.time >= StartTimeStar) {
                fsn = (Time.time - StartTimeStar - m_Tempo) / m_Tempo;
                Rect r2 = new Rect(m_LRStarWin[_i]);

                // While the star is moving it also comes from 200 units to the right. The sound
                // can play only once the star has reached its place.
                if (fsn < 1) {
                    r2.x += (1 - fsn) * 200;
                    r2.y += (1 - fsn) * 600;
                }
                else {
                    if (!m_IsStarSndPlayed[_i] && m_StarSnd != null) {
                        GOMusicMgr.PlayClip2D(m_StarSnd, 1f);
                        m_IsStarSndPlayed[_i] = true;
                    }
                }
                GUI.DrawTexture(GUIUtil.AdaptToScreenR(r2, false), m_TexStarWin);

            }
        }
        // The label style is switched for this label and reset afterwards so other GUI text keeps
        // the basic style.
        FontMgr.SetStyle("Slappy");
        FontMgr.GUILabel(GUIUtil.AdaptToScreenR(r3, false), _Str, 2, TextAnchor.MiddleCenter);
        FontMgr.SetBasicStyle();
    }

    /// <summary>
    /// True when the level starts in Combo mode or shows the mode switch button. It drops the
    /// win-slot drawing and the win delays.
    /// </summary>
    private bool UseSimplifiedMenuWin() {
        return this.m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo || this.m_LvlInst.m_Pto.m_UseSwitchModeButton;
    }

    private void DrawMenuWin() {

        // The start time is recorded before the simplified-mode return, so it is set in both
        // modes.
        if (m_StartMenuWinTime == 0)
            m_StartMenuWinTime = Time.time;

        int i = 0;

        if (UseSimplifiedMenuWin()) {
            return;
        }

        // draw win or loose star
        DrawMenuWinSlot(i, m_LevelResult.m_LStars[i], "Level complete");
        i++;

        int n = m_ChosenPto.m_NbMovesMin2;
        // Uses the singular form only for exactly one move, so 1 gives "1 move" and 7 gives "7
        // moves".
        string AddS = (n == 1) ? (" move") : (" moves");
        string Str = n + AddS;
        DrawMenuWinSlot(i, m_LevelResult.m_LStars[i], Str);
        i++;

        n = m_ChosenPto.m_NbMovesMin1;
        AddS = (n == 1) ? (" move") : (" moves");
        Str = n + AddS;
        DrawMenuWinSlot(i, m_LevelResult.m_LStars[i], Str);
        i++;
    }
    /// <summary>
    /// Queues a single end-level action, guarded by the "PlayNext" button name. When activated, it
    /// goes on as with the Same difficulty.
    /// </summary>
    protected void CreateNextLevelButtons() {
        if (ButtonMgr.Instance.GetButton("PlayNext") == null) {
            ActionDelegate actionWhenActivated = new ActionDelegate();
            actionWhenActivated.StartActionEvent += () => {
                this.OnButtonPlayNextClicked(WantedDifficulty.Same);
            };
            LvInst.m_Inst.m_ActMgr.Add(new ActionEndLevel(
                this.m_StarSnd,
                this.m_TexPlayButtonHarder,
                UseSimplifiedMenuWin(),
                actionWhenActivated));
        }
    }

    protected void CreateNextLevelButtonsOld() {

        Texture2D buttonTexture = (Texture2D)Resources.Load("Std/Tex/Button2/Play");
        int w = buttonTexture.width;
        int h = buttonTexture.height;
        // On small screens the button is 1.5 times larger, so a 100-pixel texture becomes a
        // 150-pixel button.
        if (PrefMgr.m_Screen == PrefMgr.Screen.Small) {
            w = (int)((float)w * 1.5f);
            h = (int)((float)h * 1.5f);
        }

        #region handle same level
        if (ButtonMgr.Instance.GetButton("PlayNextSame") == null) {
            Vector2 pos = new Vector2(0.65f, 0.75f);
            Vector2 size = new Vector2(w, h);
            m_BtNextLvlSame = new Button(
                "PlayNextSame",
                pos,
                size,
                buttonTexture,
                null,
                buttonTexture
            );
            m_BtNextLvlSame.InputUp += () => {
                OnButtonPlayNextClicked(WantedDifficulty.Same);
            };
            ButtonMgr.Instance.AddButton(m_BtNextLvlSame, string.Empty);
        }
        #endregion
    }

    /// <summary>
    /// Stores the slider's current value in the level status, which SaveProgress later persists.
    /// </summary>
    private void OnButtonFunClicked() {
        m_LevelStat.m_FunFactor = m_BtFun.GetValue();
    }
    /// <summary>
    /// Not offered when the level has a tutorial or is already at difficulty 0. Otherwise it
    /// depends on StatusMgr reporting at least one easier level for this ID.
    /// </summary>
    private Boolean IsEasierLvlBtAvailable() {
        if (LevelHasTutorial()) {
            return false;
        }
        int LevelDifficulty = m_LevelStat.m_Difficulty;
        if (LevelDifficulty == 0) {
            return false;
        }
        return (StatusMgr.m_Inst.GetNbLevelsAvailable
            (m_LevelStat.m_ID,
            LevelDifficulty,
            WantedDifficulty.Easier) > 0);
    }
    private Boolean IsSameLvlBtAvailable() {
        if (LevelHasTutorial()) {
            return false;
        }

        return (StatusMgr.m_Inst.GetNbLevelsAvailable(m_LevelStat.m_ID, m_LevelStat.m_Difficulty) > 0);
    }
    private Boolean IsHarderLvlBtAvailable() {
        return true;
    }

    /// <summary>
    /// Picks a random level from the list returned with the flag false. If that list is empty it
    /// tries again with the flag true, and returns null when both are empty.
    /// </summary>
    private LevelStatus GetNextLevel(int _NextLvlDifficulty) {
        List<LevelStatus> LLvlStatus = StatusMgr.m_Inst.FindAvailableLevels(_NextLvlDifficulty, false);
        if (LLvlStatus.Count > 0) {
            int i = UnityEngine.Random.Range(0, LLvlStatus.Count);
            return LLvlStatus[i];
        }
        LLvlStatus = StatusMgr.m_Inst.FindAvailableLevels(_NextLvlDifficulty, true);
        if (LLvlStatus.Count > 0) {
            int i = UnityEngine.Random.Range(0, LLvlStatus.Count);
            return LLvlStatus[i];
        }
        return null;
    }

    /// <summary>
    /// Stops every running selection action, cancels the context and blocks input, then turns each
    /// shape's character into a HUD character. Each character then jumps to its own slot at random
    /// intervals of 0.1 to 0.25 s.
    /// </summary>
    private void CreateCharacterWinAnim() {
        Vector2 ScreenSize = RectExtension.GetSize(ScreenMgr.ScreenStandard);
        Vector2 CharPos = Vector2.zero;
        // The group is centred 180 units from the left edge for right-handed players and 180 from
        // the right edge otherwise, 30 units above the bottom.
        if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded) {
            CharPos = new Vector2(180, ScreenSize.y - 30);
        }
        else {
            CharPos = new Vector2(ScreenSize.x - 180 , ScreenSize.y - 30);
        }
        float WidthPos = 300;
        float MinPause = 0.1f, MaxPause = 0.25f;

        #region anim characters appearance
        // kill all actThL
        List<ActCbSelectBase> LActThL = LvInst.m_Inst.m_ActMgr.GetLActFromType<ActCbSelectBase>();
        for (int i = 0; i < LActThL.Count; i++) {
            LActThL[i].Abort();
        }
        CbDefBk.KillAllActThLFromLAngle();
        CbDefBk.KillAllActThLFromLLEngth();
        CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;
        List<EltShapeBase> LElt = m_LvlInst.m_ELtGraphMgr.GetLEltFromType<EltShapeBase>();
        List<EltCharacterBase> LChar = new List<EltCharacterBase>();


        for (int i = 0; i < LElt.Count; i++) {
            m_LvlInst.m_ELtGraphMgr.RemoveShapeActProper(LElt[i]);
            EltCharacterBase Char = LElt[i].GetCharacter();
            LChar.Add(LElt[i].GetCharacter());

            Rect Size =
                GUIUtil.AdaptRealToStd(Char.m_RBody);
            // size scalse
            Char.InitHUD(Size);
        }
        // Characters are spread over 300 units in equal gaps of 300 / (count + 1). For example, 2
        // characters get gaps of 100, so they land at the centre −50 and the centre +50.
        float MaxWidthPos = WidthPos / (LChar.Count + 1);

        ActionSerie acts = new ActionSerie();

        List<Vector2> LPos = new List<Vector2>();
        for (int i = 0; i < LChar.Count; i++) {
            Vector2 Pos = new Vector2(
                CharPos.x - WidthPos / 2.0f + (i + 1) * MaxWidthPos,
                CharPos.y);
            LPos.Add(Pos);
        }

        for (int i = 0; i < LChar.Count; i++) {
            Vector2 TargetPos = LPos[i];
            ArrayList Params = new ArrayList();
            Params.Add(TargetPos);

            EltCharacterBase Char = LChar[i];

            ActionDelegate actD = new ActionDelegate();
            actD.StartActionEvent += () => {
                Char.GetBehavior().SendEvent(
                    new BehaviorEvent(BehaviorEvent.Name.OnJumpToPos),
                    Params);
            };

            float RandPause = UnityEngine.Random.Range(MinPause, MaxPause);
            acts.AddAction(new ActionWait(RandPause));
            acts.AddAction(actD);
        }
        #endregion

        LvInst.m_Inst.m_ActMgr.Add(acts);
    }

    /// <summary>
    /// Completing a level first shows the "Bouche" renderer if present. It records stars and marks
    /// the status as won, pays coins and reports the end. Then it starts the win animation and
    /// closes and disables the polydex and hint panel so they cannot cover it.
    /// </summary>
    public override void OnLevelComplete() {

        GameObject bouche = GameObject.Find("Bouche");
        if (bouche != null) {
            bouche.GetComponent<Renderer>().enabled = true;
        }

        m_IsLevelComplete = true;
        bool WasWon = m_LevelStat.m_IsWon;

        // The list holds three entries: completion always counts, the second requires at most
        // m_NbMovesMin2 moves, and the third at most m_NbMovesMin1. For example, with limits 12
        // and 8, finishing in 10 moves gives true, true, false.
        m_LevelResult.m_LStars.Add(true);
        m_LevelResult.m_LStars.Add((m_LvlInst.m_MoveCounter <= m_ChosenPto.m_NbMovesMin2));
        m_LevelResult.m_LStars.Add((m_LvlInst.m_MoveCounter <= m_ChosenPto.m_NbMovesMin1));
        m_LevelStat.m_IsWon = true;
        m_LevelStat.m_Stars1 = true;
        // Saved stars are OR-ed with earlier ones, so replaying with more moves never removes a
        // star already earned.
        m_LevelStat.m_Stars2 = (m_LevelStat.m_Stars2 || m_LevelResult.m_LStars[1]);
        m_LevelStat.m_Stars3 = (m_LevelStat.m_Stars3 || m_LevelResult.m_LStars[2]);

        // Animation coming from Character (when they arrive)
        if (!WasWon) {
            m_LvlInst.m_Wallet.AddCoinsToPlayer();
        }

        GamingStatsMgr.GetInstance().NotifyLevelEnd(m_LevelStat);

        CreateCharacterWinAnim();

        if (m_LvlInst.GetPolydex() != null && m_LvlInst.GetPolydex().IsOpened()) {
            m_LvlInst.GetPolydex().Close();
        }

        if (m_LvlInst.m_HpMgr != null) {
            if (m_LvlInst.m_HpMgr.GetIsOpen()) {
                m_LvlInst.m_HpMgr.m_BtHpOpCl.SimulClickedUp();
            }
            m_LvlInst.m_HpMgr.m_BtHpOpCl.m_Activated = false;
        }
    }

    /// <summary>
    /// Saves and then goes to the next level if it is free or unlocked, unlocking it first. If it
    /// is locked with a price, the game returns to the level menu. With no next level it returns to
    /// the world map, flagged as a finished chapter.
    /// </summary>
    private void OnButtonPlayNextClicked(WantedDifficulty _Difficulty) {

        ScBase.PlayClickButtonSound();

        LevelStatus LStats = null;
        LStats = StatusMgr.m_Inst.GetNextCurrentLevel();

        if (LStats != null) {
            if (LStats.CoinsPrice == 0 || !LStats.m_IsLocked) {
                LStats.m_IsLocked = false;
                this.SaveProgress();
                StatusMgr.m_Inst.LoadAndSetCrtLevel(LStats);
                LoadLevel("ScPlayLevel", true);
            }
            else {
                this.SaveProgress();
                LoadLevel("ScMenuLevel", true);
            }
        }
        else {
            this.SaveProgress();
            ScWorldMap.GoToChapter = ScWorldMap.CurrentChapterNumber;
            ScWorldMap.JustFinishChapter = true;
            LoadLevel("ScWorldMap", true);
        }
    }

    /// <summary>
    /// Loads the shepherd prefab with its index clamped between 1 and 8 and instantiates it twice:
    /// one copy for the polydex and one placed under "ShepGo". The two textures are loaded from the
    /// unclamped index.
    /// </summary>
    private void InitShepherd(int _Index) {
        GameObject Shep = GameObject.Find("ShepGo");
        string ShepName = "Prefabs/Shepherd/Shepherd" + Mathf.Max(1, Mathf.Min(_Index, 8)).ToString();
        GameObject _Res = (GameObject)Resources.Load(ShepName);
        GameObject Go = (GameObject)GameObject.Instantiate(_Res);
        m_LvlInst.GetPolydex().SetSheperd(GameObject.Instantiate(_Res) as GameObject);
        // put this shepherd in ShepGo
        Vector3 Scale = Go.transform.localScale;
        Go.transform.parent = Shep.transform;
        Go.transform.localScale = Scale;
        Go.transform.localPosition = Vector3.zero;

        // Init Laser
        m_UltraLaser = GameObject.Find("UltraLaser");
        m_UltraLaser.SetActive(false);

        // We use the "building chap number" : depends on the direction
        GameObject Dr = GameObject.Find("DR");
        GameObject Dl = GameObject.Find("DL");

        // texture :
        Dr.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Images/" + _Index.ToString() + "D");
        Dl.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Images/" + _Index.ToString() + "G");

        Dr.GetComponent<GUIResize>().Init();
        Dl.GetComponent<GUIResize>().Init();

        // If not rightHanded, put every element on reverse z

        if (!PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded) {
            Go.transform.rotation = Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
            ReverseZ(Go);
        }
    }
    /// <summary>
    /// Negates local z depth-first on all descendants, not only on direct children.
    /// </summary>
    private void ReverseZ(GameObject _Go) {
        foreach (Transform t in _Go.transform) {
            Vector3 Pos = t.localPosition;
            Pos.z *= -1;
            t.localPosition = Pos;
            ReverseZ(t.gameObject);
        }
    }
    private void OnOpenRestart() {
        ComputePopupScale(m_PopReStart.gameObject);
    }
    private void OnOpenBack() {
        ComputePopupScale(m_PopBack.gameObject);
    }
    /// <summary>
    /// Hides the popup, captures its current local scale, and then grows it from 0 to that scale
    /// with an elastic ease over 0.55 s. The parallel delegate shows the object again when the
    /// animation starts. Runs on the current LvInst's action manager.
    /// </summary>
    public static void ComputePopupScale(GameObject _GO) {
        _GO.SetActive(false);
        Vector3 Scl = _GO.transform.localScale;
        ActionInterpolate ActInt = new ActionInterpolate(
            InterpolateFct.Equations.ElasticEaseOut,
            0, 1, 0.55f);
        ActInt.m_UpdateValue += () => {
            _GO.transform.localScale = Scl * ActInt.GetValue();
        };

        ActionDelegate actD = new ActionDelegate();
        actD.StartActionEvent += () => { _GO.SetActive(true); };

        ActionParallel actP = new ActionParallel();
        actP.AddAction(ActInt);
        actP.AddAction(actD);
        LvInst.m_Inst.m_ActMgr.Add(actP);
    }

    /// <summary>
    /// While a popup is open, board input, zoom and camera moves are off. The hint panel and
    /// polydex are closed, and their buttons are disabled.
    /// </summary>
    private void OnOpenPopup() {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;
        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = false;

        if (m_LvlInst.m_HpMgr.GetIsOpen()) {
            m_LvlInst.m_HpMgr.m_BtHpOpCl.SimulClickedUp();
        }
        if (m_LvlInst.GetPolydex().IsOpened()) {
            m_LvlInst.GetPolydex().Close();
        }
        m_LvlInst.m_HpMgr.m_BtHpOpCl.m_Activated = false;
        m_BtPolydex.SetActive(false);
    }
    /// <summary>
    /// Restores input and camera control and shows the polydex button again. The hint button is
    /// re-enabled only if the level is not complete and either no tutorial is running or the
    /// running one shows bravo.
    /// </summary>
    private void OnClosePopup() {
        CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;

        bool bCheckTutorial = !m_IsLevelComplete;

        if( m_TutoMgr != null && m_TutoMgr.m_CurrentTuto != null && !m_TutoMgr.m_CurrentTuto.m_ShowBravo) {
            bCheckTutorial = false;
        }

        if (bCheckTutorial) {
            m_LvlInst.m_HpMgr.m_BtHpOpCl.m_Activated = true;
        }
        m_BtPolydex.SetActive(true);
        MouseUtil.m_ZoomControl = true;
        MouseUtil.m_MoveControl = true;
    }

    /// <summary>
    /// Forwards the late update to the collision manager only when the whole chain from the level
    /// instance down exists, so calls before ScStart or after teardown do nothing.
    /// </summary>
    new void LateUpdate() {

        if (m_LvlInst != null && m_LvlInst.m_ELtGraphMgr != null && m_LvlInst.m_ELtGraphMgr.m_CCmgr != null) {
            m_LvlInst.m_ELtGraphMgr.m_CCmgr.LateUpdate();
        }
    }
    /// <summary>
    /// Star toggle button that picks its lit or dark texture once, from the constructor value, and
    /// registers itself with ButtonMgr as soon as it is built.
    /// </summary>
    class BtStars : Button {
        private Texture2D m_TexOn;
        private Texture2D m_TexOff;
        public bool m_IsShining = false;
        public BtStars(string _name, bool _value) {
            m_TexOn = (Texture2D)Resources.Load("Std/Tex/Com/RateStar");
            m_TexOff = (Texture2D)Resources.Load("Std/Tex/Com/BlackStar");
            m_IsShining = _value;
            m_BtName = _name;
            Size = new Vector2(60, 60);
            Position = Vector2.zero;
            Scale = Vector2.one;
            m_Texture = m_IsShining ? m_TexOn : m_TexOff;
            // Click is subscribed to InputUp but its body is empty, so a click leaves the star and
            // its texture unchanged.
            InputUp += Click;
            m_ClickedTexture = m_Texture;
            ButtonMgr.Instance.AddButton(this, string.Empty);
        }
        void Click() {

        }
    }
    /// <summary>
    /// Holds the star flags of the current attempt by index: 0 for completion, 1 for the looser
    /// move limit and 2 for the tighter one.
    /// </summary>
    class LevelResult {
        public List<bool> m_LStars = new List<bool>();
    }
    /// <summary>
    /// Passed to OnButtonPlayNextClicked and to the StatusMgr level-count queries.
    /// </summary>
    public enum WantedDifficulty {
        Same, Easier, Harder
    };
}
