/*
 * Runs a Unity menu scene with several modes: a profile screen, a vertically scrolled column of
 * chapter stages, a zoomed-in door puzzle, and a few placeholder modes. All modes share the one
 * scene and differ by the GUIUtil zoom factor and zoom position. ScStart builds every mode's
 * textures, buttons, stages and the door's LvInst once, and InitMode switches modes by enabling
 * the ButtonMgr layer named after the mode and applying that mode's anchor. ChangeMode queues an
 * animated zoom-and-move on the ActionMgr, holds the scene in Transition while it plays, and calls
 * InitMode for the target at its end. ScUpdate and ScOnGUI dispatch on the current mode each
 * frame, while door progress lives in a static array that outlives the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class ScTower : ScBase
{
    /// <summary>
    /// Each value's name doubles as a ButtonMgr layer name; anchor slots come from ModeToIdex, not
    /// from this declaration order.
    /// </summary>
    public enum Mode
    {
        Start,
        Chapter,
        Level,
        Transition,
        Door,
        Demo,
    };

    /// <summary>
    /// One entry per door button, indexed by the button's own index. The first InitScene creates it
    /// with all 12 entries Locked, and being static it keeps progress across later loads of this
    /// scene. An entry must leave Locked before its button is drawn.
    /// </summary>
    public static ButtonDoor.StateV[] m_BtVState = null;

    /// <summary>
    /// Being public and static, it can be set before this scene loads so ScStart opens directly on
    /// another mode instead of Start.
    /// </summary>
    public static Mode m_ModeToLoad = Mode.Start;

    /// <summary>
    /// Current mode, and Transition while ChangeMode's animation runs; InitMode reads it as the
    /// mode being left before overwriting it.
    /// </summary>
    public Mode m_Mode;

    ActionMgr m_ActMgr;

    /// <summary>
    /// Per-mode start position and zoom factor, indexed through ModeToIdex.
    /// ApplyZoomPosAnchorFromMode copies them into GUIUtil and ChangeMode animates toward them.
    /// Stage.Update and the chapter back button rewrite the Chapter and Level y values at runtime.
    /// </summary>
    Vector2[] m_ModePosStartAnchor;
    float[] m_ModeZoomStartAnchor;

    /// <summary>
    /// Set by InitStartMode to the door-stage texture centred on 512,384, and all zero before that.
    /// </summary>
    Rect m_DoorStageRect = new Rect(0, 0, 0, 0);

    // texture for all scene
    Texture2D m_FondTex;
    Texture2D m_DoorStageTex;

    // start scene
    Texture2D m_NoAvatarTex;
    Texture2D m_CurrentAvatarTex;
    Texture2D m_TexAboutBt;
    Texture2D m_TexProfileBt;
    Texture2D m_TexProfileNextBt;
    Texture2D m_TexProfilePrevBt;
    Texture2D m_TexPlayBt;
    Rect m_TitleRect;
    Rect m_PlayLabelRect;
    Rect m_AvatarTexRect;
    Rect m_AvatarNameRect;
    Vector2 m_AvatarPos = Vector2.zero;
    /// <summary>
    /// Profile slots sized by PrefMgr's profile limit and filled by FillAvatarSlot; a null entry is
    /// an empty slot that the arrow buttons may skip or land on.
    /// </summary>
    public PlPlayerAvatar[] m_AAvatarSlot = new PlPlayerAvatar[PrefMgr.GetMaxAllowedProfiles()];
    int m_CurrentSlot;
    Button m_BtPlay;

    // chapter scene
    Stage[] m_AStage;

    public bool m_IsScrolling; // if the user is scrolling with his finger on the screen
    public float m_Vy; // param for the scolling of the list of stage's buttons
    public float m_DecreaseVy = 1000f;
    public SliderUtil m_SldU;
    /// <summary>
    /// Scroll targets used when a fling ends: the glide is sized to stop at m_TargetUp when moving
    /// up or at m_TargetDown when moving down.
    /// </summary>
    public float m_TargetUp;
    public float m_TargetDown;
    /// <summary>
    /// Hard limits for GUIUtil.m_ZoomPos.y in Chapter mode, 150 above the first target and 100 past
    /// the last stage. ComputeScrolling bounces off them and clamps to them, and ScOnGUI maps the
    /// same range onto the background texture.
    /// </summary>
    public float m_BornUp;
    public float m_BornDown;

    // door scene
    public static Rect m_DoorRect = new Rect(0, 0, 0, 0);
    /// <summary>
    /// Level instance for the door puzzle, created in Porte mode by InitScene; the door buttons
    /// load their level into it, and DoorUpdate and DoorGUI drive it.
    /// </summary>
    public LvInst m_LvInst;
    /// <summary>
    /// Blank level loaded whenever the door is entered or left, so the puzzle starts cleared.
    /// </summary>
    LevelPto m_EmptyPto;

    /// <summary>
    /// Reference points for the chapter column: index 0 is the door stage and 1 to 8 are the
    /// stages. It is static so GetStageCenterFromChapterPto works without an instance, and it holds
    /// nine zero vectors until an InitScene has run.
    /// </summary>
    static Vector2[] m_APos = new Vector2[9];

    public List<ButtonDoor> m_LDoorButtons = null;

    /// <summary>
    /// Demo anchor supplied by SetDemoZoomPos and read only by InitPosZoomModeAnchor, so a new
    /// value takes effect at the next scene start.
    /// </summary>
    static Vector2 m_DemoPos = Vector2.zero;
    static float m_DemoZoom = 1;

    /// <summary>
    /// Amulet button in Door mode whose look follows its entry in m_BtVState: hidden while Locked,
    /// glow texture while Unlock, gold once Won. A button becomes Won when it is the selected one
    /// and the level instance reports the tracked shape as found.
    /// </summary>
    public class ButtonDoor : Button
    {
        public enum StateV
        {
            Locked,
            Unlock,
            Won,
        }
        public LevelPto m_Lvl;
        public int m_Index;
        public bool m_Locked;

        Texture2D m_TexGold;
        Texture2D m_TexGlow;

        public StateV m_VState = StateV.Unlock;
        public Rect m_RctName = new Rect(0, 0, 0, 0);

        public bool m_Selected;
        public Vector2 m_RealSize = new Vector2(40, 40);

        /// <summary>
        /// Alpha applied in Draw; a selected button pulses, and the others are fully opaque.
        /// </summary>
        public float m_Opacite = 0.25f;

        /// <summary>
        /// Slot in m_BtVState, taken from the shared counter at construction.
        /// </summary>
        int m_MyIdenx;
        /// <summary>
        /// Next index to hand out. InitButtons resets it to 0 before creating the twelve buttons,
        /// and the number of buttons created since a reset must stay within m_BtVState's length.
        /// </summary>
        public static int m_BtIndex = 0;

        /// <summary>
        /// The glow and gold variants are loaded by appending Glow and Gold to the base texture's
        /// name in the same folder. The base texture only supplies the size and the first texture
        /// until an update swaps it.
        /// </summary>
        public ButtonDoor( LevelPto _Lvlpto, Vector2 _pos, Texture2D _tex )
        {
            m_MyIdenx = m_BtIndex;
            ++m_BtIndex;
            m_VState = ScTower.m_BtVState[m_MyIdenx];
            m_Lvl = _Lvlpto;
            m_BtName = "ButtonDoor" + m_MyIdenx + _Lvlpto.m_Name;

            m_TexGlow = (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + _tex.name + "Glow");
            m_TexGold = (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + _tex.name + "Gold");

            Size = new Vector2(_tex.width, _tex.height);
            Position = _pos;
            Scale = Vector2.one;
            m_Texture = _tex;
            m_ClickedTexture = _tex;
            // Runs on each button update. It first reloads the state from the static array so
            // outside changes show, then promotes a selected button to Won and writes that back so
            // it persists.
            BTUpdate += () =>
            {
                m_VState = ScTower.m_BtVState[m_MyIdenx];
                if (m_Selected && LvInst.m_Inst.m_ShapeFound)
                {
                    m_VState = StateV.Won;
                    ScTower.m_BtVState[m_MyIdenx] = StateV.Won;
                }


                // The pulse 0.8 + 0.3·cos(3t) sweeps between 0.5 and 1.1, with a period of about
                // 2.1 seconds.
                if (m_Selected)
                    m_Opacite = 0.8f + Mathf.Cos(Time.realtimeSinceStartup * 3) * 0.3f;
                else
                    m_Opacite = 1;

                // Only the Locked case touches m_Activated; the other states just choose the
                // texture.
                switch (m_VState)
                {
                    case StateV.Locked: m_Activated = false; break;
                    case StateV.Unlock: m_Texture = m_TexGlow; break;
                    case StateV.Won: m_Texture = m_TexGold; break;

                }
            };

        }
        /// <summary>
        /// Writes only the shared array; m_VState catches up on the button's next update.
        /// </summary>
        public void SetState(StateV _state)
        {
            ScTower.m_BtVState[m_MyIdenx] = _state;
        }
        public StateV GetState()
        {
            return ScTower.m_BtVState[m_MyIdenx];
        }
        /// <summary>
        /// Locked buttons are not drawn at all. GUI alpha is set for this button and reset to 1
        /// afterwards so later GUI drawing is not faded.
        /// </summary>
        public override void Draw()
        {
            if (m_VState != StateV.Locked)
            {
                Color col = GUI.color;
                col.a = m_Opacite;
                GUI.color = col;
                base.Draw();
                col.a = 1;
                GUI.color = col;
            }
        }
    };

    /// <summary>
    /// One chapter picture in the Chapter column. It is built with no chapter until InitChapterMode
    /// binds one, and until then it draws but ignores taps.
    /// </summary>
    public class Stage
    {
        public ChapterPto m_ChapterPto;
        Rect m_Rct = new Rect(0, 0, 0, 0);
        Texture2D m_Texture;
        ScTower m_ScT;
        public Stage(ScTower _scene, ChapterPto _pto, Texture2D _tex, Vector2 _centerPos, Vector2 _size)
        {
            m_ScT = _scene;
            m_ChapterPto = _pto;
            m_Texture = _tex;
            m_Rct = RectExtension.Rect(_centerPos, _size);
        }

        public void SetChapterPto(ChapterPto _pto)
        {
            m_ChapterPto = _pto;
        }
        public void Update()
        {
            // A release inside the stage counts as a tap only when the vertical drag magnitude is
            // below 2, so ending a scroll over a stage does not open it.
            if (m_ChapterPto != null && MouseFinger.TestButtonUp( GUIUtil.AdaptRealToScreen(m_Rct)) && MouseUtil.Inst.GetStandardYMagnitude() < 2.0f)
            {
                ChapterMgr.m_Inst.SetCurrentChapter(m_ChapterPto);
                // Before the level menu scene is requested, the Level and Chapter anchors get this
                // stage's centre y minus a tenth of its texture width.
                m_ScT.m_ModePosStartAnchor[m_ScT.ModeToIdex(Mode.Level)].y = m_Rct.center.y - m_Texture.width * 0.1f;
                m_ScT.m_ModePosStartAnchor[m_ScT.ModeToIdex(Mode.Chapter)].y = m_Rct.center.y - m_Texture.width * 0.1f;
                ScBase.m_ScBaseInst.LoadLevel("ScMenuLevel", true);
            }
        }

        public void Draw()
        {
            GUI.DrawTexture(GUIUtil.AdaptRealToScreen(m_Rct), m_Texture);
            // Outside the production build, the chapter name is written over the stage in black.
            if (m_ChapterPto != null && !PrefMgr.m_ProdVersion)
                FontMgr.GUILabel(GUIUtil.AdaptRealToScreen(m_Rct.ZoomRect(0.5f)), m_ChapterPto.m_ChapterName, Color.black, 0);

        }
    };

    protected override void ScAwake()
    {
        base.ScAwake();
        PrefMgr.EnsureLoaded();
        AwakeAllMgr();
    }

    /// <summary>
    /// Order matters here. InitScene creates textures, buttons and stages before
    /// InitPosZoomModeAnchor fills the anchors that InitMode applies. FillAvatarSlot must run
    /// before SetSelectedPlayerSlot reads m_AAvatarSlot. Buttons from a previous scene are cleared
    /// first so only this scene's layers exist.
    /// </summary>
    protected override void ScStart()
    {
        base.ScStart();
        MonoSingleton<ButtonMgr>.Instance.ClearAllBt();

        m_Mode = Mode.Start;
        m_ActMgr = new ActionMgr();
        InitScene();
        InitPosZoomModeAnchor();
        InitMode(m_Mode);
        FillAvatarSlot();

        // With no player chosen yet, the slot restored from prefs is loaded and saved.
        if (!PlPlayerMgr.m_IsPlayerSelected)
            SetSelectedPlayerSlot(true);

        // m_Mode is set before InitMode, so InitMode's own layer switch turns off the target layer
        // instead of Start's. The loop afterwards disables every mode layer and re-enables only
        // the target, with no animation.
        if (m_ModeToLoad != m_Mode)
        {
            m_Mode = m_ModeToLoad;
            InitMode(m_Mode);
            foreach (Mode m in Enum.GetValues(typeof(Mode)))
                ButtonMgr.Instance.SetLayerEnabled(m.ToString(), false);
            ButtonMgr.Instance.SetLayerEnabled(m_Mode.ToString(), true);
        }

    }

    // static method called by ScAwake, also usable from other scenes
    public static void AwakeAllMgr()
    {

        GamingStatsMgr.GetInstance().NotifyGamePlay();
        PlPlayerMgr.Start();
    }

    /// <summary>
    /// The layer switch uses the mode being left (m_Mode), which is only updated at the end, so
    /// callers must not change m_Mode first. Door sets its own view in InitDoorMode, and Transition
    /// keeps the current view so a running animation is not disturbed.
    /// </summary>
    private void InitMode(Mode _mode)
    {
        ButtonMgr.Instance.SetLayerEnabled(m_Mode.ToString(), false);
        ButtonMgr.Instance.SetLayerEnabled(_mode.ToString(), true);
        switch (_mode)
        {
            case Mode.Start:
                InitStartMode();
                ApplyZoomPosAnchorFromMode(_mode);
                break;
            case Mode.Chapter:
                InitChapterMode();
                ApplyZoomPosAnchorFromMode(_mode);
                break;
            case Mode.Level:
                InitLevelMode();
                ApplyZoomPosAnchorFromMode(_mode);
                break;
            case Mode.Demo:
                InitDemoMode();
                ApplyZoomPosAnchorFromMode(_mode);
                break;

            case Mode.Door:
                InitDoorMode();
                break;

            case Mode.Transition:
                break;
        }
        m_Mode = _mode;
    }

    /// <summary>
    /// Touch zoom and pan are off on the profile screen.
    /// </summary>
    void InitStartMode()
    {

        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = false;

        LoadTex(ref m_DoorStageTex, "Images/ChapterContent/9");
        // Centres the texture on point 512,384; for example, a 400×300 texture starts at 312,234.
        m_DoorStageRect = new Rect(512 - m_DoorStageTex.width / 2f, 384 - m_DoorStageTex.height / 2f,
                                        m_DoorStageTex.width, m_DoorStageTex.height);

        // This 80×80 tap area around 508.7,163 is tested by ChapterUpdate to enter Door mode; the
        // Door anchor (508,163, zoom 9) zooms onto the same point.
        m_DoorRect = new Rect(0, 0, 80, 80);
        m_DoorRect = m_DoorRect.SyncRectCenter(new Vector2(508.7f, 163));

        LoadTex(ref m_FondTex, "Images/ChapterContent/Fond");
        UpdateSelectedAvatarTexture();
    }

    /// <summary>
    /// Builds everything the modes use, once per scene start: door states on the first run, Start
    /// textures and every button, the chapter stages with their scroll limits, and the door level
    /// instance.
    /// </summary>
    void InitScene()
    {
        // Only the first run creates the states; later scene starts keep the progress.
        if (m_BtVState == null)
        {
            m_BtVState = new ButtonDoor.StateV[12];
            for (int i = 0; i < m_BtVState.Length; ++i)
                m_BtVState[i] = ButtonDoor.StateV.Locked;
        }

        ScBase.m_SceneToLoadBackOnReturn = "ScTower";
        // start mode

        m_NoAvatarTex = (Texture2D)Resources.Load("Std/Tex/Avatars/avatarNeutre");
        m_TexProfileBt = (Texture2D)Resources.Load("Std/Tex/Button/Crayon");
        m_TexAboutBt = (Texture2D)Resources.Load("Std/Tex/Button2/About");
        m_TexProfileNextBt = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowRight");
        m_TexProfilePrevBt = (Texture2D)Resources.Load("Std/Tex/Button2/ArrowLeft");
        m_TexPlayBt = (Texture2D)Resources.Load("Std/Tex/Button2/Play");
        InitButtons();

        // Only the Start layer is left enabled, which InitMode relies on when it first switches
        // away from Start.
        ButtonMgr.Instance.SetLayerEnabled(Mode.Chapter.ToString(), false);
        ButtonMgr.Instance.SetLayerEnabled(Mode.Level.ToString(), false);
        ButtonMgr.Instance.SetLayerEnabled(Mode.Door.ToString(), false);

        // chapter mode
        m_AStage = new Stage[8];

        m_APos = new Vector2[9];
        m_APos[0] = new Vector2(96, 271);
        m_APos[1] = new Vector2(79, 765);
        m_APos[2] = new Vector2(26, 1279);
        m_APos[3] = new Vector2(55, 1834);
        m_APos[4] = new Vector2(85, 2406);
        m_APos[5] = new Vector2(26, 2976);
        m_APos[6] = new Vector2(21, 3709);
        m_APos[7] = new Vector2(17, 4239);
        m_APos[8] = new Vector2(36, 4995);

        // Stage y values are shifted so that m_APos[0] lines up with m_DoorStageRect's position as
        // it stands at this point.
        Vector2 DoorPos = m_DoorStageRect.GetPosition();
        float heightTmp = 0;
        for (int i = 0; i < m_AStage.Length; i++)
        {
            // Stage i uses reference point i+1, since 0 is the door, and only its y is used. With
            // DoorPos.y at 0, stage 0 gets 765 - 271 = 494 and stage 7 gets 4995 - 271 = 4724. The
            // x value is recomputed from the texture width.
            Vector2 elemPos = m_APos[i + 1];
            elemPos.y = elemPos.y - m_APos[0].y + DoorPos.y;

            // Textures are numbered in reverse, so stage 0 shows image 8 and stage 7 shows image
            // 1.
            var tmptex = (Texture2D)Resources.Load("Images/ChapterContent/" + (8 - i));
            heightTmp = elemPos.y;
            m_AStage[i] = new Stage(this, null, tmptex, new Vector2(512 - tmptex.width / 2f, heightTmp), new Vector2(tmptex.width, tmptex.height));
        }

        // After the loop heightTmp holds the last stage's y, which becomes the lower scroll
        // target; the hard limits add 150 above and 100 below.
        m_TargetUp = 0;
        m_TargetDown = heightTmp;
        m_BornUp = -150;
        m_BornDown = 100 + heightTmp;

        // door mode
        m_EmptyPto = GetEmptyPto();
        // The door level instance tracks shapes and borrows the editor pto's active tools for the
        // blank level. Undo stays off until InitDoorMode.
        m_LvInst = new LvInst(LvInst.Mode.Porte);
        m_LvInst.m_TrackShape = true;
        LevelPtoBk.Inst.CreatePtoEditor(m_LvInst.m_RlMgr);
        m_EmptyPto.m_LActiveTool = LevelPtoBk.m_LevelPtoEditor.m_LActiveTool;
        m_LvInst.LoadPto(m_EmptyPto);
        SkinMgr.Inst.SetStyle("Porte");
        m_LvInst.m_UndoMgr.SetActive(false);
        SkinPorteBackGround.m_Locked = false;
    }

    /// <summary>
    /// Each button goes on the ButtonMgr layer named after the mode where it shows; InitMode's
    /// layer toggling makes each set visible in turn.
    /// </summary>
    void InitButtons()
    {
        // Common Widgets
        Vector2 pos = new Vector2(0.7f, 0.7f);
        Vector2 size = new Vector2(m_TexProfileBt.width, m_TexProfileBt.height);
        Button go_profile_bt = new Button("EditProfile", pos, size, m_TexProfileBt, null, m_TexProfileBt);
        go_profile_bt.PixelInset = new Vector2(size.x / 2, -size.y / 2);
        go_profile_bt.InputUp += OnClickLoadProfileMenu;
        ButtonMgr.Instance.AddButton(go_profile_bt, Mode.Start.ToString());

        pos = new Vector2(0.8f, 0.65f);
        size = new Vector2(m_TexProfileNextBt.width, m_TexProfileNextBt.height);
        Button go_profile_next_bt = new Button("ProfileNext", pos, size, m_TexProfileNextBt, null, m_TexProfileNextBt);
        go_profile_next_bt.PixelInset = new Vector2(size.x / 2, -size.y / 2);
        go_profile_next_bt.InputUp += GoToNextProfileSlot;
        ButtonMgr.Instance.AddButton(go_profile_next_bt, Mode.Start.ToString());

        pos = new Vector2(0.6f, 0.65f);
        size = new Vector2(m_TexProfilePrevBt.width, m_TexProfilePrevBt.height);
        Button go_profile_prev_bt = new Button("ProfilePrev", pos, size, m_TexProfilePrevBt, null, m_TexProfilePrevBt);
        go_profile_prev_bt.PixelInset = new Vector2(size.x / 2, -size.y / 2);
        go_profile_prev_bt.InputUp += GoToPrevProfileSlot;
        ButtonMgr.Instance.AddButton(go_profile_prev_bt, Mode.Start.ToString());

        pos = new Vector2(0.975f, 0.025f);
        size = new Vector2(m_TexAboutBt.width, m_TexAboutBt.height);
        Button about_bt = new Button("About", pos, size, m_TexAboutBt, null, m_TexAboutBt);
        about_bt.PixelInset = new Vector2(-size.x / 2, size.y / 2);
        about_bt.InputUp += OnClickLoadAboutMenu;
        ButtonMgr.Instance.AddButton(about_bt, Mode.Start.ToString());

        pos = new Vector2(0, 1);
        size = new Vector2(m_TexOptionButtonUp.width, m_TexOptionButtonUp.height);
        Button options_bt = new Button("Options", pos, size, m_TexOptionButtonUp, null, m_TexOptionButtonDown);
        options_bt.PixelInset = new Vector2(size.x / 2 + 15, -size.y / 2 - 15);
        options_bt.InputUp += OnOptionBtnClicked;
        ButtonMgr.Instance.AddButton(options_bt, Mode.Start.ToString());

        pos = new Vector2(0.5f, 0.5f);
        size = new Vector2(m_TexPlayBt.width, m_TexPlayBt.height);
        m_BtPlay = new Button("Play", pos, size, m_TexPlayBt, null, m_TexPlayBt);
        m_BtPlay.PixelInset = new Vector2(size.x / 2, -size.y / 2);
        m_BtPlay.InputUp += OnClickLoadChapterMenu;
        // Play is greyed on each button update while no player is selected.
        m_BtPlay.BTUpdate += UpdateButtonPlay;
        ButtonMgr.Instance.AddButton(m_BtPlay, Mode.Start.ToString());


        pos = new Vector2(0.02f, 0.02f);
        size = new Vector2(100, 100);
        Button stage_back_Bt = new Button("BtBackToStart", pos, size,
                                      (Texture2D)Resources.Load("Images/Buttons/Retour"), null, (Texture2D)Resources.Load("Images/Buttons/Retour"));
        stage_back_Bt.PixelInset = new Vector2(size.x / 2, size.y / 2);
        // Going back to Start also copies Start's anchor y into Chapter's. The next entry to
        // Chapter therefore starts from Start's height rather than from the last tapped stage.
        stage_back_Bt.InputUp += () =>
        {
            ChangeMode(Mode.Start);
            m_ModePosStartAnchor[ModeToIdex(Mode.Chapter)].y = m_ModePosStartAnchor[ModeToIdex(Mode.Start)].y;
        };

        ButtonMgr.Instance.AddButton(stage_back_Bt, Mode.Chapter.ToString());




        pos = new Vector2(0.02f, 0.02f);
        size = new Vector2(100, 100);
        Button level_back_Bt = new Button("BtBackToChapter", pos, size,
                                      (Texture2D)Resources.Load("Images/Buttons/Retour"), null, (Texture2D)Resources.Load("Images/Buttons/Retour"));
        level_back_Bt.PixelInset = new Vector2(size.x / 2, size.y / 2);
        level_back_Bt.InputUp += () =>
        {
            ChangeMode(Mode.Chapter);
        };

        ButtonMgr.Instance.AddButton(level_back_Bt, Mode.Level.ToString());

        //-----------------

        pos = new Vector2(0.02f, 0.02f);
        size = new Vector2(100, 100);
        Button door_back_Bt = new Button("BtBackToChapter2", pos, size,
                                      (Texture2D)Resources.Load("Images/Buttons/Retour"), null, (Texture2D)Resources.Load("Images/Buttons/Retour"));
        door_back_Bt.PixelInset = new Vector2(size.x / 2, size.y / 2);
        // Resets the door puzzle to the blank level and clears its shapes before leaving.
        // ChangeMode reads the current zoom and position when it builds its actions, so applying
        // the Door anchor between the two calls makes the second series start from that anchor.
        // Both series are queued on m_ActMgr.
        door_back_Bt.InputUp += () =>
        {
            m_LvInst.m_UndoMgr.SetActive(false);
            m_LvInst.InitMgr();
            m_LvInst.LoadPto(m_EmptyPto);
            ShapeMgr.Inst.ClearObjRoot();

            ChangeMode(Mode.Chapter);
            ApplyZoomPosAnchorFromMode(Mode.Door);
            ChangeMode(Mode.Chapter);
        };
        ButtonMgr.Instance.AddButton(door_back_Bt, Mode.Door.ToString());

        // The index counter is reset just below, so these twelve buttons take indices 0 to 11 in
        // creation order, matching m_BtVState and AmuletteMgr.GetName(0) to GetName(11).
        m_LDoorButtons = new List<ButtonDoor>();
        //amu1
        ButtonDoor.m_BtIndex = 0;
        {

            // Every amulet opens the same level, Door2Point; the amulets differ only in position,
            // texture and the shape name to track.
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.241f, 0.058f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(0)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu2
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.136f, 0.143f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(1)));
            m_LDoorButtons.Add(mybutton);

        }
        //amu3
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.911f, 0.704f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(2)));
            m_LDoorButtons.Add(mybutton);


        }
        //amu4
        {

            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.927f, 0.334f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(3)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu5
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.866f, 0.19f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(4)));
            m_LDoorButtons.Add(mybutton);

        }
        //amu6
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.189f, 0.941f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(5)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu7
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.947f, 0.513f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(6)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu8
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.099f, 0.768f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(7)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu9
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.139f, 0.872f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(8)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu10
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.791f, 0.078f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(9)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu11
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.072f, 0.308f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(10)));
            m_LDoorButtons.Add(mybutton);
        }
        //amu12
        {
            var mybutton = new ScTower.ButtonDoor(LevelPtoBk.Inst.GetLevelPto("Door2Point"),
                                            new Vector2(0.873f, 0.839f), (Texture2D)Resources.Load("Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(11)));
            m_LDoorButtons.Add(mybutton);
        }

        // Each handler sets the shape to watch before reloading the level, then marks its button
        // selected. ButtonDoor's update turns the selected button Won once that shape is found.
        m_LDoorButtons[0].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(0);
            LoadPto(m_LDoorButtons[0].m_Lvl);
            SelectBtDoor(m_LDoorButtons[0]);
        };
        m_LDoorButtons[1].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(1);
            LoadPto(m_LDoorButtons[1].m_Lvl);
            SelectBtDoor(m_LDoorButtons[1]);
        };
        m_LDoorButtons[2].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(2);
            LoadPto(m_LDoorButtons[2].m_Lvl);
            SelectBtDoor(m_LDoorButtons[2]);
        };
        m_LDoorButtons[3].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(3);
            LoadPto(m_LDoorButtons[3].m_Lvl);
            SelectBtDoor(m_LDoorButtons[3]);
        };
        m_LDoorButtons[4].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(4);
            LoadPto(m_LDoorButtons[4].m_Lvl);
            SelectBtDoor(m_LDoorButtons[4]);
        };
        m_LDoorButtons[5].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(5);
            LoadPto(m_LDoorButtons[5].m_Lvl);
            SelectBtDoor(m_LDoorButtons[5]);
        };
        m_LDoorButtons[6].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(6);
            LoadPto(m_LDoorButtons[6].m_Lvl);
            SelectBtDoor(m_LDoorButtons[6]);
        };
        m_LDoorButtons[7].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(7);
            LoadPto(m_LDoorButtons[7].m_Lvl);
            SelectBtDoor(m_LDoorButtons[7]);
        };
        m_LDoorButtons[8].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(8);
            LoadPto(m_LDoorButtons[8].m_Lvl);
            SelectBtDoor(m_LDoorButtons[8]);
        };
        m_LDoorButtons[9].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(9);
            LoadPto(m_LDoorButtons[9].m_Lvl);
            SelectBtDoor(m_LDoorButtons[9]);
        };
        m_LDoorButtons[10].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(10);
            LoadPto(m_LDoorButtons[10].m_Lvl);
            SelectBtDoor(m_LDoorButtons[10]);
        };
        m_LDoorButtons[11].InputUp += () =>
        {
            m_LvInst.m_ShapeToTrack = AmuletteMgr.GetName(11);
            LoadPto(m_LDoorButtons[11].m_Lvl);
            SelectBtDoor(m_LDoorButtons[11]);
        };

        // Door buttons are registered on the Door layer only after their handlers are attached.
        for (int i = 0; i < m_LDoorButtons.Count; ++i)
            ButtonMgr.Instance.AddButton(m_LDoorButtons[i], Mode.Door.ToString());
    }

    /// <summary>
    /// Leaves exactly one door button selected, the one passed in.
    /// </summary>
    private void SelectBtDoor(ButtonDoor _bt)
    {
        for (int i = 0; i < m_LDoorButtons.Count; ++i)
            m_LDoorButtons[i].m_Selected = false;
        _bt.m_Selected = true;
    }

    /// <summary>
    /// InitMgr runs before LoadPto, the same order used wherever the door level is swapped.
    /// </summary>
    private void LoadPto(LevelPto _pto)
    {
        m_LvInst.InitMgr();
        m_LvInst.LoadPto(_pto);
    }
    /// <summary>
    /// Enables one-finger vertical panning, binds chapters to stages, and starts a fresh SliderUtil
    /// for measuring fling speed.
    /// </summary>
    void InitChapterMode()
    {
        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = true;
        MouseUtil.m_SpecialMoveMouseInput = 0;
        MouseUtil.m_SpecialMoveNbrTouch = 1;

        // Binding is reversed: with eight stages, stage i gets chapter name index 7 - i, so
        // chapter 0 goes to stage 7 at reference point 8. The current book must list at least
        // eight chapter names.
        if (m_AStage != null)
            for (int i = m_AStage.Length - 1; i >= 0; --i)
                if (m_AStage[i] != null)
                    m_AStage[i].SetChapterPto(ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames[m_AStage.Length - 1 - i]));
        m_SldU = new SliderUtil();
    }
    void InitLevelMode()
    {
        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = false;
    }

    /// <summary>
    /// Locks the door background at full opacity, turns undo on, reloads the blank level, and
    /// allows two-finger pan and zoom. The view is reset to zoom 1 centred on 512,384 instead of
    /// using an anchor.
    /// </summary>
    void InitDoorMode()
    {
        SkinPorteBackGround.m_Opacite = 1;
        SkinPorteBackGround.m_Locked = true;
        m_LvInst.m_UndoMgr.SetActive(true);
        m_LvInst.InitMgr();
        m_LvInst.LoadPto(m_EmptyPto);

        MouseUtil.m_ZoomControl = true;
        MouseUtil.m_MoveControl = true;
        MouseUtil.m_SpecialMoveMouseInput = 2;
        MouseUtil.m_SpecialMoveNbrTouch = 2;

        GUIUtil.m_ZoomPos = new Vector2(512, 384);
        GUIUtil.m_ZoomFactor = 1;
    }

    void InitDemoMode()
    {
    }


    /// <summary>
    /// Indices follow ModeToIdex: 0 Start, 1 Chapter, 2 Level, 3 Door, 4 Transition, 5 Demo. The
    /// Demo entry copies the static values from SetDemoZoomPos at this moment.
    /// </summary>
    void InitPosZoomModeAnchor()
    {
        m_ModePosStartAnchor = new Vector2[6];
        m_ModeZoomStartAnchor = new float[6];
        m_ModePosStartAnchor[0] = new Vector2(480, -100);
        m_ModePosStartAnchor[1] = new Vector2(512, 80);
        m_ModePosStartAnchor[2] = new Vector2(512, 0);
        m_ModePosStartAnchor[3] = new Vector2(508, 163);
        m_ModePosStartAnchor[4] = new Vector2(0, 0);
        m_ModePosStartAnchor[5] = m_DemoPos;

        m_ModeZoomStartAnchor[0] = 2.0f;
        m_ModeZoomStartAnchor[1] = 0.45f;
        m_ModeZoomStartAnchor[2] = 1.05f;
        m_ModeZoomStartAnchor[3] = 9;
        m_ModeZoomStartAnchor[4] = 1;
        m_ModeZoomStartAnchor[5] = m_DemoZoom;
    }


    // called each frame
    protected override void ScUpdate()
    {
        switch (m_Mode)
        {
            case Mode.Start:
                StartUpdate();
                break;

            case Mode.Chapter:
                ChapterUpdate();
                break;

            case Mode.Level:
                LevelUpdate();
                break;
            case Mode.Demo:
                DemoUpdate();
                break;

            case Mode.Door:
                DoorUpdate();
                break;

            case Mode.Transition:
                TransitionUpdate();
                break;
        }

        m_ActMgr.Update();
    }

    private void UpdateButtonPlay()
    {
        m_BtPlay.IsGreyed = !PlPlayerMgr.m_IsPlayerSelected;
    }

    void StartUpdate()
    {

    }

    /// <summary>
    /// Horizontal position is forced to 512 so Chapter mode only scrolls vertically.
    /// </summary>
    void ChapterUpdate()
    {
        if (GUIUtil.m_ZoomPos.x != 512)
        {
            GUIUtil.m_ZoomPos.x = 512;
        }

        if (m_AStage != null)
            for (int i = 0; i < m_AStage.Length; ++i)
                if (m_AStage[i] != null)
                    m_AStage[i].Update();

        ComputeScrolling();

        // Tapping the door area, meaning a release with drag magnitude under 2, starts the
        // animated move into Door mode.
        if (MouseFinger.TestButtonUp( GUIUtil.AdaptRealToScreen(m_DoorRect)) && MouseUtil.Inst.GetStandardYMagnitude() < 2.0f)
        {
            ChangeMode(Mode.Door);
        }

    }

    void LevelUpdate()
    {

    }

    void DoorUpdate()
    {
        m_LvInst.Update();
    }

    void TransitionUpdate()
    {
    }

    void DemoUpdate()
    {
    }

    protected override void ScOnGUI()
    {
        // Background parallax: zoomy is 1 at m_BornUp and 0 at m_BornDown. The source rect spans
        // the full texture width, with height set by the screen's aspect in integer arithmetic,
        // and its y slides through the rest of the texture. Everything is then normalised to 0..1
        // texture coordinates for Graphics.DrawTexture. Example with a 1024×2048 texture, a
        // 1024×768 screen and zoomy 1: height 768, y 1280, normalised y 0.625, height 0.375.
        var zoomy = GUIUtil.m_ZoomPos.y;
        zoomy = (m_BornDown - zoomy) / (m_BornDown - m_BornUp);
        Rect fondRect = new Rect(0, 0, m_FondTex.width, m_FondTex.width * Screen.height / Screen.width);
        fondRect.y = zoomy * (m_FondTex.height - fondRect.height);
        fondRect.y /= m_FondTex.height;
        fondRect.width /= m_FondTex.width;
        fondRect.height /= m_FondTex.height;

       Graphics.DrawTexture(ScreenMgr.ScreenDevice, m_FondTex, fondRect, 0, 0, 0, 0);
       GUI.DrawTexture(GUIUtil.AdaptRealToScreen(m_DoorStageRect), m_DoorStageTex);

        switch (m_Mode)
        {
            case Mode.Start:
                    StartGUI();
                break;

            case Mode.Chapter:
                    ChapterGUI();
                break;

            case Mode.Level:
                    LevelGUI();
                break;

            case Mode.Demo:
                    DemoGUI();
                break;

            case Mode.Door:
                    DoorGUI();
                    break;

            case Mode.Transition:
                    TransitionGUI();
                break;
        }

        // Stages stay visible in Start, Chapter and transitions, and are hidden while the door
        // puzzle is shown.
        if (m_AStage != null && m_Mode != Mode.Door)
            for (int i = 0; i < m_AStage.Length; ++i)
                if (m_AStage[i] != null)
                    m_AStage[i].Draw();

        m_ActMgr.OnGUI();
    }

    /// <summary>
    /// The door level is drawn during every transition, while ChangeMode animates
    /// SkinPorteBackGround.m_Opacite when entering or leaving Door.
    /// </summary>
    void TransitionGUI()
    {
        m_LvInst.OnGUI();
    }

    /// <summary>
    /// The name label sits under the avatar, centred in a box 360 wide that starts 150 left of the
    /// avatar column at 70% of the standard width.
    /// </summary>
    void StartGUI()
    {
        if (m_CurrentAvatarTex != null)
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(m_AvatarTexRect), m_CurrentAvatarTex);
        if (PlPlayerMgr.m_IsPlayerSelected)
            FontMgr.GUILabel(GUIUtil.AdaptToScreenR(new Rect(ScreenMgr.ScreenStandard.width * 0.7f - 150,
                m_AvatarTexRect.y + m_AvatarTexRect.height, 360, 100)), PlPlayerMgr.m_CurrentPlayerAvatar.m_Name,
                3, TextAnchor.UpperCenter);
    }

    void ChapterGUI()
    {
    }

    void LevelGUI()
    {
    }

    void DoorGUI()
    {
        m_LvInst.OnGUI();
    }

    void DemoGUI()
    {
    }

    /// <summary>
    /// Returns the chapter's position in the current book's name list, matched by name, or -1 when
    /// it is absent.
    /// </summary>
    public static int GetStageIndexFromChapterPto(ChapterPto _pto)
    {
        for (int i = 0; i < ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames.Count; ++i)
            if (_pto.m_ChapterName == ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames[i])
                return i;
        return -1;
    }

    // return position like : ScreenMgr.ScreenRect
    public static Vector2 GetStageCenterFromChapterPto(ChapterPto _pto)
    {
        //ce calcul permet d'assuré la position de la chapterPto à l'indice index + 1 est poussé en fin de container pour permettre une defilement infini
        int index = (m_APos.Length * 2 - 1 - GetStageIndexFromChapterPto(_pto)) % m_APos.Length;
        // clamp index between (0, m_APos.Length -1)
        index = Mathf.Min(m_APos.Length - 1, index);

        // Chapter index c maps to reference point (17 - c) % 9, which equals 8 - c for c from 0 to
        // 8. So chapter 0 gives m_APos[8], chapter 7 gives m_APos[1], and an unknown chapter (-1)
        // gives 18 % 9 = 0, the door point. These are raw reference points, not the offset stage
        // rects.
        if (m_APos.Length > 0)
            return m_APos[index];
        else
            return Vector2.zero;
    }

    /// <summary>
    /// Builds a series: zoom and move toward the target's anchors in parallel, then a delegate that
    /// calls InitMode for the target. Entering Door adds a 0→1 ramp for the door background's
    /// opacity, and leaving Door adds 1→0. The scene enters Transition straight away, which
    /// disables the old mode's layer and enables the Transition layer, to which this scene adds no
    /// buttons.
    /// </summary>
    public void ChangeMode(Mode _newMode)
    {
        // Start values are copied from GUIUtil now, so the animation starts from the view at the
        // moment of the call.
        ActionZoomMove action_zoom = new ActionZoomMove(GUIUtil.m_ZoomFactor, m_ModeZoomStartAnchor[ModeToIdex(_newMode)], 1);
        ActionZoomMove action_move = new ActionZoomMove(GUIUtil.m_ZoomPos, m_ModePosStartAnchor[ModeToIdex(_newMode)], 1);
        ActionDelegate action_change_mode = new ActionDelegate();
        action_change_mode.StartActionEvent += () =>
        {
            InitMode(_newMode);
        };

        ActionSerie serie = new ActionSerie();
        ActionParallel parallel = new ActionParallel();

        if (_newMode == Mode.Door)
        {
            ActionInterpolate ActInt = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 1, 1);
            ActInt.m_UpdateValue += () =>
            {
                SkinPorteBackGround.m_Opacite = ActInt.GetValue();
            };
            parallel.AddAction(ActInt);
        }
        else
            if (m_Mode == Mode.Door)
            {
                ActionInterpolate ActInt = new ActionInterpolate(InterpolateFct.Equations.Linear, 1, 0, 1);
                ActInt.m_UpdateValue += () =>
                {
                    SkinPorteBackGround.m_Opacite = ActInt.GetValue();
                };
                parallel.AddAction(ActInt);
            }
        parallel.AddAction(action_zoom);
        parallel.AddAction(action_move);

        serie.AddAction(parallel);
        serie.AddAction(action_change_mode);
        m_ActMgr.Add(serie);
        InitMode(Mode.Transition);
    }

    /// <summary>
    /// Explicit mapping into the anchor arrays; -1 is only returned for a value outside the enum.
    /// </summary>
    private int ModeToIdex(Mode _mode)
    {
        switch (_mode)
        {
            case Mode.Start: return 0;
            case Mode.Chapter: return 1;
            case Mode.Level: return 2;
            case Mode.Door: return 3;
            case Mode.Transition: return 4;
            case Mode.Demo: return 5;
            default: return -1;
        }
    }

    void ApplyZoomPosAnchorFromMode(Mode _mode)
    {
        GUIUtil.m_ZoomPos = m_ModePosStartAnchor[ModeToIdex(_mode)];
        GUIUtil.m_ZoomFactor = m_ModeZoomStartAnchor[ModeToIdex(_mode)];
    }

    /// <summary>
    /// Loads only while the field is still null, so repeated InitStartMode calls reuse the texture.
    /// </summary>
    void LoadTex(ref Texture2D _tex, string _path)
    {
        if (_tex == null)
            _tex = (Texture2D)Resources.Load(_path);
    }

    //////////////////////////////////////////
    //////////////////////////////////////////
    // CALLBACK:
    void OnClickLoadProfileMenu()
    {
        if (IsLeavingScene())
            return;

        ScBase.PlayClickButtonSound();
        LoadLevel("ScProfile", true);
    }

    public override void OnOptionBtnClicked()
    {
        ScBase.PlayClickButtonSound();
        LoadLevel("ScOption", true);
    }

    void OnClickLoadAboutMenu()
    {
        ScBase.PlayClickButtonSound();
        LoadLevel("ScAbout", true);
    }

    /// <summary>
    /// Makes sure a stats record exists for the current player before moving to the chapter column;
    /// PlPlayerMgr.m_CurrentPlayerAvatar must be set.
    /// </summary>
    void OnClickLoadChapterMenu()
    {
        PlPlayerAvatar player = PlPlayerMgr.m_CurrentPlayerAvatar;
        if (!StatusMgr.PlayerExist(player.m_Name))
            StatusMgr.CreatePlayer(player.m_Name);
        ScBase.PlayClickButtonSound();
        ChangeMode(Mode.Chapter);
    }

    /// <summary>
    /// From an empty slot it searches for the next filled one. From a filled slot it just steps one
    /// and wraps to 0, even onto an empty slot, which then clears the selection.
    /// </summary>
    void GoToNextProfileSlot()
    {
        if (m_AAvatarSlot[m_CurrentSlot] == null)
        {
            int nb_slot_parsed = 0;
            m_CurrentSlot = GetNextUsedSlot(m_CurrentSlot, nb_slot_parsed);
        }
        else
        {
            m_CurrentSlot++;
            if (m_CurrentSlot == m_AAvatarSlot.Length)
                m_CurrentSlot = 0;
        }
        SetSelectedPlayerSlot(true);
    }

    /// <summary>
    /// Steps forward with wraparound and recurses while the slot is empty, with the counter
    /// bounding the search. Example with three slots where only slot 0 is filled, starting at 1:
    /// step to 2 (empty), recurse, step to 0 (filled), return 0. If every slot is empty, it returns
    /// an empty slot once the counter reaches the slot count.
    /// </summary>
    int GetNextUsedSlot(int _CurrentSlot, int _NbSlotParsed)
    {
        _CurrentSlot++;
        if (_CurrentSlot == m_AAvatarSlot.Length)
            _CurrentSlot = 0;
        if (m_AAvatarSlot[_CurrentSlot] == null && (_NbSlotParsed < m_AAvatarSlot.Length))
            _CurrentSlot = GetNextUsedSlot(_CurrentSlot, ++_NbSlotParsed);
        return _CurrentSlot;
    }

    void GoToPrevProfileSlot()
    {
        if (m_AAvatarSlot[m_CurrentSlot] == null)
        {
            int nb_slot_parsed = 0;
            m_CurrentSlot = GetPrevUsedSlot(m_CurrentSlot, nb_slot_parsed);
        }
        else
        {
            m_CurrentSlot--;
            if (m_CurrentSlot < 0)
                m_CurrentSlot = m_AAvatarSlot.Length - 1;
        }
        SetSelectedPlayerSlot(true);
    }

    /// <summary>
    /// Same search as GetNextUsedSlot but moving backward, wrapping to the last slot when it goes
    /// below 0.
    /// </summary>
    int GetPrevUsedSlot(int _CurrentSlot, int _NbSlotParsed)
    {
        _CurrentSlot--;
        if (_CurrentSlot < 0)
            _CurrentSlot = m_AAvatarSlot.Length - 1;
        if (m_AAvatarSlot[_CurrentSlot] == null && (_NbSlotParsed < m_AAvatarSlot.Length))
            _CurrentSlot = GetPrevUsedSlot(_CurrentSlot, ++_NbSlotParsed);
        return _CurrentSlot;
    }

    /// <summary>
    /// Loads the slot's player and, when asked, saves the slot to prefs; an empty slot clears the
    /// selection instead. Either way the selected slot is recorded and the avatar picture
    /// refreshed.
    /// </summary>
    void SetSelectedPlayerSlot(bool _DoSave = false)
    {
        PlPlayerAvatar avatar = m_AAvatarSlot[m_CurrentSlot];

        if (avatar != null)
        {
            PlPlayerMgr.LoadPlayer(avatar);
            if (_DoSave)
            {
                PrefMgr.m_SlotToSave = m_CurrentSlot;
                PrefMgr.SavePrefs();
            }
        }
        else
            PlPlayerMgr.m_IsPlayerSelected = false;


        if (PrefMgr.m_SlotSelected != m_CurrentSlot)
            PrefMgr.m_SlotSelected = m_CurrentSlot;

        UpdateSelectedAvatarTexture();
    }

    /// <summary>
    /// Uses the neutral avatar when no player is selected. The picture starts a quarter of its
    /// width left of 70% of the standard screen width, at y 130, and is drawn at its full texture
    /// size.
    /// </summary>
    void UpdateSelectedAvatarTexture()
    {
        m_CurrentAvatarTex = m_NoAvatarTex;
        if (PlPlayerMgr.m_IsPlayerSelected)
            m_CurrentAvatarTex = PlPlayerMgr.GetCurrentAvatarTex();
        m_AvatarPos.x = ScreenMgr.ScreenStandard.width * 0.7f;
        m_AvatarPos.y = 130;
        m_AvatarTexRect = new Rect(m_AvatarPos.x - m_CurrentAvatarTex.width / 4f, m_AvatarPos.y,
                                   m_CurrentAvatarTex.width, m_CurrentAvatarTex.height);
    }

    //make a fashionable list for avatar
    void FillAvatarSlot()
    {
        // Each slot takes the first player whose name and texture number both match the saved
        // slot. Slots with an empty or null saved name, or with no match, stay null. PrefMgr's
        // slot arrays must have at least as many entries as m_AAvatarSlot.
        List<PlPlayerAvatar> LAvatarPlayer = PlPlayerMgr.GetLPlayer();

        for (int i = 0; i < m_AAvatarSlot.Length; ++i)
        {
            m_AAvatarSlot[i] = null;
            string avatarName = PrefMgr.m_ASlotAvatarName[i];
            int avatarTexNum = PrefMgr.m_ASlotAvatarTexNum[i];
            if ((avatarName != string.Empty) && (avatarName != null))
                for (int j = 0; j < LAvatarPlayer.Count; ++j)
                    if ((LAvatarPlayer[j].m_Name == avatarName) && (LAvatarPlayer[j].m_TexNum == avatarTexNum))
                    {
                        m_AAvatarSlot[i] = LAvatarPlayer[j];
                        break;
                    }
        }
        // Restores the saved slot index without loading its player; ScStart does that only when no
        // player is selected yet.
        m_CurrentSlot = PrefMgr.m_SlotSelected;
    }

    //################
    // Scrolling
    void ComputeScrolling()
    {
        //################
        // user input
        if (MouseUtil.Inst.m_CurrentEvt.m_State == MouseUtil.State.SpecialMove)
        {
            // While dragging, the first sample starts a new slide and later samples extend it;
            // SliderUtil derives the fling speed from them on release.
            if (!m_IsScrolling)
            {
                m_SldU.SetStartingSlidePos(GUIUtil.m_ZoomPos.y);
            }
            else
            {
                m_SldU.AddSlidePos(GUIUtil.m_ZoomPos.y);
            }
            m_IsScrolling = true;
        }
        else
        {
            if (m_IsScrolling)
            {
                m_IsScrolling = false;
                // On release a deceleration is chosen. tmpTime is how long a uniform stop would
                // take to cover the distance d to the target in the direction of motion, 2d/v.
                // Over 1.5 s it brakes by |v| per second and stops in one second; otherwise it
                // uses v²/(2d) so the motion ends on the target, with the sign always opposing v.
                // Example: v 600, d 200 gives tmpTime 0.67, deceleration 900, stop after 200; d
                // 900 gives tmpTime 3, deceleration 600, stop after 300.
                m_Vy = m_SldU.ComputeSpeed();

                float tmpTime = Mathf.Abs(2f * (m_Vy < 0 ? (m_TargetUp - GUIUtil.m_ZoomPos.y) : (m_TargetDown - GUIUtil.m_ZoomPos.y)) / m_Vy);
                if (tmpTime > 1.5f)
                    m_DecreaseVy = -(m_Vy / 1);
                else
                    m_DecreaseVy = -(Mathf.Pow(m_Vy, 2.0f) / 2f) / (m_Vy < 0 ? (m_TargetUp - GUIUtil.m_ZoomPos.y) : (m_TargetDown - GUIUtil.m_ZoomPos.y));
            }
            // Glides while the speed exceeds 5; the speed is reduced toward zero without changing
            // sign.
            if (Mathf.Abs(m_Vy) > 5.0f)
            {
                GUIUtil.m_ZoomPos.y += m_Vy * Time.deltaTime;

                if (m_Vy > 0)
                    m_Vy = Mathf.Max(m_Vy + m_DecreaseVy * Time.deltaTime, 0);
                else
                    m_Vy = Mathf.Min(m_Vy + m_DecreaseVy * Time.deltaTime, 0);

                // Past a hard limit while still moving outward, the motion reverses at half speed
                // and the deceleration is flipped to oppose the new direction.
                if (GUIUtil.m_ZoomPos.y > m_BornDown && m_Vy > 0)
                {
                    m_Vy = -m_Vy / 2;
                    m_DecreaseVy = Mathf.Abs(m_DecreaseVy);
                }

                if (GUIUtil.m_ZoomPos.y < m_BornUp && m_Vy < 0)
                {
                    m_Vy = -m_Vy / 2;
                    m_DecreaseVy = -Mathf.Abs(m_DecreaseVy);
                }

            }
            else
            {
                m_Vy = 0;
            }
        }
        // This final clamp keeps the view inside the hard limits whether dragging or gliding.
        GUIUtil.m_ZoomPos.y = Mathf.Min(GUIUtil.m_ZoomPos.y, m_BornDown);
        GUIUtil.m_ZoomPos.y = Mathf.Max(GUIUtil.m_ZoomPos.y, m_BornUp);
    }

    /// <summary>
    /// Blank level with zoom 1 centred on 512,384, used as the door puzzle's resting state.
    /// </summary>
    LevelPto GetEmptyPto(String _name = "Empty")
    {
        return new LevelPto()
        {
            m_ZoomStart = 1f,
            m_ZoomPos = new Vector2(512, 384),
            m_Name = _name
        };
    }

    //This method is call by ScLevel in onDisable in order to
    //communicate with ScTower for tutorial mode
    public static void SetDemoZoomPos(float _Zoom, Vector2 _Pos)
    {
        m_DemoPos = _Pos;
        m_DemoZoom = _Zoom;
    }

} // class ScTower
