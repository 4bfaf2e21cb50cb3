/*
 * Runs the level's help in one of two modes. In play mode it loads the recorded help rules for the
 * current level into an HpPlayer, which tracks the steps the board already satisfies and names the
 * next one. In record mode it passes every executed rule to an HpRecorder, which builds that list
 * from board changes. Init must run once the level instance, current player and scene objects
 * exist. The static NotifyRuleExecuted overloads are the gameplay entry point and reach the
 * manager through LvInst.m_Inst.m_HpMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpMgr
{
	/// <summary>
	/// _mode decides what LoadRecord and NotifyRuleExecuted do; the player and recorder start empty
	/// until Init fills them.
	/// </summary>
	public HpMgr(LvInst _inst,HpMgrState _mode = HpMgrState.HpPlay)
	{
		m_LvInst = _inst;
		m_Player = new HpPlayer();
		m_Recorder = new HpRecorder();
		this.m_HpState = _mode;
		
	}
	
	//GameObject Badge
    private static GameObject m_BageGO = null;
    /// <summary>
    /// Scene objects found by name in Init: the anchor the badge row starts from, and the book
    /// badges fly out of; both must exist before AddNewBade runs.
    /// </summary>
    private static GameObject m_BageStart = null;
    private static GameObject m_Book = null;
	
	/// <summary>
	/// Slot cap for badge placement: past this count new badges reuse the last slot and the
	/// existing row is squeezed to fit, see AddNewBade.
	/// </summary>
	private int m_NbrBadgeMax = 20;
	
	//ref to Help Record
	private HpRecorder m_Recorder;
	
	//Ref to Help Player
	public HpPlayer m_Player;
	
	//Popup Open
	public PopupHelp m_PopupHelp;
	
	//INst
	private LvInst m_LvInst;
	
	//Help Mode
	public HpMgrState m_HpState = HpMgrState.HpPlay;
	public enum HpMgrState{
		HpPlay,
		HpRecord
	}
	
	/// <summary>
	/// Static, so shared by every instance; when false, Init does not register the open/close
	/// button.
	/// </summary>
	static bool m_Active = true;
	public static void SetActive(bool _value)
	{
		m_Active = _value;
		
		// Buttons are looked up by name, so only ones already registered with ButtonMgr change;
		// missing ones are skipped.
		Button ButtonHelpOpenClose = MonoSingleton<ButtonMgr>.Instance.GetButton("HelpOpenClose");
		if(ButtonHelpOpenClose != null)
			ButtonHelpOpenClose.m_Activated = m_Active;
		
		ButtonHelpOpenClose = MonoSingleton<ButtonMgr>.Instance.GetButton("HelpMode");
		if(ButtonHelpOpenClose != null)
			ButtonHelpOpenClose.m_Activated = m_Active;
	}
	public static bool GetActive()
	{
		return m_Active;
	}
	
	//Open Close
	public Button m_BtHpOpCl;
	private bool m_IsOpen = false;
	
	public bool GetIsOpen()
	{
		return m_IsOpen;
	}
	
	public void Init()
	{
		// The mode toggle is only added in the editor outside the production build, and only for
		// play levels with help enabled.
		if(Application.isEditor && !PrefMgr.m_ProdVersion)
		{
			if(m_LvInst.m_Mode == LvInst.Mode.Play && m_Active)
			{
				Vector2 PosHelpMode = new Vector2(0.9f,0.9f);
				Vector2 SizeHelpMode = new Vector2(80f,80f);
				ButtonValue< HpMgrState > BtHpMgrState = new ButtonValue<HpMgrState>(m_HpState,"HelpMode",PosHelpMode,SizeHelpMode,true);
				
				// Releasing the toggle stores the chosen state and reruns Init, so LoadRecord
				// works from the new mode.
				BtHpMgrState.InputUp+=delegate {
					m_HpState = BtHpMgrState.GetValue();
					this.Init();
				};
			
				MonoSingleton<ButtonMgr>.Instance.AddButton(BtHpMgrState,string.Empty);
			}
		}
		
		// The badge row grows leftward (-1) for right-handed players and rightward (1) otherwise;
		// this sign multiplies every x offset in AddNewBade.
		m_BadgeSensInc = (PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded)?-1:1;
        // The prefab is loaded once and kept in the static field for later levels.
        if (m_BageGO == null)
            m_BageGO = (GameObject)Resources.Load("Prefabs/Badge");

        m_BageStart = GameObject.Find("BadgeStart");
        m_Book = GameObject.Find("Polydex");
		
		m_IsOpen = false;
		m_Recorder.Init();

        // In record mode LoadRecord returns null and the player keeps whatever rules it already
        // held. In play mode a missing record file still yields an empty HpPto, so the player is
        // reset to zero rules and later reports Empty Help Record.
        HpPto Hppto = LoadRecord();
        if (Hppto!=null)
        {
            m_Player.Init(Hppto.m_LHpRule);
        }
		
		//Button Opening
		Texture2D Tx2DOpenClose = (Texture2D) Resources.Load("Images/solution");
		Vector2 Pos = new Vector2(0.5f,0.05f);
		// The button size follows the texture's pixel size.
		Vector2 size = new Vector2(Tx2DOpenClose.width,Tx2DOpenClose.height);
		m_BtHpOpCl = new Button("HelpOpenClose",Pos,size,Tx2DOpenClose,Tx2DOpenClose);
		
		//Btm Graph pour Open
		m_BtHpOpCl.InputUp += delegate () {
			if(m_IsOpen)
				this.Close();
			else
				this.Open();
		};
		
		if(m_Active)
			MonoSingleton<ButtonMgr>.Instance.AddButton(m_BtHpOpCl,string.Empty);
		
		// When the level names a tutorial, the help button is left deactivated.
		if(m_LvInst.m_Pto.m_TutoName != string.Empty)
			m_BtHpOpCl.m_Activated = false;
	}
	
	/// <summary>
	/// Blocks global input while the popup is up, so Close must follow to release it. m_PopupHelp
	/// must be assigned from outside before either call, as neither checks it.
	/// </summary>
	public void Open()
	{
		m_IsOpen = true;
		CbMgr.m_Inst.m_InputMgr.m_InputBlock = true;
		this.m_PopupHelp.Open();
		this.m_PopupHelp.gameObject.SetActive(false);
		ScPlayLevel.ComputePopupScale(this.m_PopupHelp.gameObject);
	}
	
	public void Close()
	{
		m_IsOpen = false;
		CbMgr.m_Inst.m_InputMgr.m_InputBlock = false;
		
		this.m_PopupHelp.Close();
	}
	
	
	/// <summary>
	/// Opens the Polydex on the player's next suggested rule. When no rule qualifies, the name
	/// passed is one of the player's status strings, such as Level Done.
	/// </summary>
	public void OnGetNextRule()
	{
		string RuleName = this.m_Player.GetNextRuleName();
		LvInst.m_Inst.GetPolydex().Open(RuleName);
	}
	
	/// <summary>
	/// Opens the Polydex with every distinct rule name in the record, whether done or not.
	/// </summary>
	public void OnGetLRuleUsed()
	{
		List<string> LRuleUsed = this.m_Player.GetLRuleUsedToResolveLevel();
		LvInst.m_Inst.GetPolydex().Open(LRuleUsed);
	}
	
	//Badge
	float m_BadgeSensInc = 1;
	/// <summary>
	/// Grows by 0.05 per badge and is applied as negative local z, so each newer badge gets a z
	/// 0.05 lower than the one before.
	/// </summary>
	public float m_BadgeZ = 0f;
    private Rect m_RctBadge = new Rect(0f, 0f, 0f, 0f);
    public List<Badge> m_LBage = new List<Badge>();
	
	public void SetBadgeVisible(bool _Visible)
    {
		foreach(Badge Bge in m_LBage)
			Bge.gameObject.SetActive(_Visible);
    }
	
	public void Update()
	{
		
	}
	
	/// <summary>
	/// The path is built from the level name: for example, level Tri3 loads LD/HelpRecords/HpTri3.
	/// The Resources.Load probe skips JSON loading when no such resource exists.
	/// </summary>
	public HpPto LoadRecord()
	{
        if (m_HpState == HpMgrState.HpRecord)
            return null;

        HpPto aHpPto = new HpPto();
        string StrConfigFile = "LD/HelpRecords/Hp" + m_LvInst.m_Pto.m_Name;
        if (Resources.Load(StrConfigFile) != null)
        {
            aHpPto = FileUtil.LoadJson<HpPto>(aHpPto, StrConfigFile);
        }

        return aHpPto;
	}
	
	/// <summary>
	/// Asks the running tutorial, if there is one, to run TestBravo after each executed rule.
	/// </summary>
	static void PatchTestTutoDone()
	{
		if(ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto != null)
			((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto.TestBravo();
	}
	
	/// <summary>
	/// Every overload follows the same path. It does nothing while an uninterruptible tutorial
	/// runs. Otherwise it records the rule or updates the player, depending on the mode, then runs
	/// ComputeRuleUsed and the tutorial check. Single elements are wrapped in one-item lists
	/// because the recorder only takes lists. A null element list makes the recorder derive the
	/// rule's elements from the board.
	/// </summary>
	public static void NotifyRuleExecuted(string _rule,List<EltBase> _startElt, List<EltBase> _lElt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_startElt,_lElt);
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	
	public static void NotifyRuleExecuted(string _rule,List<EltBase> _startElt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_startElt,null);
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	public static void NotifyRuleExecuted(string _rule,EltBase _startElt,List<EltBase> _lElt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
		{
			List<EltBase> _lStartElt = new List<EltBase>();
			_lStartElt.Add(_startElt);
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_lStartElt,_lElt);
		}
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	
	public static void NotifyRuleExecuted(string _rule,EltBase _startElt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
		{
			List<EltBase> _lStartElt = new List<EltBase>();
			_lStartElt.Add(_startElt);
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_lStartElt,null);
		}
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	
	public static void NotifyRuleExecuted(string _rule,EltBase _startElt,EltBase _Elt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
		{
			List<EltBase> _lStartElt = new List<EltBase>();
			_lStartElt.Add(_startElt);
			
			List<EltBase> _lElt = new List<EltBase>();
			_lElt.Add(_Elt);
			
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_lStartElt,_lElt);
		}
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	
	public static void NotifyRuleExecuted(string _rule,List<EltBase> _startElt,EltBase _Elt)
	{
		if(TutoActive())
			return;
		
		if(LvInst.m_Inst.m_HpMgr.m_HpState == HpMgrState.HpRecord)
		{
			List<EltBase> _lElt = new List<EltBase>();
			_lElt.Add(_Elt);
			
			LvInst.m_Inst.m_HpMgr.m_Recorder.AddNewRule(_rule,_startElt,_lElt);
		}
		else
			LvInst.m_Inst.m_HpMgr.m_Player.UpdateRuleDone();
		
		ComputeRuleUsed(_rule);
		
		PatchTestTutoDone();
	}
	
	
	/// <summary>
	/// Adds a badge for the given info and animates it from the book into its slot in the row; a
	/// null info does nothing.
	/// </summary>
	void AddNewBade(TutoBk.BadgeInfo _BdgInf)
	{
		if (_BdgInf != null)
		{
			Vector3 NewPos = Vector3.zero;
			
			GameObject GobBadge = (GameObject)GameObject.Instantiate(m_BageGO);
			Badge Bdge = GobBadge.GetComponent<Badge>();
			Bdge.m_BadgeInfo = _BdgInf;
			
			Bdge.transform.parent = m_BageStart.transform;
			// The slot index is capped at m_NbrBadgeMax. With scale 1 and a right-handed player,
			// the third badge (two already listed) lands at x = 5 * 1 * 2 * -1 = -10 from
			// BadgeStart.
			int CurrentNbr = Mathf.Min(m_LBage.Count, m_NbrBadgeMax);
            Bdge.transform.localPosition = Vector3.zero + new Vector3(5f * Bdge.transform.localScale.x * CurrentNbr * m_BadgeSensInc, 0f, -m_BadgeZ);
			// NewPos is the slot's world position. It is read after parenting and before the badge
			// is moved onto the book for its flight.
			NewPos = Bdge.transform.position;
			
            m_BadgeZ += 0.05f;

            Vector2 StartPos = new Vector2(m_Book.transform.position.x, m_Book.transform.position.y);
            Vector2 EndPos = new Vector2(NewPos.x, NewPos.y);

            // The count is checked before the new badge is added, so compression starts with the
            // 22nd badge.
            bool IsTooMuch = LvInst.m_Inst.m_HpMgr.m_LBage.Count > LvInst.m_Inst.m_HpMgr.m_NbrBadgeMax ;
            if (IsTooMuch)
            {
                //Compute Ecart entre start et normal position
                Vector3 StartPosition = m_BageStart.transform.position;
                Vector3 LastNormalPosition = NewPos;
                LastNormalPosition.z = StartPosition.z;

                float DistanceFull = (StartPosition - LastNormalPosition).magnitude;
                float DistanceNormal = DistanceFull / (m_LBage.Count);
                float DistanceTooMuch = DistanceFull / (m_LBage.Count) + 1f;

                // This reduces to DistanceFull / m_LBage.Count. For example, a 100-unit gap with
                // 21 badges gives a spacing of about 4.76, spreading existing badges evenly from
                // BadgeStart toward the new badge at the capped last slot.
                float EcartBtmDistance = DistanceTooMuch - Mathf.Abs(DistanceNormal - DistanceTooMuch);

                for (int iGoal = 0; iGoal < m_LBage.Count; iGoal++)
                {
                    Vector3 PositionGoal = m_BageStart.transform.position + new Vector3(EcartBtmDistance * iGoal * m_BadgeSensInc, 0f, 0f);
                    // Each badge keeps its own z, so the depth order set through m_BadgeZ is
                    // preserved.
                    PositionGoal.z = m_LBage[iGoal].transform.position.z;
                    m_LBage[iGoal].transform.position = PositionGoal;

                }		
            }

			m_LBage.Add(Bdge);
			
			// Nouvelle animation du livre
            ActionInterpolateVec ActInt = new ActionInterpolateVec(InterpolateFct.Equations.BounceEaseOut,StartPos,EndPos,0.5f);
            
            // The badge starts on the book. The interpolation then moves it in x and y over 0.5 s
            // with a bounce, keeping the slot's z.
            Bdge.transform.position =  m_Book.transform.position;
            ActInt.m_UpdateValue += delegate(){
                Vector2 PositionUpdated =  ActInt.GetValue();
                Bdge.transform.position = new Vector3(PositionUpdated.x,PositionUpdated.y,NewPos.z);
            };
			
			// The book pulses from its current scale to 1.2 times and back in two 0.125 s steps
			// run in series, while the flight runs alongside. The whole group is queued on the
			// level's action manager.
			Vector3 SclStart = m_Book.transform.localScale;
			ActionInterpolate ActIntScaleS = new ActionInterpolate(InterpolateFct.Equations.CubicEaseOut,1f,1.2f,0.125f);
			ActionInterpolate ActIntScaleE = new ActionInterpolate(InterpolateFct.Equations.CubicEaseOut,1.2f,1f,0.125f);
		
			ActIntScaleS.m_UpdateValue += delegate () {
			m_Book.transform.localScale = SclStart * ActIntScaleS.GetValue();
				
			
			};
			ActIntScaleE.m_UpdateValue += delegate () {
			m_Book.transform.localScale = SclStart * ActIntScaleE.GetValue();
			};
			ActionSerie ActSerie = new ActionSerie();
			ActSerie.AddAction(ActIntScaleS);
			ActSerie.AddAction(ActIntScaleE);
			
			ActionParallel ActParaMain = new ActionParallel();
			ActParaMain.AddAction(ActInt);
			ActParaMain.AddAction(ActSerie);
				
            LvInst.m_Inst.m_ActMgr.Add(ActParaMain);
        }
	}
	
	/// <summary>
	/// Returns early under an uninterruptible tutorial, then looks up the badge info for the rule
	/// name.
	/// </summary>
	private static void ComputeRuleUsed(string _ruleName) 
	{
		//Don't compute Badge if Tuto is active
		if(TutoActive())
			return;
			
		TutoBk.BadgeInfo NewBadge = TutoBk.GetBadgeFromRuleName(_ruleName);
	}
	
	
	/// <summary>
	/// True only when the current scene is a play level whose tutorial manager has a running
	/// tutorial that reports it cannot be interrupted; any missing link in that chain yields false.
	/// </summary>
	private static bool TutoActive()
	{
		if(ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel  && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr != null && ((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto != null &&
					!((ScPlayLevel)ScBase.m_ScBaseInst).m_TutoMgr.m_CurrentTuto.CanBeInterrupted())
				return true;
				
		return false;
	}


}
