/*
 * Owns every geometry rule and picks which one receives the mouse. Create registers the rules,
 * Start binds the shared MouseUtil and builds the toolbar, and SetActiveRules enables rules by
 * display name and creates their menu and toolbar buttons. Each frame Update sends mouse events to
 * the current rule unless they land on a UI button. It then ends the rule once its state is
 * JustFinished. StartRule aborts the previous rule before starting another, so at most one rule
 * runs at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// RlMgr : Rule Manager
public class RlMgr
{
	static public RlMgr m_Inst;
	public RlBase m_CurrentRule;
	public RlBase m_EraserRule;

	/// <summary>
	/// Static so rules can read the current mouse event through RlMgr.
	/// </summary>
	public static MouseUtil m_MouseUtil;

	public List<RlBase> m_LRule = new List<RlBase>();

	public bool m_IsActivated = true;

	/// <summary>
	/// Counts matches in SetActiveRules; only Start resets it, and AbortRect uses it.
	/// </summary>
	int m_NbActiveRules = 0; 

	public ButtonMenu m_MainMenuBt;
	public ButtonContainer m_ToolBarMenuBt;

	UnityEngine.Vector2 m_BtSize = new UnityEngine.Vector2(130,30);

	string m_BtCatLengthName = "Length";

	ButtonMenu m_BtAbort;

	ActionMgr m_ActionMgr = new ActionMgr();
	
	/// <summary>
	/// Active rules that get a textured toolbar button, collected before the buttons are created in
	/// order.
	/// </summary>
	List<RlBase> m_LToolBarRules = new List<RlBase>();
	/// <summary>
	/// Toolbar button order, by type name; names with no matching active rule create nothing.
	/// </summary>
	List<string> m_LToolBarRulesOrder = new List<string>();
	/// <summary>
	/// Textured toolbar buttons keyed by the rule's type name, used to swap the on and off images.
	/// </summary>
	Dictionary<string,BtTexState> m_DRuleBtTex = new Dictionary<string, BtTexState>();

	public RlMgr()
	{
		m_Inst = this;
		Create();
	}

	public void Create()
	{
		// The order matters, because StartRule(int) indexes into this list.
		m_LRule.Clear();
		m_LRule.Add(new RlPoint());
		m_LRule.Add(new RlLineSegment());
		m_LRule.Add(new RlLineHalf());
		m_LRule.Add(new RlLine());
		m_LRule.Add(new RlCircle());
		m_LRule.Add(new RlCreateAngle());
		m_LRule.Add(new RlCreateLength());
		m_LRule.Add(new RlCopyLength());
		m_LRule.Add(new RlCircleToLength());
		m_LRule.Add(new RlLengthToEquil());
		m_LRule.Add(new RlEquilToLengthAngle());
		m_LRule.Add(new RlIsoToLengthAngle());

		m_EraserRule = new RlEraser();
		m_LRule.Add(m_EraserRule);


		m_LToolBarRulesOrder.Add("RlCreateAngle");
		m_LToolBarRulesOrder.Add("RlCircleToLength");
		m_LToolBarRulesOrder.Add("RlLengthToEquil");
		m_LToolBarRulesOrder.Add("RlEquilToLength");
		m_LToolBarRulesOrder.Add("RlTriEquil");
	}


	public void Start(MouseUtil _MouseUtil)
	{
		m_NbActiveRules = 0;
		m_MouseUtil = _MouseUtil;

		if (LvInst.m_Inst.m_Mode == LvInst.Mode.Editor) {
				m_MainMenuBt = (ButtonMenu)((ButtonMenu)MonoSingleton<ButtonMgr>.Instance.
						GetButton ("Menu")).GetButton ("Rules :");
		}
		// The toolbar container sits near the top of the screen and lays out its buttons
		// horizontally.
		m_ToolBarMenuBt = new ButtonContainer("ToolBar",
		                                     new Vector2(0,0.9f),
				                                     new Vector2 (93,109),
						                                       true);
		m_ToolBarMenuBt.PixelInset = new Vector2(326,0);
		m_ToolBarMenuBt.Orientation = ButtonMenu.ORIENTATION.HORI;
		m_ActionMgr.Start ();
	}


	public Rect GetRect(int i)
	{
		// Rows are 40 px apart from y=200; for example, i=2 gives y=280.
		return new Rect(0,200 + 40*i,100,30);
	}

	public Rect AbortRect()
	{
		// Places the abort button one row below the last active rule's row.
		return GetRect(m_NbActiveRules+1);
	}

	public void CreateRuleButton(RlBase _Rule)
	{
		ButtonMenu BtRule = new ButtonMenu(_Rule.m_Name,Vector2.zero,new Vector2(m_BtSize.x,m_BtSize.y),new Button[0]);

		// StartRule already starts the rule; the two lines after it set it as current and start it
		// again.
		BtRule.InputDown += delegate() {
			StartRule(_Rule);
			m_CurrentRule = _Rule;
			m_CurrentRule.Start();
		};

		BtRule.InputUp += delegate() {

			// When the button sits inside a root menu, ClickBtMenu is called on that root 0.3 s
			// after release, through a queued wait-then-delegate series.
			if(BtRule.Root is ButtonMenu)
			{

				ActionSerie sere = new ActionSerie();
				ActionWait wait = new ActionWait(0.3f);
				ActionDelegate clickMenu = new ActionDelegate();
				clickMenu.StartActionEvent += delegate() {
						ButtonMenu ButSuperRoot = BtRule.Root as ButtonMenu;
						ButSuperRoot.ClickBtMenu ();
					};
				sere.AddAction(wait);
				sere.AddAction(clickMenu);

				m_ActionMgr.Add(sere);
			}
		};

		AddRuleToBtCat(_Rule,BtRule);
	}

	void CreateTexButton(RlBase _Rule)
	{
		string st = string.Empty;
		// Only these four type names map to a texture base name; any other gives an empty base
		// name in the load paths.
		switch(_Rule.GetType().Name)
		{
		case "RlCircleToLength":
			st = "Tool5";
			break;
		case "RlLengthToEquil":
			st = "Tool6";
			break;
		case "RlEquilToLength":
			st = "Tool7";
			break;
		case "RlTriEquil":
			st = "Tool8";
			break;
		}
		
		Texture2D texOn = Resources.Load("Images/Buttons/" + st + "On") as Texture2D;
		Texture2D texOff = Resources.Load("Images/Buttons/" + st + "Off") as Texture2D;

		Button BtRule = new Button(_Rule.m_Name,Vector2.zero,new Vector2(m_BtSize.x,m_BtSize.y),texOff,null,null);


		BtTexState bttex = new BtTexState();
		bttex.m_TexOn = texOn;
		bttex.m_TexOff = texOff;
		bttex.m_Button = BtRule;
		// Dictionary.Add throws on a duplicate key, so each rule type can get only one textured
		// button.
		m_DRuleBtTex.Add(_Rule.GetType().Name,bttex);

		BtRule.InputUp += delegate() {
			
			
			// The button toggles. Pressing another rule turns the old button's texture off and
			// starts this rule. Pressing the running rule stops it and clears the selection.
			if(m_CurrentRule != _Rule)
			{
				if(m_CurrentRule != null && RuleHasTexButton(m_CurrentRule))
				{
					BtTexState bttexOff = m_DRuleBtTex[m_CurrentRule.GetType().Name];
					bttexOff.SetTexOff();
				}
				StartRule(_Rule);
				m_CurrentRule = _Rule;
				m_CurrentRule.Start();

				BtTexState bttexOn = m_DRuleBtTex[m_CurrentRule.GetType().Name];
				bttexOn.SetTexOn();

				if(LvInst.m_Inst.m_IRMgr.m_BtMode.GetValue() != InputRuleMgr.Mode.Select)
				{
					LvInst.m_Inst.m_IRMgr.SetFuncMode(InputRuleMgr.Mode.Select);
				}	
			}
			else
			{
				StopCurrentRule();
				BtTexState bttexOff = m_DRuleBtTex[m_CurrentRule.GetType().Name];
				bttexOff.SetTexOff();
				m_CurrentRule = null;
			}
		};

		m_ToolBarMenuBt.AddButton(BtRule);
	}	
	
	bool RuleHasTexButton(RlBase _Rule)
	{
		// These four types get a textured toolbar button.
		if(_Rule.GetType() == typeof(RlCircleToLength) ||
		   _Rule.GetType() == typeof(RlLengthToEquil) ||
		   _Rule.GetType() == typeof(RlEquilToLengthAngle) ||
		   _Rule.GetType() == typeof(RlTriEquil))
		{
			return true;
		}
		return false;
	}

	public void SetActiveRules(List<string> _LRuleName,List<string> _LRuleSpellName)
	{
		foreach (RlBase rule in m_LRule) {
			// Every rule starts inactive; the eraser is then kept active whatever names are
			// passed.
			rule.m_IsActive = false;
		}

		m_EraserRule.m_IsActive = true;

		for(int i=0; i<_LRuleName.Count; i++)
		{
			for(int j=0; j<m_LRule.Count; j++)
			{
				// Matches on the display name m_Name, unlike GetRuleByName, which matches the type
				// name. A name listed twice counts twice in m_NbActiveRules.
				if( _LRuleName[i] == m_LRule[j].m_Name)
				{
					m_LRule[j].m_IsActive = true;
					m_NbActiveRules++;

					RlBase rule = m_LRule[j];

					if(LvInst.m_Inst.m_Mode == LvInst.Mode.Editor)
					{
						CreateRuleButton(rule);
					}

					if(RuleHasTexButton(rule))
					{
						m_LToolBarRules.Add(rule);
					}
				}
			}
		}

		// Buttons are created in m_LToolBarRulesOrder order, not in the order the names were
		// passed.
		foreach(string RuleName in m_LToolBarRulesOrder)
		{
			RlBase rule = m_LToolBarRules.Find(
				delegate(RlBase o)
				{
					return o.GetType().Name == RuleName;
				}
				);
			if(rule!=null)
			{
				CreateTexButton(rule);
			}
		}

		if (LvInst.m_Inst.m_Mode == LvInst.Mode.Editor) {

				m_BtAbort = new ButtonMenu ("Abort", Vector2.zero, new Vector2 (m_BtSize.x, m_BtSize.y), new Button[0]);

				m_BtAbort.InputDown += delegate() {
						if (m_CurrentRule != null && m_CurrentRule.m_State != RlBase.State.UnSelected) {
								// StartRule with -1 keeps the current rule inside StartRule; this
								// delegate then clears m_CurrentRule.
								StartRule (-1);
								m_CurrentRule = null;
						}
				};

				m_MainMenuBt.AddButton (m_BtAbort);
		}
	}

	void AddRuleToBtCat(RlBase _Rule,ButtonMenu _BtRule)
	{
		// Only length-related rules are filed into a category; other rules' buttons are not added
		// to a menu here.
		switch(_Rule.GetType().Name)
		{
		case "RlCreateAngle":
		case "RlCreateLength":
		case "RlCopyLength":
		case "RlCircleToLength":
		case "RlLengthToEquil":
		case "RlEquilToLength":
			AddBtAndCheckCategory(m_BtCatLengthName,_BtRule);
			break;
		}
	}

	void AddBtAndCheckCategory(string _CatName,ButtonMenu _BtRule)
	{
		// The category submenu is created on first use and holds at most 4 entries.
		ButtonMenu BtCat = m_MainMenuBt.FindButton(_CatName) as ButtonMenu;
		if(BtCat == null)
		{
			BtCat = new ButtonMenu(_CatName,Vector2.zero,Vector2.zero,new Button[0]);
			BtCat.m_MaxElement = 4;
			m_MainMenuBt.AddButton(BtCat);
		}
		BtCat.AddButton(_BtRule);
	}

	public void RemoveRlSpellButton(string _SpellName,string _CatName)
	{
		Button bt = m_MainMenuBt.FindButtonRecursive(_SpellName);
		if( bt != null)
		{
			bt.DestroyBt();
			ButtonMenu BtCat = m_MainMenuBt.FindButton(_CatName) as ButtonMenu;
			// A category is removed once its last button is gone.
			if( BtCat != null && BtCat.m_LButton.Count == 0)
			{
				BtCat.DestroyBt();
			}
		}
	}

	public void StopCurrentRule()
	{
		if(m_CurrentRule != null)
		{
			m_CurrentRule.Abort();
		}
	}
	
	public void StartRule(RlBase _Rule)
	{
		if(m_CurrentRule != null)
		{
			m_CurrentRule.Abort();
		}
		m_CurrentRule = _Rule;
		
		// Clears any snap selection and forces Select input mode before the new rule starts.
		LvInst.m_Inst.m_SnapMgr.UnSelect();
		
		if(LvInst.m_Inst.m_IRMgr.m_BtMode.GetValue() != InputRuleMgr.Mode.Select)
		{
			LvInst.m_Inst.m_IRMgr.SetFuncMode(InputRuleMgr.Mode.Select);
		}
		
		if(m_CurrentRule!=null)
		{
			m_CurrentRule.Start();
		}
	}

	public void StartRule(int which)
	{
		if(m_CurrentRule != null)
		{
			m_CurrentRule.Abort();
		}

		// A negative index keeps the current rule.
		if(which >= 0)
		{
			m_CurrentRule = m_LRule[which];
		}

		LvInst.m_Inst.m_SnapMgr.UnSelect();
		
		if(LvInst.m_Inst.m_IRMgr.m_BtMode.GetValue() != InputRuleMgr.Mode.Select)
		{
			LvInst.m_Inst.m_IRMgr.SetFuncMode(InputRuleMgr.Mode.Select);
		}

		if(m_CurrentRule!=null)
		{
			m_CurrentRule.Start();
		}
	}

	public void Update()
	{
		// Actions tick even while rules are deactivated, so queued menu clicks still run.
		m_ActionMgr.Update ();

		if(m_IsActivated == false)
		{
			if(m_CurrentRule != null)
			{
				m_CurrentRule.Abort();
				m_CurrentRule = null;
			}
			return;
		}

		if(m_BtAbort!=null)
		{
			m_BtAbort.IsVisible = (m_CurrentRule != null);	
		}


		if(m_CurrentRule != null)
		{
			// && binds tighter than ||, so LongClic and DragStart pass this test even when
			// m_DoEmit is false.
			if(RlMgr.m_MouseUtil.m_DoEmit && RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp ||
			   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.LongClic ||
			   RlMgr.m_MouseUtil.m_CurrentEvt.m_Type == MouseUtil.Type.DragStart )
			{
				Vector2 _posCalcul = RlMgr.m_MouseUtil.m_CurrentEvt.m_MouseStartPos;
				
				// Presses that start on a UI button are parked as Waiting instead of reaching the
				// rule.
				if(!MonoSingleton<ButtonMgr>.Instance.Pok(_posCalcul))
				{
					
					m_CurrentRule.UpdateMouse();
				}
				else
				{
					RlMgr.m_MouseUtil.m_CurrentEvt.m_State = MouseUtil.State.Waiting;
				}
			}
			else
			{
				m_CurrentRule.UpdateMouse();
			}
			
			
			// A rule that reached JustFinished is aborted and cleared in the same frame it
			// finished.
			if(m_CurrentRule.m_State == RlBase.State.JustFinished)
			{
				m_CurrentRule.Abort();
				m_CurrentRule = null;
			}
		}
	}

	public void FixedUpdate()
	{
		m_ActionMgr.FixedUpdate ();
	}

	public void OnGUI()
	{
		m_ActionMgr.OnGUI ();
		if(m_CurrentRule != null)
		{
			FontMgr.GUILabel(new Rect(100,40,300,40),m_CurrentRule.m_Name,Color.black,0,TextAnchor.MiddleLeft,false,true);
			m_CurrentRule.OnGUI();
		}
	}

	public RlBase GetRuleByName(string _rlName)
	{
		for(int i=0; i< m_LRule.Count;i++)
		{
			if(m_LRule[i].GetType().Name == _rlName )
			{
				return m_LRule[i];
			}
		}

		// Returns null when no registered rule has that type name.
		return null;
	}

	class BtTexState
	{
		public Button m_Button;
		public Texture2D m_TexOn;
		public Texture2D m_TexOff;

		public BtTexState()
		{}

		public void SetTexOff()
		{
			m_Button.m_Texture = m_TexOff;
		}

		public void SetTexOn()
		{
			m_Button.m_Texture = m_TexOn;
		}
	}
}
