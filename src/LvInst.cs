/*
 * Holds the state of the level being played or edited, reachable through the static m_Inst that
 * each constructor sets. Construction lays out the HUD and builds the managers through InitMgr.
 * LoadPto then fills the element graph from a level description and sets the zoom, input mode and
 * undo baseline. Each frame, Update sends input to either the rule or the combo managers depending
 * on the input mode, advances every manager and action queue, and checks for a win. OnGUI draws
 * the layers in a fixed back-to-front order during repaint, and the modes differ in wallet,
 * Polydex and switch-button handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class LvInst {
	public enum State {
		Started,
		Won,
		Lost
	}
	public LvInst.State m_State;
	public float m_TimeState;
	/// <summary>
	/// When set, the next ComputeLevelFinished declares the level won even if targets remain; the
	/// flag is cleared once the win is recorded.
	/// </summary>
	public bool m_ForceWonState;
	public enum Mode {
		Play,
		Editor,
		Porte
	}
	public LvInst.Mode m_Mode;
	public enum InputMode
	{
		Rule,
		Combo
	}
	public LvInst.InputMode m_InputMode;
	public static bool m_ShowMouseinfo;
	public static LvInst m_Inst = null;
	public LevelPto m_Pto;
	public EltShapeDetector2 m_PolyDetec;
	public int m_MoveCounter;
	private Texture2D m_TexMovesBg_1;
	private Texture2D m_TexMovesBg_2;
	private Texture2D m_TexMovesBg_3;
	private Rect m_RectMovesBg;
	private Rect m_RectMovesLabel = new Rect(0f, 0f, 110f, 25f);
	private SkinMgr m_SkinMgr;
	public EltGraphMgr m_ELtGraphMgr;
	public UndoMgr m_UndoMgr;
	public SnapMgr m_SnapMgr;
	public SelectorMgr m_SelecMgr;
	public ButtonSelector m_BTselec;
	public ActionMgr m_ActMgr;
	public ActionMgr m_ActionMgrBadge;
	public ActionMgr m_ActThunderMgr;
	public ActionMgr m_ActRain;
	public InputRuleMgr m_IRMgr;
	public RlMgr m_RlMgr = new RlMgr();
	public AnimationMgr m_AnimMgr;
	public MouseUtil m_MouseUtil = MouseUtil.Inst;
	public InputShapeMgr m_InputShapeMgr;
	public CbMgr m_CbMgr = new CbMgr();
	public TutoBookMgr m_TtBkMgr;
	public string m_ShapeToTrack = string.Empty;
	public UnityEngine.Rect m_RctFontReplay = new UnityEngine.Rect (0, 0, 0, 0);
	public string m_RePlayValue = string.Empty;
	public HpMgr m_HpMgr;
	public EltLayerMgr m_EltLayerMgr;
	public CoinsWallet m_Wallet;
    public bool m_TrackShape = false;
    public bool m_ShapeFound = false;
    public bool m_LvlHasTargets = false;
	public Button m_BtSwitchMode;
	protected Texture2D m_SwitchModeComboTex;
	protected Texture2D m_SwitchModeRuleTex;
	public Camera ForeGround;
	private float m_LastRainTime = 0;
	private float m_DelayBetweenRain = 2f;
	/// <summary>
	/// After each drop, m_CurrentDelayBetweenRain is drawn again at random between zero and
	/// m_DelayBetweenRain seconds.
	/// </summary>
	private float m_CurrentDelayBetweenRain = 1f;

	public Polydex m_Polydex;
	public Polydex GetPolydex () {
		return m_Polydex;
	}

	public LvInst()
	{
		// The three drop sounds fill m_SndTab, from which UpdateRainEffect picks one per drop.
		m_SndTab [0] = "Sounds/Event/RND_drop_00";
		m_SndTab [1] = "Sounds/Event/RND_drop_01";
		m_SndTab [2] = "Sounds/Event/RND_drop_02";
		PreInit ();
	}
	public LvInst(LvInst.Mode _mode)
	{
		m_Mode = _mode;
		m_SndTab [0] = "Sounds/Event/RND_drop_00";
		m_SndTab [1] = "Sounds/Event/RND_drop_01";
		m_SndTab [2] = "Sounds/Event/RND_drop_02";
		PreInit ();
	}
	private void PreInit()
	{
		// This is set first, so code that reaches the level through m_Inst finds this instance,
		// such as the wallet's undo calls and the shape-tracking handler.
		m_Inst = this;
		m_TexMovesBg_1 =  Resources.Load("Images/Buttons/CartoucheVert") as Texture2D;
		m_TexMovesBg_2 =  Resources.Load("Images/Buttons/CartoucheOrange") as Texture2D;
		m_TexMovesBg_3 =  Resources.Load("Images/Buttons/CartoucheRouge") as Texture2D;
		m_MoveCounter = 0;
		// The moves background is centred on the reference screen width, 10 units from the top,
		// and the label is then centred inside it. The first texture's size is used for all three
		// backgrounds.
		m_RectMovesBg = new Rect(GUIUtil.RefScreen.x/2f - m_TexMovesBg_1.width/2f, 10f,  
		   		m_TexMovesBg_1.width, m_TexMovesBg_1.height);
		m_RectMovesLabel.x = m_RectMovesBg.center.x - m_RectMovesLabel.width / 2f;
		m_RectMovesLabel.y = m_RectMovesBg.center.y - m_RectMovesLabel.height / 2f;
		m_Wallet = new CoinsWallet ();
		InitMgr ();


		GameObject cam = GameObject.Find ("CamForeground");
		if (cam != null)
			ForeGround = cam.GetComponent <Camera> ();
		
		// The replay label is 250 wide and sits against the right edge of the standard screen.
		// When the restart texture loads, the label goes just below 85% of that texture's height,
		// so a 100-pixel texture gives y = 85.
		m_RctFontReplay.x = ScreenMgr.ScreenStandard.width;
		m_RctFontReplay.width = 250f;
		m_RctFontReplay.height = 40f;
		m_RctFontReplay.x -= m_RctFontReplay.width;
		Texture2D reloadTex = (Texture2D) Resources.Load ("Images/Buttons/BtnRestart");
		if (reloadTex != null) {
			m_RctFontReplay.y = reloadTex.height * 0.85f;
		}
	}
	public void InitMgr()
	{
		m_InputShapeMgr = new InputShapeMgr (this);
		m_AnimMgr = new AnimationMgr (this);
		m_RlMgr = new RlMgr();
		m_ELtGraphMgr = new EltGraphMgr (true);
		m_ActMgr = new ActionMgr ();
		m_ActionMgrBadge = new ActionMgr ();
		m_ActThunderMgr = new ActionMgr ();
		m_ActRain = new ActionMgr ();
		m_SnapMgr = new SnapMgr (this);
		m_SelecMgr = new SelectorMgr (this);
		m_SkinMgr = SkinMgr.Inst;
		m_UndoMgr = new UndoMgr (this);
		// The undo manager is subscribed to element additions before the shape-tracking handler
		// below, so both run for each added element in that order.
		m_ELtGraphMgr.m_OnAddElement += m_UndoMgr.AddNewEvent;
		ShapeMgr.Inst.InitScene ();

		m_IRMgr = new InputRuleMgr (this);
		m_PolyDetec = new EltShapeDetector2 (this);
		m_EltLayerMgr = new EltLayerMgr ();
		m_TtBkMgr = new TutoBookMgr ();
		EltCharacterMgr.Inst.Init ();

		ColorMgr.Init ();

        m_ShapeFound = false;
		// While shape tracking is on, every added element triggers a search for m_ShapeToTrack.
		// For each match, every existing line matching a line of the shape is switched to Target,
		// and m_ShapeFound stays true afterwards.
		m_ELtGraphMgr.m_OnAddElement += delegate() {
            if (m_TrackShape == true)
            {
                List<List<EltBase>> shape = m_PolyDetec.DetectShape(m_ShapeToTrack, null);
                if (shape.Count > 0)
                {
                    m_ShapeFound = true;

                    Debug.Log("Well Done -> " + m_ShapeToTrack);

                    for (int idxPoly = 0; idxPoly < shape.Count; idxPoly++)
                    {
                        for (int idxElt = 0; idxElt < shape[idxPoly].Count; idxElt++)
                        {
                            List<EltLineBase> l = m_Inst.m_ELtGraphMgr.FindIfEltLineAlreadyExistAndGetEltLine((EltLineBase)(shape[idxPoly][idxElt]));
                            if (l != null)
                            {
                                for (int idxEltLine = 0; idxEltLine < l.Count; idxEltLine++)
                                {
                                    l[idxEltLine].SetState(EltBase.State.Target, true);
                                }
                            }
                        }
                    }
                }
            }
		};

		// The editor has no Polydex, so Update, OnGUI and LoadPto skip it; other modes take it
		// from the current chapter.
		if (m_Mode == Mode.Editor) {
			m_Polydex = null;
		}
		else {
			m_Polydex = ChapterMgr.m_Inst.GetPolydex ();
	    }
		m_HpMgr = new HpMgr (this, HpMgr.HpMgrState.HpPlay);
	}
	public static SnapMgr GetSnapMgr()
	{
		return m_Inst.m_SnapMgr;
	}
	public static EltLengthMgr GetEltLengthMgr()
	{
		return m_Inst.m_ELtGraphMgr.m_EltLengthMgr;
	}
	public static EltGraphMgr GetGraphMgr()
	{
		return m_Inst.m_ELtGraphMgr;
	}
	public void LoadPto(LevelPto _Pto)
	{
		// The colour assignment state is reset, so angle colours are handed out again from index
		// zero for this level.
		ColorMgr.Init ();
		EltAngleBase.CurrentIndexColor = 0;
		EltAngleBase.m_AssignedColor.Clear ();
		m_Pto = _Pto;
		m_State = LvInst.State.Started;
		m_TimeState = Time.time;
		m_RlMgr.Start(m_MouseUtil);
		ActivateTools ();

		m_BTselec = new ButtonSelector(m_SelecMgr,new Vector2(0f, 0.35f), new Vector2(150,30));
		m_BTselec.PixelInset += new Vector2(75f,0f);
		if(m_Mode == Mode.Editor)
			ButtonMgr.Instance.AddButton(m_BTselec, string.Empty);

		// Starting elements are cloned, leaving the level description untouched. Elements in the
		// Constructed state are not added to the graph. Target and TargetComplete are both set to
		// Target, and Target2 is applied again.
		for (int i = 0; i < _Pto.m_LStartingElt.Count; i++) {
			EltBase l_Elt = _Pto.m_LStartingElt[i].Clone ();
			EltBase.State state = l_Elt.GetState ();
			if (state != EltBase.State.Constructed) {
				m_ELtGraphMgr.AddElt(l_Elt, 0, null, false, false);
			}
			if(state == EltBase.State.TargetComplete || state == EltBase.State.Target)
				l_Elt.SetState(EltBase.State.Target, true);
            if (state == EltBase.State.Target2)
                l_Elt.SetState(EltBase.State.Target2, true);
		}
		List<ActionShapeThunder> l_ListActions = m_Inst.m_ActThunderMgr.GetLActFromType<ActionShapeThunder> ();
		for (int i = 0; i < l_ListActions.Count; i++) {
			l_ListActions [i].Abort ();
		}

		/// Second Pass
		m_ELtGraphMgr.DeserializeSecondPass ();

		// A clone of the freshly loaded graph becomes the first entry of the undo history.
		List<EltBase> eltList = m_UndoMgr.CloneLEltFromGraph(m_ELtGraphMgr);
		m_UndoMgr.m_LLElt.Add (eltList);

		// In Play and Porte modes, each animation end queues a 0.4-second wait and then a win
		// check, so the level is judged after the animation.
		if (m_Mode == Mode.Play || m_Mode==Mode.Porte)
			m_AnimMgr.m_OnAnimationEnd += delegate()
		{
			ActionSerie actSerie = new ActionSerie();
			actSerie.AddAction(new ActionWait(0.40f));
			ActionDelegate actDelAskWinCombi = new ActionDelegate();
            actDelAskWinCombi.StartActionEvent += ComputeLevelFinished;
			actSerie.AddAction(actDelAskWinCombi);
			m_ActMgr.Add(actSerie);
		};

		GamingStatsMgr.GetInstance().NotifyLevelStart(this);

		// Zoom is scaled against a 4:3 screen. 1.3333 × height/width is 1 at 4:3 and 0.75 at
		// 1920×1080, so a 16:9 screen starts at three quarters of the level's zoom. The starting
		// values are also kept in MouseUtil.
		float aspectRatioFactor = 1.33333333f * (Screen.height / (float)Screen.width);
		MouseUtil.m_ZoomFactorInitial =	GUIUtil.m_ZoomFactor = m_Pto.m_ZoomStart * aspectRatioFactor;
		MouseUtil.m_ZoomPosInitial =  GUIUtil.m_ZoomPos = m_Pto.m_ZoomPos;
		SetInputMode (m_Pto.m_StartInputMode);

		m_UndoMgr.Init ();
		CbMgr.m_Inst.Init (m_Pto);

        // Recorded once at load: whether the level starts with any Target or Target2 element.
        m_LvlHasTargets = m_ELtGraphMgr.GetLEltOfState(new EltBase.State[2] { EltBase.State.Target, EltBase.State.Target2 }).Count > 0;

		// We generate all color
		List<EltBase> l_FullElements = m_ELtGraphMgr.GetFullElements (true);
		for (int i=0; i<l_FullElements.Count;i++) {
			m_ELtGraphMgr.m_CCmgr.GenerateColorFromID (l_FullElements [i]);
		}

		// Set Up SwitchMode button.
		m_SwitchModeComboTex = Resources.Load ("Images/Buttons/BtChangeMode") as Texture2D;
		m_SwitchModeRuleTex = Resources.Load ("Images/Buttons/BtChangeMode") as Texture2D;
		Rect rectSwitchMode = new Rect (73f, 210f, 85f, 87f);
		m_BtSwitchMode = new Button("SwitchMode", rectSwitchMode, m_SwitchModeComboTex);
		// Pressing the button toggles between the two input modes and updates its texture to
		// match.
		m_BtSwitchMode.InputUp += delegate() {
			if (m_InputMode == InputMode.Rule)  
				SetInputMode(InputMode.Combo);
			else 
				SetInputMode(InputMode.Rule);
			SetBtSwitchModeTexture();
		};
		SetBtSwitchModeTexture ();

		// The switch button is built in every mode but registered only in the editor or when the
		// level enables it.
		if (m_Mode == Mode.Editor || m_Pto.m_UseSwitchModeButton)
			ButtonMgr.Instance.AddButton (m_BtSwitchMode, string.Empty);

		m_ELtGraphMgr.ShowNightElt (  m_Mode == Mode.Editor || m_InputMode == InputMode.Combo);


		if (m_Polydex != null)
			m_Polydex.Start ();
		
		// Hp
		m_HpMgr.Init ();
	}
	private void SetBtSwitchModeTexture()
	{
		// In Combo mode the button shows the rule texture, and in Rule mode the combo texture.
		m_BtSwitchMode.m_Texture = (m_InputMode == InputMode.Combo ? m_SwitchModeRuleTex : m_SwitchModeComboTex);
	}
	/// <summary>
	/// Rule mode uses the Day skin. Combo mode uses Night and, one second later, adds 3 to the
	/// collision manager's m_ComputeCollision counter. Night elements are shown in the editor or in
	/// Combo mode.
	/// </summary>
	public void SetInputMode(LvInst.InputMode _im)
	{
		m_InputMode = _im;
		if (m_InputMode == InputMode.Rule) {
			SkinMgr.Inst.SetStyle("Day");
		} else {
			SkinMgr.Inst.SetStyle("Night");

			ActionSerie actSerie = new ActionSerie();
			actSerie.AddAction(new ActionWait(1f));
			ActionDelegate actDelAskWinCombi = new ActionDelegate();
			actDelAskWinCombi.StartActionEvent += delegate {
				m_ELtGraphMgr.m_CCmgr.m_ComputeCollision += 3;
			};
			actSerie.AddAction(actDelAskWinCombi);
			m_ActMgr.Add(actSerie);
		}
		m_ELtGraphMgr.ShowNightElt (  m_Mode == Mode.Editor || m_InputMode == InputMode.Combo);
	}
	public void ActivateTools()
	{
		m_RlMgr.SetActiveRules (m_Pto.m_LActiveTool,m_Pto.m_LActiveRuleSpells);
	}
	public void Update()
	{
		// Player input is handled only while the foreground is more than half opaque and elements
		// are being drawn; rule input and combo input never run in the same frame.
		if (m_ELtGraphMgr.m_AlphaForeground > 0.5f && m_ELtGraphMgr.m_DrawElt) {
			if (m_InputMode == InputMode.Rule) {
				m_RlMgr.Update ();
				m_IRMgr.Update ();
			} else {
				m_CbMgr.Update ();
			}
		}
		m_SnapMgr.Update ();
		m_SelecMgr.Update ();
		m_ActMgr.Update ();
		m_ActionMgrBadge.Update ();
		m_ActThunderMgr.Update ();
		m_ActRain.Update ();
		m_ELtGraphMgr.Update ();
		m_UndoMgr.Update ();
		ShapeMgr.Inst.Update ();
		m_InputShapeMgr.Update ();
		EltCharacterMgr.Inst.Update ();
		m_HpMgr.Update ();
		MaterialMgr.Instance.UpdateMat ();

		if (m_Polydex != null)
			m_Polydex.Update ();

		// The win check runs every frame, and the wallet drain runs only in Play mode.
		ComputeLevelFinished ();
		if (m_Mode == Mode.Play)
			m_Wallet.Update ();
		UpdateRainEffect ();
	}
	public void FixedUpdate()
	{
		m_RlMgr.FixedUpdate();
	}
    public void OnGUI()
	{
		// Drawing happens only on the repaint event, from back to front. Background, elements and
		// mask come first, then rain, rules and thunder, then the foreground camera rendered by
		// hand, then HUD, goals, selection, wallet and the remaining overlays on top.
		if (Event.current.type == EventType.Repaint) {
		    m_SkinMgr.GetSkinBackGround ().DrawBackGround ();
			SkinMarioPnt.m_ForceMinimized = (m_InputMode == InputMode.Combo);
		    m_ELtGraphMgr.Draw ();
            EltCharacterMgr.Inst.Draw ();
		    m_SkinMgr.GetSkinBackGround ().DrawBackGroundMask ();
			m_ActRain.OnGUI ();
		    m_RlMgr.OnGUI ();
		    m_ActThunderMgr.OnGUI ();
		    m_CbMgr.m_InputMgr.Draw ();
			m_TtBkMgr.Draw ();
		    if (ForeGround != null)
			    ForeGround.Render ();
		    EltCharacterMgr.Inst.DrawHUD ();
		    m_CbMgr.m_GoalMgr.Draw ();
			m_CbMgr.m_InputMgr.FrontDraw ();
		    m_SelecMgr.Draw ();
		    // The coin wallet and the move counter appear only in Play mode with Rule input.
		    if (m_Mode == Mode.Play && m_InputMode == InputMode.Rule) {
		    	m_Wallet.OnGUI ();
			    DrawMovesCounter ();
		    }
		    if (m_RePlayValue != string.Empty) {
		    	FontMgr.GUILabel (GUIUtil.AdaptToScreenR (m_RctFontReplay), m_RePlayValue, 2, TextAnchor.MiddleRight, true);
		    }
		    m_ActMgr.OnGUI ();
		    m_ActionMgrBadge.OnGUI ();
		    if (m_Polydex != null)
			    m_Polydex.OnGUI ();
		    m_IRMgr.Draw ();
		}
		MeteoTimeLine.MeteoState l_MeteoState = AmbianceMgr.Instance.GetMeteoTimeLine.GetCurrentState ();
		m_InputShapeMgr.OnGUI ();
		
		// The static flag turns on the mouse debug display for every level.
		if (m_ShowMouseinfo) {
			m_MouseUtil.Draw ();
		}
    }
	/// <summary>
	/// Declares a win once no Target or Target2 element remains and the combo goals are met, or
	/// when m_ForceWonState is set. A pending badge-to-Polydex animation postpones the decision to
	/// a later call. After a win, later calls return at once, so OnLevelComplete fires a single
	/// time.
	/// </summary>
	public void ComputeLevelFinished()
	{
		if (m_State == State.Won)
			return;
		bool l_TargetMini = m_ELtGraphMgr.GetLEltOfState(new EltBase.State[2]{EltBase.State.Target, EltBase.State.Target2}).Count == 0;
		bool l_GoalsFinished = m_CbMgr.m_GoalMgr.GameIsWon();

		if ((l_TargetMini && l_GoalsFinished) || m_ForceWonState)
		{
			if (IsAnimBadgeToPolydexPlaying ())
				return;

			m_State = State.Won;
			m_ForceWonState = false;
			m_TimeState = Time.time;
            ScBase.m_ScBaseInst.OnLevelComplete();
		}
	}
	private bool IsAnimBadgeToPolydexPlaying()
	{
		// Any action queued on the badge manager counts as the badge animation still running.
		return (m_ActionMgrBadge.GetNbAction () > 0);
	}
	public void KillMgr()
	{
		m_IRMgr.Kill ();
		ShapeMgr.Inst.Kill ();
		if (m_UndoMgr != null)
			m_UndoMgr.Kill ();
	}
	public static bool IsInEditorMode()
	{
		// Returns false when no level has been created yet.
		return m_Inst != null && m_Inst.m_Mode == LvInst.Mode.Editor;
	}
	private void DrawMovesCounter()
	{
		// The background and the number shown depend on the move count against the level's two
		// thresholds. With m_NbMovesMin1 = 10 and m_NbMovesMin2 = 15, 8 moves shows the first
		// texture and "8 / 10", 12 shows the second and "12 / 15", and 20 shows the third and "20
		// / 15".
		int l_MinMoves= 0;
		Texture2D l_Tex = null;
		if (m_MoveCounter <= m_Pto.m_NbMovesMin1) {
			l_MinMoves = m_Pto.m_NbMovesMin1;
			l_Tex = m_TexMovesBg_1;
		} else if (m_MoveCounter <= m_Pto.m_NbMovesMin2) {
			l_MinMoves = m_Pto.m_NbMovesMin2;
			l_Tex = m_TexMovesBg_2;
		} else { 
			l_MinMoves = m_Pto.m_NbMovesMin2;
			l_Tex = m_TexMovesBg_3;
		}
		GUI.DrawTexture (GUIUtil.AdaptToScreenR (m_RectMovesBg), l_Tex);
		
		// The label's font style is set just for this label and reset to the basic style after it.
		FontMgr.SetStyle ("Slappy");
		FontMgr.GUILabel (GUIUtil.AdaptToScreenR(m_RectMovesLabel), m_MoveCounter + " / " + l_MinMoves, Color.black, 2, TextAnchor.MiddleCenter, false);
		FontMgr.SetBasicStyle ();
	}
	private void UpdateRainEffect()
	{
		// A drop spawns only while the weather is Rain and the current random delay has passed
		// since the last drop.
		if (AmbianceMgr.Instance.GetMeteoTimeLine.GetCurrentState () == MeteoTimeLine.MeteoState.Rain && Time.time - m_LastRainTime > m_CurrentDelayBetweenRain) {
			// With m_DelayBetweenRain = 2, the next delay is 2 + Random.Range(-2, 0), a value
			// between 0 and 2 seconds.
			m_CurrentDelayBetweenRain = m_DelayBetweenRain + Random.Range (-m_DelayBetweenRain, 0f);
			m_LastRainTime = Time.time;
			Vector2 pos = Vector2.zero;
			// Drops land within the central 70% of the standard screen on both axes.
			pos.x = ScreenMgr.ScreenStandard.width * Random.Range (0.15f, 0.85f);
			pos.y = ScreenMgr.ScreenStandard.height * Random.Range (0.15f, 0.85f);
			m_ActRain.Add (new ActionLvlRain (pos));
			// Integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
			int l_IndexSnd = Random.Range (0, m_SndTab.Length);
			ActionPlaySound l_ActPsound = new ActionPlaySound (m_SndTab [l_IndexSnd], 1f, 0f);
			m_ActRain.Add (l_ActPsound);
		}
	}
	/// <summary>
	/// Resource paths of the rain drop sounds, filled by both constructors.
	/// </summary>
	private string[] m_SndTab = new string[3];
}
