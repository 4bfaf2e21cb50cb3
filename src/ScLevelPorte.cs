/*
 * Runs a chapter-selection screen with two modes. In the first, the player scrolls a vertical
 * column of chapter stages. In the second, reached by tapping a vortex area, twelve door buttons
 * each load a level into a shared level instance. ScAwake builds the stages, an empty placeholder
 * level and the buttons, and ScStart queues an intro or chapter-end camera animation on m_ActMgr.
 * Each frame, ScUpdate either scrolls and tests the stages or updates the door view, skipping both
 * while m_Zooming is set, and always advances m_ActMgr. StartZoomIn and StartZoomOut switch modes
 * through action series whose final delegate flips m_Mode, undo, mouse-control flags and door
 * visibility, all by writing the static GUIUtil zoom fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScLevelPorte : ScBase
{
    public enum Mode { Chapter, Door, ChapterEnd }
    /// <summary>
    /// Self-drawn button bound to one level proto. Its alpha pulses while m_Locked is set and is
    /// zero otherwise, so doors are only visible after StartZoomIn locks them all for door mode.
    /// </summary>
    public class ButtonDoor : Button
    {
        //Enums
        public enum StateV { Locked, Unlock, Selected, Won }

        //Members
        public LevelPto m_Lvl = null;
        public int m_Index = 0;
        public bool m_Locked = false;

        public StateV m_VState = StateV.Unlock;

        public Rect m_RctName = new Rect(0, 0, 0, 0);
        public Vector2 m_RealSize = new Vector2(40, 40);

        public float m_Opacite = 0.25f;

        public ButtonDoor(LevelPto _Lvlpto, Vector2 _pos, Texture2D _tex)
        {
            m_Lvl = _Lvlpto;

            m_BtName = "ButtonDoor" + _Lvlpto.m_Name;
            Size = new Vector2(_tex.width, _tex.height);
            Position = _pos;
            Scale = Vector2.one;
            m_Texture = _tex;
            m_ClickedTexture = _tex;
            m_SelfDraw = true;

            // Door buttons are registered here at construction, and this screen never calls Update
            // on them itself, unlike m_ExitDoor in UpdateDoor.
            MonoSingleton<ButtonMgr>.Instance.AddButton(this);

            BTUpdate += delegate ()
            {
                if (m_Locked == true)
                {
                    // Alpha is 0.8 + 0.3·cos(3t), so it swings between 0.5 and 1.1 with a period
                    // of 2π/3, about 2.1 s.
                    m_Opacite = 0.8f + Mathf.Cos(Time.realtimeSinceStartup * 3.0f) * 0.3f;
                }
                else
                {
                    m_Opacite = 0.0f;
                }
            };
        }

        public override void Draw()
        {
            // Applies m_Opacite as the GUI alpha for the base draw, then sets alpha back to 1 so
            // later GUI calls draw opaque.
            Color cc = GUI.color;
            cc.a = m_Opacite;
            GUI.color = cc;

            base.Draw();

            cc.a = 1.0f;
            GUI.color = cc;
        }
    }

    /// <summary>
    /// One tappable chapter tile: a texture in a rect built from a center and a size in virtual
    /// layout units, converted to screen space on every update and draw.
    /// </summary>
    public class Stage
    {
        //Members
        public ChapterPto m_ChapterPto = null;

        private Texture2D m_Texture = null;
        private Rect m_Rct = new Rect(0, 0, 0, 0);

        //Constructor
        public Stage(ChapterPto _pto, Texture2D _tex, Vector2 _centerPos, Vector2 _size)
        {
            m_ChapterPto = _pto;
            m_Texture = _tex;
            m_Rct = MathUtil.Rect(_centerPos, _size);
        }

        public void Update()
        {
            // The tile is picked only on a release inside its rect while the reported vertical
            // magnitude is below 2. A pick makes the tile's chapter current and loads the
            // "ScMenuLevel" scene.
            if (MouseFinger.TestButtonUp(GUIUtil.AdaptRealToScreen(m_Rct), true) == true && MouseUtil.Inst.GetStandardYMagnitude() < 2.0f)
            {
                ChapterMgr.m_Inst.SetCurrentChapter(m_ChapterPto);
                ScBase.m_ScBaseInst.LoadLevel("ScMenuLevel", true);
            }
        }

        public void Draw()
        {
            GUI.DrawTexture(GUIUtil.AdaptRealToScreen(m_Rct), m_Texture);
            if (!PrefMgr.m_ProdVersion)
                FontMgr.GUILabel(GUIUtil.AdaptRealToScreen(GeometryUtil.ZoomRect(m_Rct, 0.5f)), m_ChapterPto.m_ChapterName, Color.black, 0, TextAnchor.UpperLeft, false, true);
        }
    }

    Rect m_RctVortex = new Rect(0, 0, 0, 0);
    Texture2D m_TexFond = null;

    LvInst m_LvInst = null;

    ActionSerie m_ActS = null;

    /// <summary>
    /// True while a zoom-in or zoom-out series runs. During it, ScUpdate skips stage and door
    /// updates and ignores vortex taps.
    /// </summary>
    bool m_Zooming = false;

    public Mode m_Mode = Mode.Chapter;
    public float m_ZoomChapter = 1.0f;
    public float m_ZoomDoor = 1.0f;

    public ActionMgr m_ActMgr = null;

    /// <summary>
    /// Placeholder level loaded into m_LvInst at start and on every mode switch, so door mode opens
    /// with no real level until a door is tapped.
    /// </summary>
    LevelPto m_EmptyPto = null;

    List<ButtonDoor> m_LDoorButtons = new List<ButtonDoor>();
    List<Stage> m_LStages = new List<Stage>();

    public bool m_IsScrolling = false;
    /// <summary>
    /// Vertical scroll velocity after a release, in view units per second. m_DecreaseVy is the
    /// signed deceleration added to it every frame.
    /// </summary>
    public float m_Vy = 0.0f;

    public SliderUtil m_SldU = null;
    public float m_DecreaseVy = 1000.0f;

    /// <summary>
    /// Targets are where a fling is aimed to stop. The Born values are hard clamps and bounce
    /// points enforced by ComputeScrolling.
    /// </summary>
    public float m_TargetUp = 0;
    public float m_TargetDown = 0;

    public float m_BornUp = 0;
    public float m_BornDown = 0;

    public Button m_ExitDoor = null;

    /// <summary>
    /// Builds a level proto with zoom start 1 and zoom position (512, 384), used as the empty
    /// level.
    /// </summary>
    LevelPto GetEmptyPto(string _name = "Empty")
    {
        return new LevelPto
        {
            m_ZoomStart = 1.0f,
            m_ZoomPos = new Vector2(512, 384),
            m_Name = _name,
        };
    }

    protected override void ScAwake()
    {
        base.ScAwake();

        // While m_Intro is true, chapter scrolling, stage taps and vortex taps are blocked; the
        // intro series or the chapter-end branch in ScStart clears it.
        m_Intro = true;

        m_RctVortex = MathUtil.Rect(new Vector2(475, 672), new Vector2(30, 30));

        MouseUtil.m_SpecialMoveMouseInput = 0;
        MouseUtil.m_SpecialMoveNbrTouch = 1;

        m_SldU = new SliderUtil();

        m_TexFond = ResBk.GetTexture2D("ChapterContent/Fond");

        // Must run before the target and bound math below, which uses m_LStages.Count.
        InitStages();

        m_EmptyPto = GetEmptyPto("Empty");

        m_LvInst = new LvInst(LvInst.Mode.Porte);
        // CreatePtoEditor has to come first because the next step copies the active tools from the
        // editor proto it sets up.
        LevelPtoBk.Inst.CreatePtoEditor(m_LvInst.m_RlMgr);

        m_EmptyPto.m_LActiveTool = LevelPtoBk.m_LevelPtoEditor.m_LActiveTool;
        m_LvInst.LoadPto(m_EmptyPto);

        SkinMgr.Inst.SetStyle("Porte");

        CreateScBackButton("Intro");

        m_Mode = Mode.Chapter;
        m_LvInst.m_UndoMgr.SetActive(false);
        m_Zooming = false;

        m_ActMgr = new ActionMgr();

        SkinPorteBackGround.m_Locked = false;

        m_LDoorButtons = new List<ButtonDoor>();
        InitBT();

        m_TargetUp = 384;
        // This uses whatever GUIUtil.m_ZoomFactor is before ScStart changes it. Example: 5 stages
        // at zoom 1 give TargetDown 230·7 = 1610 and BornDown 2010.
        m_TargetDown = 230 * GUIUtil.m_ZoomFactor * (m_LStages.Count + 2);

        m_BornUp = 200;
        m_BornDown = 230 * GUIUtil.m_ZoomFactor * (m_LStages.Count + 2) + 400;

        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Undo");
    }

    void InitBT()
    {
        // Builds the exit button plus twelve doors taken from LevelPtoBk.Inst.m_LLevelPto indices
        // 0 to 11, so that list needs at least twelve entries.
        m_ExitDoor = new Button(
            "ExitDoor",
            new Vector2(0.0f, 1.0f),
            new Vector2(64, 64),
            ResBk.GetTexture2D("Buttons/Retour"), ResBk.GetTexture2D("Buttons/Retour"),
            null);

        m_ExitDoor.PixelInset = new Vector2(32.0f, -32.0f);
        // Leaving door mode is driven only by this button's release.
        m_ExitDoor.InputUp += StartZoomOut;

        ButtonDoor BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[0], new Vector2(0.136f, 0.143f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(0)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[1], new Vector2(0.866f, 0.19f),  ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(1)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[2], new Vector2(0.791f, 0.078f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(2)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[3], new Vector2(0.927f, 0.334f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(3)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[4], new Vector2(0.947f, 0.513f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(4)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[5], new Vector2(0.911f, 0.704f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(5)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[6], new Vector2(0.873f, 0.839f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(6)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[7], new Vector2(0.189f, 0.941f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(7)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[8], new Vector2(0.139f, 0.872f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(8)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[9], new Vector2(0.099f, 0.768f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(9)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[10], new Vector2(0.072f, 0.308f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(10)));
        m_LDoorButtons.Add(BT);

        BT = new ButtonDoor(LevelPtoBk.Inst.m_LLevelPto[11], new Vector2(0.241f, 0.058f), ResBk.GetTexture2D("ChapterContent/amulettes/" + AmuletteMgr.GetName(11)));
        m_LDoorButtons.Add(BT);

        // Each handler loads its door's level only in Door mode. In Chapter mode the doors are
        // transparent and a tap does nothing.
        m_LDoorButtons[0].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[0].m_Lvl);
        };

        m_LDoorButtons[1].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[1].m_Lvl);
        };

        m_LDoorButtons[2].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[2].m_Lvl);
        };

        m_LDoorButtons[3].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[3].m_Lvl);
        };

        m_LDoorButtons[4].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[4].m_Lvl);
        };

        m_LDoorButtons[5].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[5].m_Lvl);
        };

        m_LDoorButtons[6].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[6].m_Lvl);
        };

        m_LDoorButtons[7].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[7].m_Lvl);
        };

        m_LDoorButtons[8].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[8].m_Lvl);
        };

        m_LDoorButtons[9].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[9].m_Lvl);
        };

        m_LDoorButtons[10].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[10].m_Lvl);
        };

        m_LDoorButtons[11].InputUp += delegate ()
        {
            if (m_Mode == Mode.Door)
                LoadPto(m_LDoorButtons[11].m_Lvl);
        };

    }

    /// <summary>
    /// Locking every door makes them all pulse visibly, and unlocking makes them all transparent.
    /// </summary>
    void SetButtonDoorLockedValue(bool _value)
    {
        for (int i = 0; i < m_LDoorButtons.Count; i++)
        {
            m_LDoorButtons[i].m_Locked = _value;
        }
    }

    protected override void ScStart()
    {
        // A scene object named "Amulette" signals a return from a finished chapter, which gets the
        // chapter-end animation.
        if (GameObject.Find("Amulette"))
        {
            m_Mode = Mode.ChapterEnd;
            m_LvInst.m_UndoMgr.SetActive(false);
        }


        GUIUtil.m_ZoomPos = new Vector2(512, 384);
        GUIUtil.m_ZoomFactor = m_ZoomChapter;


        MouseUtil.m_ZoomControl = false;
        MouseUtil.m_MoveControl = false;


        // Intro: the view starts at zoom 20 over (488, 800). It zooms to 1, waits, moves to y =
        // m_TargetDown + 300, waits, and zooms from 1 to 1.5. A final delegate then ends the intro
        // and enables moving.
        if (m_Mode == Mode.Chapter)
        {
            GUIUtil.m_ZoomFactor = 20.0f;
            GUIUtil.m_ZoomPos = new Vector2(488, 800);


            ActionSerie ActS = new ActionSerie();

            ActionZoomMove ActZoom = new ActionZoomMove(GUIUtil.m_ZoomFactor, 1.0f, 0.3f);
            ActionZoomMove ActMove = new ActionZoomMove(GUIUtil.m_ZoomPos, new Vector2(512f, m_TargetDown + 300), 0.5f);
            ActionZoomMove ActLast = new ActionZoomMove(1.0f, 1.5f, 0.2f);

            ActS.AddAction(ActZoom);
            ActS.AddAction(new ActionWait(0.5f));
            ActS.AddAction(ActMove);
            ActS.AddAction(new ActionWait(0.25f));
            ActS.AddAction(ActLast);

            ActionDelegate ActD = new ActionDelegate();

            ActD.StartActionEvent += delegate ()
            {
                m_Intro = false;
                MouseUtil.m_MoveControl = true;
            };

            ActS.AddAction(ActD);

            m_ActMgr.Add(ActS);

        }

        else if (m_Mode == Mode.ChapterEnd)
        {
            GUIUtil.m_ZoomPos = new Vector2(512, 5630);
            // ChapterEnd only picks this animation; from here on the screen runs as normal Chapter
            // mode.
            m_Mode = Mode.Chapter;
            m_LvInst.m_UndoMgr.SetActive(false);

            // Scrolling is unlocked at once, unlike the intro, while the series plays alongside
            // it.
            m_Intro = false;
            MouseUtil.m_MoveControl = true;

            ActionSerie ActS = new ActionSerie();
            ActS.AddAction(new ActionWait(3.0f));

            // After a 3 s wait, the view travels from y 5630 to the vortex over 4 s. After another
            // 3 s wait, the Amulette object's victory animation is finished.
            ActionZoomMove ActMove = new ActionZoomMove(GUIUtil.m_ZoomPos, m_RctVortex.center, 4.0f);
            ActS.AddAction(ActMove);

            ActionDelegate ActD = new ActionDelegate();

            ActD.StartActionEvent += delegate ()
            {
                GameObject.Find("Amulette").GetComponent<AmuletteVictory>().FinishAnim();
            };

            ActS.AddAction(new ActionWait(3.0f));
            ActS.AddAction(ActD);

            m_ActMgr.Add(ActS);
        }

    }

    void UpdateChapters()
    {
        // Pins the view's x to 512, so chapter mode scrolls only vertically.
        if (m_Intro == false)
        {
            ComputeScrolling();

            GUIUtil.m_ZoomPos.x = 512;

            for (int i = 0; i < m_LStages.Count; i++)
            {
                m_LStages[i].Update();
            }
        }
    }

    /// <summary>
    /// While a special move is in progress, slider positions are sampled. On the first frame after
    /// release, the velocity is computed and a deceleration is chosen. After that the velocity is
    /// integrated until it drops to 5 or below, bouncing at the Born limits.
    /// </summary>
    void ComputeScrolling()
    {
        if (MouseUtil.Inst.m_CurrentEvt.m_State == MouseUtil.State.SpecialMove)
        {
            if (m_IsScrolling == false)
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
            if (m_IsScrolling == true)
            {
                m_IsScrolling = false;

                m_Vy = m_SldU.ComputeSpeed();
                // Estimated time to reach the target in the fling's direction at constant
                // deceleration. Example: Vy = −800 at y = 1000 toward TargetUp 384 gives
                // |2·(−616)/−800| = 1.54 s.
                float time = Mathf.Abs(2.0f * ((m_Vy < 0 ? m_TargetUp : m_TargetDown) - GUIUtil.m_ZoomPos.y) / m_Vy);

                if (time > 1.5f)
                {
                    // For long flings, the deceleration equals the speed, so the fling stops in
                    // about one second wherever it lands.
                    m_DecreaseVy = -(m_Vy / 1.0f);
                }
                else
                {
                    // Otherwise the deceleration v²/2d makes the fling stop exactly at the target.
                    // Example: Vy = −1000 and d = −616 give 811.7, which stops it after 616 units.
                    m_DecreaseVy = -(Mathf.Pow(m_Vy, 2) / 2.0f) / ((m_Vy < 0 ? m_TargetUp : m_TargetDown) - GUIUtil.m_ZoomPos.y);
                }
            }
            if (Mathf.Abs(m_Vy) > 5.0f)
            {
                GUIUtil.m_ZoomPos.y += m_Vy * Time.deltaTime;
                // Clamping at zero keeps the deceleration from flipping the direction of motion.
                if (m_Vy > 0)
                    m_Vy = Mathf.Max(m_Vy + (m_DecreaseVy * Time.deltaTime), 0);
                else
                    m_Vy = Mathf.Min(m_Vy + (m_DecreaseVy * Time.deltaTime), 0);
                // Past a bound, the motion reverses at half speed and the deceleration sign flips
                // so it still opposes the new direction.
                if (GUIUtil.m_ZoomPos.y > m_BornDown && m_Vy > 0)
                {
                    m_Vy = -m_Vy / 2.0f;
                    m_DecreaseVy = Mathf.Abs(m_DecreaseVy);
                }
                if (GUIUtil.m_ZoomPos.y < m_BornUp && m_Vy < 0)
                {
                    m_Vy = -m_Vy / 2.0f;
                    m_DecreaseVy = -Mathf.Abs(m_DecreaseVy);
                }
            }
            else
            {
                m_Vy = 0;
            }
        }
        // Hard clamp to [BornUp, BornDown] every frame, whether dragging or coasting.
        GUIUtil.m_ZoomPos.y = Mathf.Min(GUIUtil.m_ZoomPos.y, m_BornDown);
        GUIUtil.m_ZoomPos.y = Mathf.Max(GUIUtil.m_ZoomPos.y, m_BornUp);
    }
    void UpdateDoor()
    {
        m_LvInst.Update();
        m_ExitDoor.Update();
    }

    private Rect m_RctLastStage = new Rect(0, 0, 0, 0);
    public bool m_Intro = true;

    protected override void ScUpdate()
    {
        if (m_Zooming == false)
        {
            if (m_Mode == Mode.Chapter)
            {
                UpdateChapters();
            }
            else
            {
                UpdateDoor();
            }
        }

        // Vortex taps use the same tap test as stages and only start a zoom-in when idle, past the
        // intro and in Chapter mode.
        if (MouseFinger.TestButtonUp(GUIUtil.AdaptRealToScreen(m_RctVortex), true) == true && MouseUtil.Inst.GetStandardYMagnitude() < 2.0f)
        {
            if (m_Zooming == false && m_Intro == false && m_Mode == Mode.Chapter)
            {
                StartZoomIn();
            }
        }

        // Actions advance every frame, even while m_Zooming suspends the other updates, so the
        // animations that clear it keep running.
        m_ActMgr.Update();
    }

    protected override void ScOnGUI()
    {
        // Draw order sets layering: background, action visuals, the fixed last stage, the chapter
        // stages, the level instance, and the exit button outside chapter mode.
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(new Rect(0, 0, 1024, 768), true), m_TexFond);

        m_ActMgr.OnGUI();

        GUI.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctLastStage), ResBk.GetTexture2D("ChapterContent/9"));

        for (int i = 0; i < m_LStages.Count; i++)
        {
            m_LStages[i].Draw();
        }

        m_LvInst.OnGUI();

        if (m_Mode != Mode.Chapter)
        {
            m_ExitDoor.Draw();
        }
    }

    /// <summary>
    /// Switches to door mode by running an optional move to the vortex, then a parallel zoom and
    /// background fade-in, then a delegate that does the switch.
    /// </summary>
    public void StartZoomIn()
    {
        m_Zooming = true;
        m_ActS = new ActionSerie();

        if (GUIUtil.m_ZoomPos.y != 384)
        {
            // Move time is distance/1000 seconds, so being 1000 units from the vortex takes 1 s.
            // The move is skipped when y is exactly 384.
            m_ActS.AddAction(new ActionZoomMove(GUIUtil.m_ZoomPos, m_RctVortex.center, Mathf.Abs(GUIUtil.m_ZoomPos.y - m_RctVortex.center.y) / 1000.0f));
        }

        ActionParallel ActP = new ActionParallel();
        ActP.AddAction(new ActionZoomMove(GUIUtil.m_ZoomFactor, 20.0f, 1.0f));
        ActionInterpolate ActIn = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f, 1f, 1.0f);

        ActIn.m_UpdateValue += delegate ()
        {
            SkinPorteBackGround.m_Opacite = ActIn.GetValue();
        };

        ActP.AddAction(ActIn);

        m_ActS.AddAction(ActP);

        ActionDelegate ActD = new ActionDelegate();
        // The mode flip runs only after the animation. It enables undo, reloads the empty level,
        // allows zoom and move, shows the doors, needs two inputs for special moves, and resets
        // the view.
        ActD.StartActionEvent += delegate ()
        {
            m_Zooming = false;
            SkinPorteBackGround.m_Locked = true;
            m_Mode = Mode.Door;

            m_LvInst.m_UndoMgr.SetActive(true);
            m_LvInst.InitMgr();
            m_LvInst.LoadPto(m_EmptyPto);

            MouseUtil.m_ZoomControl = true;
            MouseUtil.m_MoveControl = true;

            SetButtonDoorLockedValue(true);

            MouseUtil.m_SpecialMoveMouseInput = 2;
            MouseUtil.m_SpecialMoveNbrTouch = 2;

            GUIUtil.m_ZoomPos = new Vector2(513, 384);
            GUIUtil.m_ZoomFactor = 1.0f;
        };

        m_ActS.AddAction(ActD);

        m_ActMgr.Add(m_ActS);
    }

    public void StartZoomOut()
    {
        // The view jumps to the vortex at zoom 20 before the animation, so the zoom-out visibly
        // starts from the door area.
        SetButtonDoorLockedValue(false);

        MouseUtil.m_ZoomControl = false;

        m_LvInst.InitMgr();
        m_LvInst.LoadPto(m_EmptyPto);

        GUIUtil.m_ZoomPos = m_RctVortex.center;
        GUIUtil.m_ZoomFactor = 20.0f;

        SkinPorteBackGround.m_Locked = false;

        m_Zooming = true;
        m_ActS = new ActionSerie();

        ActionParallel ActP = new ActionParallel();
        ActP.AddAction(new ActionZoomMove(20.0f, 1.5f, 1.0f));
        ActionInterpolate ActIn = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 0f, 1.0f);

        ActIn.m_UpdateValue += delegate ()
        {
            SkinPorteBackGround.m_Opacite = ActIn.GetValue();
        };

        ActP.AddAction(ActIn);

        m_ActS.AddAction(ActP);

        ActionDelegate ActD = new ActionDelegate();
        ActD.StartActionEvent += delegate ()
        {
            m_Zooming = false;
            // Chapter mode resumes only after the zoom-out finishes, with one-input special moves
            // again for scrolling.
            m_Mode = Mode.Chapter;

            m_LvInst.m_UndoMgr.SetActive(false);

            MouseUtil.m_SpecialMoveMouseInput = 0;
            MouseUtil.m_SpecialMoveNbrTouch = 1;

        };

        m_ActS.AddAction(ActD);

        m_ActMgr.Add(m_ActS);
    }

    void LoadPto(LevelPto _pto)
    {
        // Resets the level instance before loading, the same pair of calls the zoom delegates use.
        m_LvInst.InitMgr();
        m_LvInst.LoadPto(_pto);

    }

    public void InitStages()
    {
        // Chapters are laid out in reverse: stage i shows chapter Count−1−i centered at y = 384 +
        // (i+2)·230. Its texture number cycles through 1 to 8 as ((i+4) mod 8)+1, so i = 0 uses 5
        // and i = 4 uses 1.
        m_LStages = new List<Stage>();
        List<ChapterPto> LChap = ChapterPtoBk.Inst.GetChapter(ChapterMgr.m_Inst.m_CurrentBook.m_LChapPtoNames);

        for (int i = 0; i < LChap.Count; i++)
        {
            Stage St = new Stage(LChap[LChap.Count - 1 - i], ResBk.GetTexture2D("ChapterContent/" + ((i + 4) % 8 + 1)), new Vector2(256, 384 + (i + 2) * 230), new Vector2(512, 384));
            m_LStages.Add(St);
        }
        // Fixed extra tile placed one slot above stage 0, at y 614.
        m_RctLastStage = MathUtil.Rect(new Vector2(256f, 384f + 230f), new Vector2(512f, 384f));
    }

    protected override void Kill()
    {
        // Restores two-input special moves before teardown, matching the door-mode setting instead
        // of the chapter one.
        MouseUtil.m_SpecialMoveMouseInput = 2;
        MouseUtil.m_SpecialMoveNbrTouch = 2;
        base.Kill();
    }
}
