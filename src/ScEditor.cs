/*
 * Drives a Unity level editor scene. ScStart builds the editor's buttons, creates a LvInst in
 * Editor mode and lays any queued prototype (the static m_Ptotoload) over it. TestLevel snapshots
 * the current elements and rule choices into two LevelPto objects and the undo state into fields,
 * then reloads the instance in Play mode from one of them. Edit reverses this, rebuilding from the
 * other snapshot and restoring the undo history. Rule, combo and theorem choices live in
 * name-to-bool dictionaries that the selector buttons toggle, and that saving and testing read
 * back. Saving writes the serialized prototype under Resources/LD/Level, with an OnGUI prompt
 * before overwriting an existing file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class ScEditor : ScBase
{
    /// <summary>
    /// The level instance this scene drives. It is created in ScStart, Edit and TestLevel switch it
    /// between Editor and Play mode, and the scene's update and GUI callbacks forward to it.
    /// </summary>
    public LvInst m_LvlInst;
    //Rule management
    ButtonContainer m_MainContainer ;
    ButtonMenu m_BtShowRules;
    ButtonMenu m_MainMenuBt;
    ButtonMenu m_Menu;
    Button m_BtClearAll;
    Button m_BtTest;
    Button m_BtEdit;
    /// <summary>
    /// LateUpdate copies this flag and m_ActiveBtTest onto the two mode buttons every frame, so
    /// these flags decide which of the two buttons is active.
    /// </summary>
    bool m_ActiveBtEdit = false;
    Button m_BtChapterEdit;
    ButtonMenu m_BtSave;
    ButtonMenu m_BtUpdateChapter;
    //Info
    ButtonContainer m_BtInfoLayer;
    ButtonValue<string> m_BtLevelName;
    ButtonValue<string> m_BtTutoName;
    ButtonValue<int> m_BtMoves1;
    ButtonValue<int> m_BtMoves2;
    ButtonValue<int> m_BtDifficulty;
    ButtonValue<int> m_BtPrice;
    ButtonValue<string> m_BtLoadLevel;
    ButtonValue<bool> m_BtSwitchMode;
    ButtonValue<float> m_BtZoomAngle;
    ButtonValue<float> m_BtZoomMacaron;
    Button m_BtShowGUIKeeper;
    GameObject m_GOGUIKeeper;

    /// <summary>
    /// Static, so it survives the scene reload started by the Load Level button, and ScStart's
    /// InitWithPto then picks it up. The Back button clears it. Edit also points it at the test
    /// snapshot so that the selector and InitWithPto rebuild from it.
    /// </summary>
    public static LevelPto m_Ptotoload = null;

    Rect m_MovesRect1, m_MovesRect2, m_TutoNameRect, m_DifficultyRect, m_PriceRect,m_InputModeRect,m_SwitchModeRect,
        m_ZoomRect,m_ZoomAngleRect,m_ZoomMacaronRect;
    /// <summary>
    /// Set by the save action when the target file exists. While it is true, ScOnGUI shows the
    /// Yes/Cancel prompt, and either answer clears it.
    /// </summary>
    bool m_AskOverwrite = false;

    /// <summary>
    /// Mirrors whether the "LayerInfo" button layer is enabled. ScOnGUI draws the info labels only
    /// while it is true.
    /// </summary>
    bool m_LayerInfo = false;
    /// <summary>
    /// Both are built by TestLevel. m_PtoTemp is filtered and loaded for play, and m_PtoTemp2 keeps
    /// the unfiltered element list for Edit.
    /// </summary>
    public LevelPto m_PtoTemp = null;
    public LevelPto m_PtoTemp2 = null;
    ButtonContainer m_BtZoomC;
    ButtonValue<float> m_BtZoomValue;
    ButtonValue<LvInst.InputMode> m_BtInputMode;
    //CbGoalMgr
    ButtonValue<CbGoalMgr.CbType> m_BtGoalType;
    ButtonValue<int> m_BtGoalColor;
    ButtonValue<int> m_BtGoalNb;
    Button m_BtGoalAdd;
    Button m_BtGoalRemove;
    //Undo
    //Don't use CurrentIndex & undo history , because they would change (doesn't save changes made after loading the level)
    //when switching to test mode (set to a index  0 with an empty list) . Memorize index and undo list to UpdateEditList to currentedit
    int m_CurrentIndex;
    /// <summary>
    /// Filled from the undo manager's history copy in TestLevel and handed back to LoadHistory in
    /// Edit.
    /// </summary>
    List<List<EltBase>> m_EditUndoHistory;

    /// <summary>
    /// Selects which activation dictionary and button dictionary AddRuleButtons works on.
    /// </summary>
    private enum RuleType
    {
        Rule,
        Spell,
        CommonSpell,
        Combo,
        Theorem,
    }
    /// <summary>
    /// Activation flags keyed by rule name or enum name. CreateRulesSelector seeds them from
    /// m_Ptotoload and AddRuleButtons toggles them. The save action and TestLevel turn the entries
    /// set to true into the prototype's active lists.
    /// </summary>
    Dictionary<string, bool> m_DActivatedRules = new Dictionary<string, bool>();
    Dictionary<string, bool> m_DActivatedSpells = new Dictionary<string, bool>();
    Dictionary<string, bool> m_DActivatedRuleSpells = new Dictionary<string, bool>();
    Dictionary<string, bool> m_DActivatedCombo = new Dictionary<string, bool>();
    Dictionary<string, bool> m_DActivatedTheorem = new Dictionary<string, bool>();
    /// <summary>
    /// Per-name selector buttons, registered by AddRuleButtons. Dictionary.Add throws on a repeated
    /// name, so ResetRulesSelector clears these before rebuilding.
    /// </summary>
    Dictionary<string, ButtonMenu> m_DButtonRule = new Dictionary<string, ButtonMenu>();
    Dictionary<string, ButtonMenu> m_DButtonSpell = new Dictionary<string, ButtonMenu>();
    Dictionary<string, ButtonMenu> m_DButtonComSpell = new Dictionary<string, ButtonMenu>();
    Dictionary<string, ButtonMenu> m_DButtonCombo = new Dictionary<string, ButtonMenu>();
    Dictionary<string, ButtonMenu> m_DButtonTheorem = new Dictionary<string, ButtonMenu>();

    protected override void ScAwake()
    {
    }

    /// <summary>
    /// Flips the flag and enables or disables every button registered under the "LayerInfo" layer.
    /// That includes the info container, the rules container and the Active Rules button.
    /// </summary>
    void ToggleLayerInfo()
    {
        m_LayerInfo = !m_LayerInfo;
        MonoSingleton<ButtonMgr>.Instance.SetLayerEnabled("LayerInfo", m_LayerInfo);
    }

    /// <summary>
    /// Sets every point returned by the graph manager to minimized. AllPntMaxi below does the
    /// reverse.
    /// </summary>
    void AllPntMini()
    {
        List<EltPoint> lpnt = m_LvlInst.m_ELtGraphMgr.GetLPoint();
        for (int j = 0; j < lpnt.Count; j++)
        {
            lpnt[j].SetMinimized(true);
        }
    }

    void AllPntMaxi()
    {
        List<EltPoint> lpnt = m_LvlInst.m_ELtGraphMgr.GetLPoint();
        for (int j = 0; j < lpnt.Count; j++)
        {
            lpnt[j].SetMinimized(false);
        }
    }

    /// <summary>
    /// Puts every element from GetFullElements(true) into the Starter state, passing true as the
    /// second SetState argument.
    /// </summary>
    void AllToStarter()
    {
        List<EltBase> lelt = m_LvlInst.m_ELtGraphMgr.GetFullElements(true);
        for (int i = 0; i < lelt.Count; i++)
        {
            lelt[i].SetState(EltBase.State.Starter, true);
        }
    }

    /// <summary>
    /// Order matters here. m_Menu must exist before CreateRuleButtons adds to it. m_LvlInst must
    /// exist before CreatePtoEditor reads its rule manager. InitWithPto runs before the info
    /// buttons read m_LvlInst.m_Pto, because it may replace that prototype with m_Ptotoload.
    /// </summary>
    protected override void ScStart()
    {
        //Menu : create
        m_Menu = new ButtonMenu("Menu",new Vector2(0,0.4f),new Vector2(130,30));
        m_Menu.PixelInset = new Vector2(65, 0);
        m_Menu.Orientation = ButtonMenu.ORIENTATION.VERTI;
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_Menu,"");

        Button bt = new Button("Info", new Vector2(0.1f,0.3f),new Vector2(40,40));
        bt.InputUp += ToggleLayerInfo;
        m_Menu.AddButton(bt);


        ButtonMenu bts = new ButtonMenu("Action", Vector2.zero, Vector2.zero);
        m_Menu.AddButton(bts);

        Button BtPntMini = new Button("PntMini");
        BtPntMini.InputUp += AllPntMini;
        bts.AddButton(BtPntMini);
        Button BtPntMaxi = new Button("PntMaxi");
        BtPntMaxi.InputUp += AllPntMaxi;
        bts.AddButton(BtPntMaxi);

        Button BtAllStarter = new Button("AllStarter");
        BtAllStarter.InputUp += AllToStarter;
        bts.AddButton(BtAllStarter);


        SkinMgr.Inst.SetStyle("Night");

        m_BtZoomC = new ButtonContainer("BtZoomC", new Vector2(0.16f, 0.94f), new Vector2(50, 50), true);
        m_BtZoomC.Orientation = ButtonMenu.ORIENTATION.HORI;
        // BTUpdate keeps rewriting this button's value from GUIUtil.m_ZoomFactor, so it follows
        // the current zoom.
        m_BtZoomValue = new ButtonValue<float>(GUIUtil.m_ZoomFactor, "Zoom", new Vector2(0.16f,0.94f), new Vector2(50, 50),false, false);

        m_BtZoomValue.BTUpdate += () =>
            {
                m_BtZoomValue.SetValue(GUIUtil.m_ZoomFactor);
            };

        CreateRuleButtons();

        // Builds the editor prototype from the new instance's rule manager and loads it.
        // InitWithPto below then overlays a loaded level if one is queued.
        m_LvlInst = new LvInst(LvInst.Mode.Editor);
        LevelPtoBk.Inst.CreatePtoEditor(m_LvlInst.m_RlMgr);
        m_LvlInst.LoadPto(LevelPtoBk.m_LevelPtoEditor);

        ScTower.m_ModeToLoad = ScTower.Mode.Start;

        CreateScBackButton("Intro");

        // The Back button is looked up by name, so this must come after CreateScBackButton.
        Button BtBack = MonoSingleton<ButtonMgr>.Instance.GetButton("Back");
        BtBack.InputDown += () => { ScEditor.m_Ptotoload = null; };

        CreateRulesSelector();

        CreateSaveButton();
        CreateUpdateChapterButton();
        CreateLoadLevelButton();

        InitWithPto();

        m_BtClearAll = new Button("ClearAll", new Vector2(0,1), new Vector2(80, 80));
        m_BtClearAll.PixelInset = new Vector2(40, -40);// temporary hack for editor button visiblity
        m_BtClearAll.InputUp += ClearLElt;
        bts.AddButton(m_BtClearAll);


        m_BtTest = new Button("Test Level", new Vector2(1f, 0.85f), new Vector2(150, 40));
        m_BtTest.PixelInset = new Vector2(-75, 0);
        m_BtTest.InputUp += TestLevel;
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtTest, "");

        m_BtEdit = new Button("Edit Level", new Vector2(1f, 0.85f), new Vector2(150, 40));
        m_BtEdit.PixelInset = new Vector2(-75, 0);
        m_BtEdit.InputUp += Edit;
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtEdit, "");
        // Edit Level starts inactive, which matches m_ActiveBtEdit being false, the value
        // LateUpdate enforces.
        m_BtEdit.m_Activated = false;

        m_BtChapterEdit = new Button("ChapterEdit", new Vector2(1, 0), new Vector2(90, 80));
        m_BtChapterEdit.PixelInset = new Vector2(-40, 40);

        // Sets ScChapterEdition's static start flag before switching scenes by name.
        m_BtChapterEdit.InputUp += () =>
            {
                ScChapterEdition.m_StartOnLevelPage = true;
                Application.LoadLevel("ScChapterEdition");
            };

        //Info Layer
        m_BtInfoLayer = new ButtonContainer("Info Layer", new Vector2(0.45f, 0.35f), new Vector2(200, 30), true);
        m_BtInfoLayer.Orientation = ButtonMenu.ORIENTATION.VERTI;
        // Registered under "LayerInfo", so ToggleLayerInfo shows and hides the whole container.
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtInfoLayer, "LayerInfo");

        // The level name field sits in the default layer. Its value is copied into the prototype
        // on save and also names the saved file.
        m_BtLevelName = new ButtonValue<string>("", "LevelName", new Vector2(0.4f,0.96f), new Vector2(200, 30),true ,false);
        m_BtLevelName.PixelInset = new Vector2(152,0);
        m_BtLevelName.SetValue(m_LvlInst.m_Pto.m_Name);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtLevelName, "");

        // The values of the tuto name, difficulty, price and move-count fields reach the prototype
        // only when Save to Pto is pressed.
        m_BtTutoName = new ButtonValue<string>("", "TutoName", new Vector2(1, 1), new Vector2(120, 30), true, false);
        m_BtTutoName.PixelInset = new Vector2(-60, -25);
        m_BtTutoName.SetValue(m_LvlInst.m_Pto.m_TutoName);
        m_BtInfoLayer.AddButton(m_BtTutoName);

        m_BtDifficulty = new ButtonValue<int>(0, "Difficulty", new Vector2(1, 1), new Vector2(30, 30), true, false);
        m_BtDifficulty.PixelInset = new Vector2(-15, -55);
        m_BtDifficulty.SetValue(m_LvlInst.m_Pto.m_Difficulty);
        m_BtInfoLayer.AddButton(m_BtDifficulty);

        m_BtPrice = new ButtonValue<int>(0, "Price", new Vector2(1, 1), new Vector2(50, 25), true, false);
        m_BtPrice.PixelInset = new Vector2(-20, -82);
        m_BtPrice.SetValue(m_LvlInst.m_Pto.m_CoinsPrice);
        m_BtInfoLayer.AddButton(m_BtPrice);

        m_BtMoves1 = new ButtonValue<int>(0, "NbMoves 1", new Vector2(1, 1), new Vector2(50, 30), true, false);
        m_BtMoves1.PixelInset = new Vector2(-230, -55);
        m_BtMoves1.SetValue(m_LvlInst.m_Pto.m_NbMovesMin1);
        m_BtInfoLayer.AddButton(m_BtMoves1);

        m_BtMoves2 = new ButtonValue<int>(0, "NbMoves 2", new Vector2(1, 1), new Vector2(50, 30), true, false);
        m_BtMoves2.PixelInset = new Vector2(-230, -25);
        m_BtMoves2.SetValue(m_LvlInst.m_Pto.m_NbMovesMin2);
        m_BtInfoLayer.AddButton(m_BtMoves2);

        m_BtInputMode = new ButtonValue<LvInst.InputMode>(m_LvlInst.m_Pto.m_StartInputMode, "BtInputMode", new Vector2(1,0.65f), new Vector2(150, 40),true,false);
        m_BtInputMode.PixelInset += new Vector2(-75, 75);
        // Writes the choice both to the prototype's start mode and to the live input mode. It then
        // refreshes the goal buttons, which are shown only for Combo.
        m_BtInputMode.InputUp += () => { m_LvlInst.m_Pto.m_StartInputMode = m_BtInputMode.GetValue(); m_LvlInst.m_InputMode = m_BtInputMode.GetValue(); 
        ComputeBtGoalVisibility();};
        m_LvlInst.m_InputMode = m_BtInputMode.GetValue();
        m_BtInfoLayer.AddButton(m_BtInputMode);

        m_BtSwitchMode = new ButtonValue<bool>(false, "Use Switch Button", new Vector2(1, 1), new Vector2(50, 40), true, false);
        m_BtSwitchMode.PixelInset = new Vector2(-230, -90);
        m_BtSwitchMode.SetValue(m_LvlInst.m_Pto.m_UseSwitchModeButton);
        // Unlike the other info fields, this one writes into the prototype as soon as it is
        // released.
        m_BtSwitchMode.InputUp += () => { m_LvlInst.m_Pto.m_UseSwitchModeButton = m_BtSwitchMode.GetValue();                
        };
        m_BtInfoLayer.AddButton(m_BtSwitchMode);

        m_BtInfoLayer.AddButton(m_BtZoomValue);

        m_BtZoomAngle = new ButtonValue<float>(100, "ZoomAngle", new Vector2(1, 1), new Vector2(30, 30), true, false);
        m_BtZoomAngle.PixelInset = new Vector2(-15, -55);
        // Zoom angle and macaron zoom are edited as percentages. A stored 0.75 shows as 75, and
        // the save action multiplies by 0.01 to store 0.75 again.
        m_BtZoomAngle.SetValue(m_LvlInst.m_Pto.m_ZoomAngle * 100);
        m_BtInfoLayer.AddButton(m_BtZoomAngle);

        m_BtZoomMacaron = new ButtonValue<float>(100, "ZoomMacaron", new Vector2(1, 1), new Vector2(30, 30), true, false);
        m_BtZoomMacaron.PixelInset = new Vector2(-15, -55);
        m_BtZoomMacaron.SetValue(m_LvlInst.m_Pto.m_ZoomMacaron * 100);
        m_BtInfoLayer.AddButton(m_BtZoomMacaron);

        //input Mode = combo : set goal
        m_BtGoalColor = new ButtonValue<int>(-1, "BtGoalColor", new Vector2(1,0.57f), new Vector2(75, 25), true, false);
        m_BtGoalColor.PixelInset += new Vector2(-40, 75);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtGoalColor, "");
        

        m_BtGoalType = new ButtonValue<CbGoalMgr.CbType>(CbGoalMgr.CbType.Length, "BtGoalType", new Vector2(1,0.57f), new Vector2(75, 25), true, false);
        m_BtGoalType.PixelInset += new Vector2(-115, 75);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtGoalType, "");

        m_BtGoalNb = new ButtonValue<int>(1, "BtGoalNb", new Vector2(1,0.57f), new Vector2(30, 25), true, false);
        m_BtGoalNb.PixelInset += new Vector2(-170, 75);
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtGoalNb, "");

        m_BtGoalAdd = new Button("AddGoal", new Vector2(1, 0.6f), new Vector2(75, 25));
        m_BtGoalAdd.PixelInset += new Vector2(-40, 75);
        m_BtGoalAdd.InputUp += () =>
            {
                // Builds one goal from the three fields, with the color field going into
                // m_GroupID, and appends it to the prototype's goal list.
                CbGoalMgr.CbDescriptor cbgoal = new CbGoalMgr.CbDescriptor();
                cbgoal.m_Nb = m_BtGoalNb.GetValue();
                cbgoal.m_Type = m_BtGoalType.GetValue();
                cbgoal.m_GroupID = m_BtGoalColor.GetValue();
                m_LvlInst.m_Pto.m_LGoalDesc.Add(cbgoal);
            };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtGoalAdd, "");

        m_BtGoalRemove = new Button("DelGoal", new Vector2(1, 0.6f), new Vector2(75, 25));
        m_BtGoalRemove.PixelInset += new Vector2(-115, 75);
        m_BtGoalRemove.InputUp += () =>
            {
                // Removes only the most recent goal, and does nothing when the list is empty.
                int currentGoalTypecount = m_LvlInst.m_Pto.m_LGoalDesc.Count;
                if(currentGoalTypecount > 0)
                {
                    m_LvlInst.m_Pto.m_LGoalDesc.RemoveAt(currentGoalTypecount - 1);
                }
            };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtGoalRemove, "");
        // Hides the goal controls unless the loaded prototype starts in Combo mode.
        ComputeBtGoalVisibility();


        MouseUtil.m_ZoomControl = true;
        MouseUtil.m_MoveControl = true;
        MouseUtil.m_SpecialMoveMouseInput = 2;
        MouseUtil.m_SpecialMoveNbrTouch = 2;
        // Records the zoom factor and position at scene start as MouseUtil's initial values.
        MouseUtil.m_ZoomFactorInitial = GUIUtil.m_ZoomFactor;
        MouseUtil.m_ZoomPosInitial = GUIUtil.m_ZoomPos;



        m_GOGUIKeeper = GameObject.Find("GUI");
        m_BtShowGUIKeeper = new Button("GUIKeeper", new Vector2(0.9f, 0.95f), new Vector2(80, 40));
        // Shows or hides the scene object named "GUI", starting from shown.
        m_BtShowGUIKeeper.InputUp += () => { m_ShowGUIKeeper = !m_ShowGUIKeeper; m_GOGUIKeeper.SetActive(m_ShowGUIKeeper); };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtShowGUIKeeper, "");
    }


    private bool m_ActiveBtTest = true;

    bool m_ShowGUIKeeper = true;

    /// <summary>
    /// Visibility follows the prototype's start input mode, not the live m_LvlInst.m_InputMode.
    /// </summary>
    void ComputeBtGoalVisibility()
    {
        m_BtGoalAdd.IsVisible = (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo);
        m_BtGoalRemove.IsVisible = (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo);
        m_BtGoalNb.IsVisible = (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo);
        m_BtGoalType.IsVisible =  (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo);
        m_BtGoalColor.IsVisible= (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo);
    }

    //Rules
    void CreateRuleButtons()
    {

        // Called from ScStart and again from Edit. Edit first removes the old "Rules :" menu by
        // name.
        m_MainMenuBt = new ButtonMenu("Rules :", new Vector2(0, 0.2f), new Vector2(130, 30));
        m_MainMenuBt.PixelInset = new Vector2(65, 0);
        m_MainMenuBt.Orientation = ButtonMenu.ORIENTATION.HORI;
        m_MainMenuBt.InterBt = new Vector2(0, 1);
        m_Menu.AddButton(m_MainMenuBt);
    }

    /// <summary>
    /// Returns from play mode. It removes the play-mode buttons by name, tears down and rebuilds
    /// the managers in Editor mode, and points m_Ptotoload at the snapshot taken by TestLevel so
    /// that the selector and InitWithPto rebuild from it. It then reactivates the editor buttons,
    /// recreates the three buttons TestLevel removed, and restores the saved undo history and
    /// index. Because m_Ptotoload keeps pointing at the snapshot afterwards, a later TestLevel
    /// takes the level name from it.
    /// </summary>
    public void Edit()
    {
        //---------Edit MODE
        m_LvlInst.m_BTselec.m_Activated = true;
        m_LvlInst.m_IRMgr.m_BtMode.m_Activated = true;
        // Drops the play session's undo records. The editor's own history is reloaded further
        // down.
        m_LvlInst.m_UndoMgr.Kill();
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("BtMode");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Selector");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("ToolBar");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtSave);
        MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtUpdateChapter);
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Rules :");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Load Level");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("LevelToLoad");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("BtSide");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Shape");

        MonoSingleton<ButtonMgr>.Instance.ClearCache();
        ShapeMgr.Inst.ClearAll();
        m_LvlInst.m_Mode = LvInst.Mode.Editor;
        m_LvlInst.KillMgr();
        CreateRuleButtons();
        m_LvlInst.InitMgr();
        LevelPtoBk.Inst.CreatePtoEditor(m_LvlInst.m_RlMgr);
        m_LvlInst.m_Pto = LevelPtoBk.m_LevelPtoEditor;
        m_LvlInst.LoadPto(m_LvlInst.m_Pto);
        
        // m_PtoTemp2 holds the elements and choices captured when testing started, so the rule
        // selector and InitWithPto rebuild the editor from that snapshot rather than from
        // play-mode state. The selector reads it first, as InitWithPto replaces its tool list.
        m_Ptotoload = m_PtoTemp2;
        ResetRulesSelector();

        InitWithPto();

        // Replaces the live prototype's active tool list with the tool list of the editor
        // prototype rebuilt from m_RlMgr, so editing offers the editor prototype's tools rather
        // than the tested subset.
        m_LvlInst.m_Pto.m_LActiveTool.Clear();
        m_LvlInst.m_Pto.m_LActiveTool.AddRange(LevelPtoBk.m_LevelPtoEditor.m_LActiveTool);

        m_BtChapterEdit.m_Activated = true;
        m_BtShowRules.m_Activated = true;
        m_BtClearAll.m_Activated = true;
        m_BtBack.m_Activated = true;
        m_MainContainer.m_Activated = true;
        m_BtZoomC.m_Activated = true;
        m_BtDifficulty.m_Activated = true;
        m_BtPrice.m_Activated = true;
        m_BtMoves1.m_Activated = true;
        m_BtMoves2.m_Activated = true;
        m_BtTutoName.m_Activated = true;
        m_Menu.m_Activated = true;

        // These three buttons were removed, not deactivated, by TestLevel, so they are created
        // again here.
        CreateSaveButton();
        CreateUpdateChapterButton();
        CreateLoadLevelButton();

        m_LvlInst.m_Pto.m_LActiveTool.Clear();
        LevelPtoBk.Inst.CreatePtoEditor(m_LvlInst.m_RlMgr);
        m_LvlInst.m_Pto.m_LActiveTool.AddRange(LevelPtoBk.m_LevelPtoEditor.m_LActiveTool);
        m_LvlInst.m_UndoMgr.LoadHistory(m_EditUndoHistory);
        //restore current state
        m_LvlInst.m_UndoMgr.m_CurrentIndex = m_CurrentIndex;
        // Swaps which of the Test and Edit buttons LateUpdate keeps active.
        m_ActiveBtTest = true;
        m_ActiveBtEdit = false;


    }

    /// <summary>
    /// Enters play mode. Two prototypes share zoom, name, goal list and start mode. m_PtoTemp gets
    /// the active lists and a filtered element list and is the one loaded. m_PtoTemp2 gets the full
    /// element list for Edit. The undo history and index are stored before the undo manager is
    /// killed. Editor-only buttons are deactivated, and the save and load buttons are removed.
    /// </summary>
    public void TestLevel()
    {
        //---------PLAY MODE
        m_BtZoomC.m_Activated = false;
        ShapeMgr.Inst.ClearAll();
        m_PtoTemp = new LevelPto();
        m_PtoTemp2 = new LevelPto();
        // The zoom position comes from the current camera state in GUIUtil, not from the
        // prototype.
        m_PtoTemp.m_ZoomPos = m_PtoTemp2.m_ZoomPos = GUIUtil.m_ZoomPos;
        m_PtoTemp.m_ZoomStart = m_PtoTemp2.m_ZoomStart = m_LvlInst.m_Pto.m_ZoomStart;
        m_PtoTemp.m_ZoomAngle = m_PtoTemp2.m_ZoomAngle = m_LvlInst.m_Pto.m_ZoomAngle;
        m_PtoTemp.m_ZoomMacaron = m_PtoTemp2.m_ZoomMacaron = m_LvlInst.m_Pto.m_ZoomMacaron;


        // Uses "LevelX" unless a level was loaded, in which case the loaded prototype's name is
        // kept.
        m_PtoTemp.m_Name = m_PtoTemp2.m_Name = "LevelX";
        // The goal list is assigned, not copied, so both snapshots and the live prototype refer to
        // the same goal list.
        m_PtoTemp.m_LGoalDesc = m_PtoTemp2.m_LGoalDesc = m_LvlInst.m_Pto.m_LGoalDesc;
        m_PtoTemp.m_StartInputMode = m_PtoTemp2.m_StartInputMode = m_LvlInst.m_Pto.m_StartInputMode;

        if(m_Ptotoload!=null)
                m_PtoTemp.m_Name = m_PtoTemp2.m_Name = m_Ptotoload.m_Name;     
        

        // Only entries set to true become active, so anything toggled off in the selector is
        // unavailable during the test.
        foreach (KeyValuePair<string, bool> kvp in m_DActivatedRules)
        {
            if (kvp.Value) { m_PtoTemp.m_LActiveTool.Add(kvp.Key); }
        }
        foreach (KeyValuePair<string, bool> kvp in m_DActivatedRuleSpells)
        {
            if (kvp.Value) { m_PtoTemp.m_LActiveRuleSpells.Add(kvp.Key); }
        }
        foreach (KeyValuePair<string, bool> kvp in m_DActivatedCombo)
        {
            if (kvp.Value) { m_PtoTemp.m_LActiveCombo.Add(kvp.Key); }
        }
        foreach (KeyValuePair<string, bool> kvp in m_DActivatedTheorem)
        {
            if (kvp.Value) { m_PtoTemp.m_LActiveTheorem.Add(kvp.Key); }
        }

        // Two separate lists holding the same element objects, so filtering m_PtoTemp's list below
        // leaves m_PtoTemp2's list intact.
        m_PtoTemp.m_LStartingElt = new List<EltBase>(m_LvlInst.m_ELtGraphMgr.GetAllElementsNoCargo());
        m_PtoTemp2.m_LStartingElt = new List<EltBase>(m_LvlInst.m_ELtGraphMgr.GetAllElementsNoCargo());
        // m_PtoTemp2 gets the active rules, combos and theorems that the rule selector reads back.
        m_PtoTemp2.m_LActiveTool.AddRange(m_PtoTemp.m_LActiveTool);
        m_PtoTemp2.m_LActiveCombo.AddRange(m_PtoTemp.m_LActiveCombo);
        m_PtoTemp2.m_LActiveTheorem.AddRange(m_PtoTemp.m_LActiveTheorem);



        // Drops null entries, Constructed elements and subclasses of ELtCargoBase. IsSubclassOf is
        // false for ELtCargoBase itself. After RemoveAt, i-- makes the loop re-check the element
        // that shifted into the same index. For [A, null, B], removing null at i=1 steps back so B
        // is checked at index 1.
        for (int i = 0; i < m_PtoTemp.m_LStartingElt.Count; i++)
        {

            if (m_PtoTemp.m_LStartingElt[i] == null || 
                m_PtoTemp.m_LStartingElt[i].GetState()== EltBase.State.Constructed ||
                m_PtoTemp.m_LStartingElt[i].GetType().IsSubclassOf(typeof(ELtCargoBase)))
            {
                m_PtoTemp.m_LStartingElt.RemoveAt(i);
                i--;
            }

        }
        m_LvlInst.m_BTselec.m_Activated = false;
        m_LvlInst.m_IRMgr.m_BtMode.m_Activated = false;
        
        // The rule manager's spell menu stays active only when PrefMgr.m_ShowRuleSpellMenu is set.
        if(!PrefMgr.m_ShowRuleSpellMenu)
            m_LvlInst.m_RlMgr.m_MainMenuBt.m_Activated = false;

        m_LvlInst.m_RlMgr.m_ToolBarMenuBt.m_Activated = false;



        m_EditUndoHistory = new List<List<EltBase>>();
        m_EditUndoHistory = LvInst.m_Inst.m_UndoMgr.GetHistoryCopy();
        // Edit reloads this list and restores m_CurrentIndex against it, so both must be captured
        // before Kill clears the undo manager.
        // The index is read before Kill, which resets it; Edit writes this value back after
        // LoadHistory.
        m_CurrentIndex = m_LvlInst.m_UndoMgr.m_CurrentIndex;
        m_LvlInst.m_UndoMgr.Kill();



        MonoSingleton<ButtonMgr>.Instance.ClearCache();
        // The rule manager's main menu is destroyed before KillMgr and InitMgr rebuild the
        // managers in Play mode.
        RlMgr.m_Inst.m_MainMenuBt.DestroyBt();
        m_LvlInst.m_Mode = LvInst.Mode.Play;
        m_LvlInst.KillMgr();
        m_LvlInst.InitMgr();
        // Play runs on the filtered copy. Edit later restores the editor from m_PtoTemp2.
        m_LvlInst.LoadPto(m_PtoTemp);





        // Edit reactivates this same set of buttons, plus the zoom container.
        m_BtShowRules.m_Activated = false;
        m_BtClearAll.m_Activated = false;
        m_BtBack.m_Activated = false;
        m_MainContainer.m_Activated = false;
        m_BtChapterEdit.m_Activated = false;
        m_BtDifficulty.m_Activated = false;
        m_BtPrice.m_Activated = false;
        m_BtMoves1.m_Activated = false;
        m_BtMoves2.m_Activated = false;
        m_BtTutoName.m_Activated = false;
        m_Menu.m_Activated = false;


        MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtSave);
        MonoSingleton<ButtonMgr>.Instance.RemoveButton(m_BtUpdateChapter);
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("Load Level");
        MonoSingleton<ButtonMgr>.Instance.RemoveButton("LevelToLoad");
        // Play starts with the input rule manager in its Draw function mode.
        LvInst.m_Inst.m_IRMgr.SetFuncMode(InputRuleMgr.Mode.Draw);
        MonoSingleton<ButtonMgr>.Instance.ClearCache();
        ComputeBtGoalVisibility();
        m_ActiveBtTest = false;
        m_ActiveBtEdit = true;
    }

    /// <summary>
    /// Does nothing when no prototype is queued. Otherwise it copies elements, name and start mode
    /// into the editor prototype, builds the starting elements into the graph and makes the queued
    /// prototype the live one. It then restores its zoom and swaps its tool list for the editor
    /// prototype's list.
    /// </summary>
    void InitWithPto()
    {
        if (m_Ptotoload != null)
        {
            LevelPtoBk.m_LevelPtoEditor.m_LStartingElt = m_Ptotoload.m_LStartingElt;
            LevelPtoBk.m_LevelPtoEditor.m_Name = m_Ptotoload.m_Name;
            LevelPtoBk.m_LevelPtoEditor.m_StartInputMode = m_Ptotoload.m_StartInputMode;
            // The second deserialization pass runs only after the whole starting list has been
            // added.
            m_LvlInst.m_ELtGraphMgr.AddStartingElt(m_Ptotoload.m_LStartingElt, true);
            m_LvlInst.m_ELtGraphMgr.DeserializeSecondPass();
            m_LvlInst.m_Pto = m_Ptotoload;
            LevelPtoBk.Inst.CreatePtoEditor(m_LvlInst.m_RlMgr);

            GUIUtil.m_ZoomPos = m_Ptotoload.m_ZoomPos;
            // The starting zoom factor comes from m_ZoomStart, the value the save action records.
            GUIUtil.m_ZoomFactor = m_Ptotoload.m_ZoomStart;
            m_LvlInst.m_Pto.m_LActiveTool.Clear();
            LevelPtoBk.Inst.CreatePtoEditor(m_LvlInst.m_RlMgr);
            m_LvlInst.m_Pto.m_LActiveTool.AddRange(LevelPtoBk.m_LevelPtoEditor.m_LActiveTool);
            m_LvlInst.SetInputMode(m_Ptotoload.m_StartInputMode);


        }
    }

    /// <summary>
    /// All ten dictionaries are emptied first because CreateRulesSelector adds with Dictionary.Add,
    /// which throws on keys left from a previous build.
    /// </summary>
    public void ResetRulesSelector()
    {
        m_DActivatedRules.Clear();
        m_DActivatedSpells.Clear();
        m_DActivatedRuleSpells.Clear();
        m_DActivatedCombo.Clear();
        m_DActivatedTheorem.Clear();
        m_DButtonRule.Clear();
        m_DButtonSpell.Clear();
        m_DButtonComSpell.Clear();
        m_DButtonCombo.Clear();
        m_DButtonTheorem.Clear();
        CreateRulesSelector();
    }

    /// <summary>
    /// Empties the graph and the goal list. Because the goal list object is shared with TestLevel's
    /// snapshots, those snapshots lose their goals too.
    /// </summary>
    public void ClearLElt()
    {
        m_LvlInst.m_ELtGraphMgr.Reset();
        m_LvlInst.m_Pto.m_LGoalDesc.Clear();
    }

    /// <summary>
    /// Adds one flag per rule in RlMgr.m_Inst.m_LRule, per CbType below Length and per Theorem
    /// below NbMax. A flag is true only if m_Ptotoload names it in the matching active list. Then
    /// it builds or empties the main container and fills four category menus. A repeated rule name
    /// makes Add throw.
    /// </summary>
    private void CreateRulesSelector()
    {
            //Mode Selection :
            for (int i = 0; i < RlMgr.m_Inst.m_LRule.Count; i++)
            {
                string name = RlMgr.m_Inst.m_LRule[i].m_Name;
                bool val = false;

                if (m_Ptotoload != null)
                {
                    if (m_Ptotoload.m_LActiveTool.Contains(name))
                    {
                        val = true;
                    }
                }
                m_DActivatedRules.Add(name,val);
            }
            // CbType.Length serves as the count and is not listed itself. Each lower value becomes
            // a name through ToString.
            for (int i = 0; i < (int)CbGoalMgr.CbType.Length; i++)
            {
                string name = ((CbGoalMgr.CbType)i).ToString();
                bool val = false;

                if (m_Ptotoload != null)
                {
                    if (m_Ptotoload.m_LActiveCombo.Contains(name))
                    {
                        val = true;
                    }
                }
                    m_DActivatedCombo.Add(name, val);


            }
            // Same pattern for theorems: NbMax is the count and is not listed itself.
            for (int i = 0; i < (int)CbInputMgr.Theorem.NbMax; i++)
            {
                string name = ((CbInputMgr.Theorem)i).ToString();
                bool val = false;

                if (m_Ptotoload != null)
                {
                    if (m_Ptotoload.m_LActiveTheorem.Contains(name))
                    {
                        val = true;
                    }
                }
                    m_DActivatedTheorem.Add(name, val);


            }

            // The container is created once and registered in the LayerInfo layer. Later calls
            // only destroy its child buttons and refill it.
            if (m_MainContainer == null)
            {
                m_MainContainer = new ButtonContainer("Main Rules Menu", new Vector2(0.14f, 0.05f), new Vector2(180f, 30f), true);
                m_MainContainer.Orientation = ButtonMenu.ORIENTATION.HORI;
                MonoSingleton<ButtonMgr>.Instance.AddButton(m_MainContainer, "LayerInfo");
            }
            else
            {
                //destroy children
                m_MainContainer.DestroyButtonList();
            }

            ButtonMenu CatRulesBt = new ButtonMenu("Rules", Vector2.zero, new Vector2(150f, 30f));
            CatRulesBt.Orientation = ButtonMenu.ORIENTATION.VERTI;
            CatRulesBt.m_MaxElement = 20;
            ButtonMenu CatSpellsBt = new ButtonMenu("Spells", Vector2.zero, new Vector2(150f, 30f));
            CatSpellsBt.Orientation = ButtonMenu.ORIENTATION.VERTI;
            CatSpellsBt.m_MaxElement = 20;
            ButtonMenu CatComSpellsBt = new ButtonMenu("Rule Spells", Vector2.zero, new Vector2(150f, 30f));
            CatComSpellsBt.Orientation = ButtonMenu.ORIENTATION.VERTI;
            CatComSpellsBt.m_MaxElement = 20;
            ButtonMenu CatComboBt = new ButtonMenu("Combos", Vector2.zero, new Vector2(150f, 30f));
            CatComboBt.Orientation = ButtonMenu.ORIENTATION.VERTI;
            CatComboBt.m_MaxElement = 20;
            m_MainContainer.AddButton(CatRulesBt);
            m_MainContainer.AddButton(CatSpellsBt);
            m_MainContainer.AddButton(CatComSpellsBt);
            m_MainContainer.AddButton(CatComboBt);
            AddRuleButtons(CatRulesBt, RuleType.Rule);
            AddRuleButtons(CatSpellsBt, RuleType.Spell);
            AddRuleButtons(CatComSpellsBt, RuleType.CommonSpell);
            AddRuleButtons(CatComboBt, RuleType.Combo);
            // Theorem buttons go into the Combos menu after the combo buttons. That menu therefore
            // gets two Invert Activation buttons, each flipping its own dictionary.
            AddRuleButtons(CatComboBt, RuleType.Theorem);

            if (m_BtShowRules == null)
            {
                m_BtShowRules = new ButtonMenu("Active Rules", new Vector2(0.15f, 0.05f), new Vector2(100f, 30f));
                MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtShowRules, "LayerInfo");
            }
            else
            {
                m_BtShowRules.InputDown += null;
            }
            // The added handler toggles the visibility of the four category menus built in this
            // call.
            m_BtShowRules.InputDown += () =>
            {
                CatRulesBt.IsVisible = !CatRulesBt.IsVisible;
                CatSpellsBt.IsVisible = !CatSpellsBt.IsVisible;
                CatComSpellsBt.IsVisible = !CatComSpellsBt.IsVisible;
                CatComboBt.IsVisible = !CatComboBt.IsVisible;
            };
        }

    /// <summary>
    /// Records the live prototype's tuto name against its level in the chapter that contains the
    /// level, and writes that chapter to Resources/LD/Chapter/&lt;chapter name&gt;.txt. The tuto
    /// name is read from the prototype, which the tuto field updates only on Save to Pto. When no
    /// chapter lists the level, it logs a warning and writes nothing.
    /// </summary>
    void CreateUpdateChapterButton()
    {
        m_BtUpdateChapter = new ButtonMenu("Save Tuto To Chapter", new Vector2(0.28f, 0.96f), new Vector2(140, 30),new Button[0]);
        m_BtUpdateChapter.InputDown += () =>
        {
            if(m_LvlInst.m_Pto!=null)
            {
                string tutoName = m_LvlInst.m_Pto.m_TutoName;
                if(tutoName != string.Empty)
                {
                    string LevelName = m_LvlInst.m_Pto.m_Name;
                    ChapterPto chapc = ChapterMgr.m_Inst.GetLevelChapter(LevelName);
                    if(chapc==null)
                    {
                        Debug.LogWarning("Level "+LevelName+" not found in existing chapters");
                        return;
                    }
                    LevelTutoInfo ohsh = new LevelTutoInfo();
                    ohsh.m_LvlID = LevelName;
                    ohsh.m_TutoName = tutoName;

                    //delete old level and replace by new level
                    LevelTutoInfo old = chapc.m_LLevelTutoInfo.Find((LevelTutoInfo o) => { return o.m_LvlID == LevelName; });
                    // Find returns the first entry with this level ID, so only that entry is
                    // replaced by the new one.
                    if (old != null) { chapc.m_LLevelTutoInfo.Remove(old); }
                    chapc.m_LLevelTutoInfo.Add(ohsh);

                    //serialize chapter and save to file
                    string serializedChapter = chapc.Serialize();
                    FileUtil.SaveTxtInFile(serializedChapter, Application.dataPath + "/Resources/LD/Chapter/" + chapc.m_ChapterName + ".txt");
                    
                }
            }
        };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtUpdateChapter, "");
        
    }

    void CreateSaveButton()
    {
        // Rebuilds the prototype's active lists from the dictionaries, copies the info fields and
        // the current zoom into it, and picks the target path from the level name. If that file
        // exists, it only raises m_AskOverwrite and the write happens later from ScOnGUI.
        m_BtSave = new ButtonMenu("Save to Pto", new Vector2(0.4f, 0.96f), new Vector2(100f, 30f),new Button[0]);
        m_BtSave.InputDown += () =>
        {
            m_LvlInst.m_Pto.m_LActiveTool.Clear();

            foreach (KeyValuePair<string, bool> kvp in m_DActivatedRules)
            {
                if (kvp.Value) { m_LvlInst.m_Pto.m_LActiveTool.Add(kvp.Key); }
            }

            m_LvlInst.m_Pto.m_LActiveRuleSpells.Clear();
            foreach (KeyValuePair<string, bool> kvp in m_DActivatedRuleSpells)
            {
                if (kvp.Value) { m_LvlInst.m_Pto.m_LActiveRuleSpells.Add(kvp.Key); }
            }

            m_LvlInst.m_Pto.m_LActiveCombo.Clear();
            foreach (KeyValuePair<string, bool> kvp in m_DActivatedCombo)
            {
                if (kvp.Value) { m_LvlInst.m_Pto.m_LActiveCombo.Add(kvp.Key); }
            }
            m_LvlInst.m_Pto.m_LActiveTheorem.Clear();
            foreach (KeyValuePair<string, bool> kvp in m_DActivatedTheorem)
            {
                if (kvp.Value) { m_LvlInst.m_Pto.m_LActiveTheorem.Add(kvp.Key); }
            }

            m_LvlInst.m_Pto.m_Name = m_BtLevelName.GetValue();
            m_LvlInst.m_Pto.m_Difficulty = m_BtDifficulty.GetValue();
            m_LvlInst.m_Pto.m_CoinsPrice = m_BtPrice.GetValue();
            m_LvlInst.m_Pto.m_NbMovesMin1 = m_BtMoves1.GetValue();
            m_LvlInst.m_Pto.m_NbMovesMin2 = m_BtMoves2.GetValue();
            m_LvlInst.m_Pto.m_TutoName = m_BtTutoName.GetValue();
            // Converts the percentage fields back, so 75 becomes 0.75.
            m_LvlInst.m_Pto.m_ZoomAngle = m_BtZoomAngle.GetValue() * 0.01f;
            m_LvlInst.m_Pto.m_ZoomMacaron = m_BtZoomMacaron.GetValue() * 0.01f;
            m_LvlInst.m_Pto.m_ZoomStart = GUIUtil.m_ZoomFactor; //Need to get zoom & pos here because of the bad editor architecture
            m_FileSavePath = Application.dataPath + "/Resources/LD/Level/" + m_BtLevelName.GetValue() + ".txt";
            if (File.Exists(m_FileSavePath))
            {
                m_AskOverwrite = true;
            }
            else
            {
                DoSave();
            }
        };
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtSave, "");

    }

    void CreateLoadLevelButton()
    {
        // Presets the name field to the current level. Pressing the button checks that the file
        // exists on disk, loads it through FileUtil.LoadJson by its Resources-relative path,
        // queues it in m_Ptotoload and reloads this scene, whose ScStart then applies it.
        ButtonMenu LoadLvlBt = new ButtonMenu("Load Level", new Vector2(0.4f, 0.92f), new Vector2(100f, 30f),new Button[0]);
        m_BtLoadLevel = new ButtonValue<string>("", "LevelToLoad", new Vector2(0.5f, 0.92f), new Vector2(100f, 30f), true, false);
        m_BtLoadLevel.SetValue(m_LvlInst.m_Pto.m_Name);
        LoadLvlBt.InputDown += () =>
        {
            string path = "LD/Level/" + m_BtLoadLevel.GetValue();
            string CompletePath = Application.dataPath + "/Resources/" + path + ".txt";
            if(!File.Exists(CompletePath))
            {
                Debug.LogWarning("files at path " + CompletePath + " doesn't exist");
                return;
            }
            LevelPto pto = FileUtil.LoadJson(new LevelPto(), path, true);
            if (pto != null)
            {
                // Disables the LayerInfo layer before the reload, matching m_LayerInfo starting
                // false in the new scene instance.
                if(m_LayerInfo) { ToggleLayerInfo(); }//Toggles off layer info
                m_Ptotoload = pto;
                LoadLevel("ScEditor",true);
            }
        };
        MonoSingleton<ButtonMgr>.Instance.AddButton(LoadLvlBt, "");
        MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtLoadLevel, "");
    }

    /// <summary>
    /// Kept on the object so that a save deferred by the overwrite prompt writes to the path chosen
    /// when Save was pressed.
    /// </summary>
    string m_FileSavePath = string.Empty;
    /// <summary>
    /// Stores the graph's top elements and the current zoom position, then serializes the prototype
    /// to m_FileSavePath. Afterwards the in-memory tool list is reset to every rule name, while the
    /// written file keeps the chosen subset.
    /// </summary>
    void DoSave()
    {
        m_LvlInst.m_Pto.m_LStartingElt = m_LvlInst.m_ELtGraphMgr.GetTopElements();
        //Need to get zoom & pos here because of the bad editor architecture
        m_LvlInst.m_Pto.m_ZoomPos = GUIUtil.m_ZoomPos;
        FileUtil.SaveTxtInFile(m_LvlInst.m_Pto.Serialize(), m_FileSavePath);
        //Do that also here, so the level editor starts with all rules, not only active rules
        m_LvlInst.m_Pto.m_LActiveTool.Clear();
        List<RlBase> lRule = m_LvlInst.m_RlMgr.m_LRule;
        for (int i = 0; i < lRule.Count; i++)
        {
            m_LvlInst.m_Pto.m_LActiveTool.Add(lRule[i].m_Name);
        }
    }

    protected override void ScUpdate()
    {
        // Re-enables mouse move and zoom every frame and forces both element alphas to 1 before
        // the instance updates.
        MouseUtil.m_MoveControl = true;
        MouseUtil.m_ZoomControl = true;

        if (m_LvlInst != null)
        {
            m_LvlInst.m_ELtGraphMgr.m_AlphaBackGround = 1;
            m_LvlInst.m_ELtGraphMgr.m_AlphaForeground = 1;
            m_LvlInst.Update();
        }
    }

    protected override void ScFixedUpdate()
    {
        m_LvlInst.FixedUpdate();
    }

    /// <summary>
    /// In Editor mode it labels the point snapped within 30 units of the mouse with its ID and
    /// position. The overwrite prompt takes the place of the info labels while it is pending. In
    /// Combo start mode it also lists the goals.
    /// </summary>
    protected override void ScOnGUI()
    {
        m_LvlInst.OnGUI();
        if (m_LvlInst.m_Mode == LvInst.Mode.Editor)
        {
            EltPoint ElementPtInfo = (EltPoint)m_LvlInst.m_SnapMgr.GetSnapElt(MouseUtil.Inst.m_CurrentEvt.m_RealPos, 30f, SnapMgr.AcceptSnap.All, new string[1] { "EltPoint" });
            if (ElementPtInfo != null)
                FontMgr.GUILabel(GUIUtil.AdaptRealToScreen(RectExtension.Rect(ElementPtInfo.m_Pos, new Vector2(300,50))), ElementPtInfo.m_ID + " " + ElementPtInfo.m_Pos);

            if (m_AskOverwrite)
            {

                GUI.color = Color.black;
                GUI.Label(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x / 2 - 25, GUIUtil.IpadScreen.y / 2, 150, 100)), "File already exists. Overwrite?");
                GUI.color = Color.white;
                bool yes = GUI.Button(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x / 2 + 100, GUIUtil.IpadScreen.y / 2, 50, 30)), "Yes");
                bool no = GUI.Button(GUIUtil.AdaptToScreenR(new Rect(GUIUtil.IpadScreen.x / 2 + 150, GUIUtil.IpadScreen.y / 2, 60, 30)), "Cancel");
                // Yes writes to the stored path and Cancel drops the save. Until one is clicked,
                // the prompt is redrawn on each OnGUI call.
                if (yes)
                {
                    DoSave();
                    m_AskOverwrite = false;
                }
                else if (no)
                {
                    m_AskOverwrite = false;
                }
            }
            else if (m_LayerInfo)
            {

                // Each label is drawn to the left of its field by shifting the field's screen
                // rect. For Difficulty, x moves left 70 and the width becomes 65, leaving a
                // 5-pixel gap before the field.
                GUI.color = Color.white;
                m_TutoNameRect = m_BtTutoName.GetScreenRect();
                m_TutoNameRect.x -= 70;
                m_TutoNameRect.width = 65;
                GUI.Label(m_TutoNameRect, "Tuto Name");

                m_DifficultyRect = m_BtDifficulty.GetScreenRect();
                m_DifficultyRect.x -= 70;
                m_DifficultyRect.width = 65;
                GUI.Label(m_DifficultyRect, "Difficulty");

                m_PriceRect = m_BtPrice.GetScreenRect();
                m_PriceRect.x -= 70;
                m_PriceRect.width = 65;
                GUI.Label(m_PriceRect, "Price");

                m_MovesRect1 = m_BtMoves1.GetScreenRect();
                m_MovesRect1.x -= 75;
                m_MovesRect1.width = 70;
                GUI.Label(m_MovesRect1, "Nb Moves 1");

                m_MovesRect2 = m_BtMoves2.GetScreenRect();
                m_MovesRect2.x -= 75;
                m_MovesRect2.width = 70;
                GUI.Label(m_MovesRect2, "Nb Moves 2");

                m_InputModeRect = m_BtInputMode.GetScreenRect();
                m_InputModeRect.x -= 80;
                m_InputModeRect.width = 80;
                GUI.Label(m_InputModeRect, "Input mode");

                m_SwitchModeRect = m_BtSwitchMode.GetScreenRect();
                m_SwitchModeRect.x -= 150;
                m_SwitchModeRect.width = 150;
                GUI.Label(m_SwitchModeRect, "Use Switch Mode Button");


                m_ZoomRect = m_BtZoomValue.GetScreenRect();
                m_ZoomRect.x -= 100;
                m_ZoomRect.width = 95;
                m_ZoomRect.height += 10;
                GUI.Label(m_ZoomRect, "Zoom");

                m_ZoomAngleRect = m_BtZoomAngle.GetScreenRect();
                m_ZoomAngleRect.x -= 100;
                m_ZoomAngleRect.width = 95;
                m_ZoomAngleRect.height += 10;
                GUI.Label(m_ZoomAngleRect, "ZoomAngle");

                m_ZoomMacaronRect = m_BtZoomMacaron.GetScreenRect();
                m_ZoomMacaronRect.x -= 100;
                m_ZoomMacaronRect.width = 95;
                m_ZoomMacaronRect.height += 10;
                GUI.Label(m_ZoomMacaronRect, "ZoomMacaron");


            }

            //CbMgr layer
            if (m_LvlInst.m_Pto.m_StartInputMode == LvInst.InputMode.Combo)
            {
                for (int i = 0; i < m_LvlInst.m_Pto.m_LGoalDesc.Count; i++)
                {

                    // Goals are listed upward from y = 470 in 20-unit steps, so goal 0 is at 470
                    // and goal 1 at 450. Each line reads count, type and group ID.
                    Rect r = new Rect(GUIUtil.RefScreen.x - 160, 470 - i * 20, 200,20);
                    GUI.Label(GUIUtil.AdaptToScreenR(r,false), m_LvlInst.m_Pto.m_LGoalDesc[i].m_Nb.ToString() + " " +
                        m_LvlInst.m_Pto.m_LGoalDesc[i].m_Type.ToString() + " " +
                        m_LvlInst.m_Pto.m_LGoalDesc[i].m_GroupID.ToString());
                }

            }
        }


    }

    /// <summary>
    /// BAD CODE, The button logic should all be inside the button class
    /// </summary>
    void AddRuleButtons(ButtonMenu _CatBt, RuleType _RuleType)
    {
        // Picks the activation and button dictionaries for the category, then adds an Invert
        // button and one button per entry. Active entries are colored green and inactive ones red.
        // Name and Bt are declared inside the loop, so each handler toggles its own entry.
        // Registering in ActiveButton throws if the name is already there.
        Dictionary<string, bool> ActiveRules = null;
        Dictionary<string, ButtonMenu> ActiveButton = null;
        switch (_RuleType)
        {
            case (RuleType.Rule):
                ActiveRules = m_DActivatedRules;
                ActiveButton = m_DButtonRule;
                break;
            case (RuleType.Spell):
                ActiveRules = m_DActivatedSpells;
                ActiveButton = m_DButtonSpell;
                break;
            case (RuleType.CommonSpell):
                ActiveRules = m_DActivatedRuleSpells;
                ActiveButton = m_DButtonComSpell;
                break;
            case (RuleType.Combo):
                ActiveRules = m_DActivatedCombo;
                ActiveButton = m_DButtonCombo;
                break;
            case (RuleType.Theorem):
                ActiveRules = m_DActivatedTheorem;
                ActiveButton = m_DButtonTheorem;
                break;
            default:
                break;
        }

        ButtonMenu InvertBt = new ButtonMenu("Invert Activation", Vector2.zero, new Vector2(200f, 30f));
        InvertBt.InputDown += () =>
        {
            // Keys are copied first because the loop writes into the dictionary, which can
            // invalidate a live enumerator over Keys.
            List<string> lKey = new List<string>(ActiveRules.Keys);
            for (int i = 0; i < lKey.Count; i++)
            {
                string name = lKey[i];
                ActiveRules[name] =  !ActiveRules[name];
                // Recolors the entry's button by finding it by name in the category menu.
                _CatBt.FindButton(name).m_Color = ActiveRules[name] ? Color.green : Color.red;
            }
        };
        _CatBt.AddButton(InvertBt);


        foreach (KeyValuePair<string, bool> kvp in ActiveRules)
        {
            string Name = kvp.Key;
            ButtonMenu Bt = new ButtonMenu(Name, Vector2.zero, new Vector2(200f, 30f));
            Bt.m_Color = (ActiveRules[Name] ? Color.green : Color.red);
            Bt.InputDown += () =>
            {
                ActiveRules[Name] = !ActiveRules[Name];
                Bt.m_Color = (ActiveRules[Name] ? Color.green : Color.red);
            };
            _CatBt.AddButton(Bt);
            ActiveButton.Add(Name, Bt);
        }
    }

    public override void OnButtonBackClicked(bool _PlaySound = true)
    {
        // The level list is cleared and reloaded from LD/Level only when the base handler did not
        // start leaving the scene.
        base.OnButtonBackClicked(_PlaySound);
        if (IsLeavingScene())
        {
            return;
        }
        //reload prefs to have latest level changes in level index
        LevelPtoBk.Inst.m_LLevelPto.Clear();
        LevelPtoBk.Inst.LoadListLevel("LD/Level");
    }

    /// <summary>
    /// Runs after the frame's Update calls and reapplies both flags. Any other change to these two
    /// buttons' activation lasts only until this runs.
    /// </summary>
    private void LateUpdate()
    {
        if (m_BtTest != null)
        {
            m_BtTest.m_Activated = m_ActiveBtTest;
        }
        if (m_BtEdit != null)
        {
            m_BtEdit.m_Activated = m_ActiveBtEdit;
        }
    }


    /// <summary>
    /// SnapGridEvt for instance of level editor
    /// </summary>
    public class SnapGridElt
    {
        /// <summary>
        /// The grid is m_NbLinesV by m_NbLinesH cells of m_UnitSize. With the defaults, Start
        /// builds a 6000 by 6000 rect (300 × 20), and lines are spaced by m_ZUnitSize.
        /// </summary>
        private RealRect m_RRect;
        public float m_UnitSize = 20;
        private Color m_Color = new Color(0.2f, 0.2f, 0.2f,0.5f);
        private float m_ZUnitSize = 20f;
        private int m_NbLinesH = 300;
        private int m_NbLinesV = 300;

        /// <summary>
        /// Last zoom factor seen, so Update can detect a change.
        /// </summary>
        float m_ZoomFactor = 1f;


        public SnapGridElt()
        {
        }

        
        public void Start()
        {
            m_ZoomFactor = GUIUtil.m_ZoomFactor;
            m_RRect = new RealRect(new Rect(0,0,m_NbLinesV * m_UnitSize,m_NbLinesH * m_UnitSize));
        }
        /// <summary>
        /// When the zoom changes, the rect's origin is reset to the reference screen size rather
        /// than the grid size set in Start.
        /// </summary>
        public void Update()
        {
            if (m_ZoomFactor != GUIUtil.m_ZoomFactor)
            {
                m_ZoomFactor = GUIUtil.m_ZoomFactor;
                m_RRect.SetOriginRect(new Rect(0, 0, GUIUtil.RefScreen.x, GUIUtil.RefScreen.y));
            }
        }
        public void Draw()
        {          
            //grid vertical lines (x axis)
            for (int i = 0; i < m_NbLinesH; i++)
            {

                // Line i sits i * m_ZUnitSize right of the rect's screen x, so with 20 the fourth
                // line (i = 3) is 60 in. It runs down from the rect's y by the rect's width.
                DrawMgr.DrawLine(new Vector2(m_RRect.ScreenRect.x + i * m_ZUnitSize,m_RRect.ScreenRect.y), new Vector2(m_RRect.ScreenRect.x + i * m_ZUnitSize,m_RRect.ScreenRect.y + m_RRect.ScreenRect.width), 1f, m_Color, DrawMgr.AdaptMode.AdaptScreen);
            }

            for (int i = 0; i < m_NbLinesV; i++)
            {
                // Horizontal lines use the same spacing downward and span the rect's height in x.
                DrawMgr.DrawLine(new Vector2(m_RRect.ScreenRect.x, m_RRect.ScreenRect.y + i * m_ZUnitSize), new Vector2(m_RRect.ScreenRect.x + m_RRect.ScreenRect.height,m_RRect.ScreenRect.y + i * m_ZUnitSize), 1f, m_Color, DrawMgr.AdaptMode.AdaptScreen);
            }
        }
        
    }

}
