/*
 * Hidden debug console that opens a text field with validate and cancel buttons on the
 * "DebugConsole" button layer. It opens after a tap sequence on screen zones (left, right, left,
 * right, then the centre twice) or, outside production, after the Z key. The first word of the
 * typed text, lowercased, selects a registered ConsoleCode, and the remaining words go to its
 * callback. Opening disables gesture detection and the "Main" layer; HideConsoleAndGoToMain
 * restores both through ResetFlags. The buttons are created in Awake but only registered with
 * ButtonMgr by AddButtons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VALROVIA.Store;

public class DebugConsoleMgr : MonoSingleton< DebugConsoleMgr >
{
	public bool m_ShowDebug;
	private int m_NbInputWanted = 6;								//nb input to wait to show Console
	private float m_InputZoneWidth;
	private float m_InputZoneHeight;
	private float m_ConsoleWidth;
	private float m_ConsoleHeight;
	
	private Rect m_RZoneLeft;
	private Rect m_RZoneRight;
	private Rect m_RZoneCenter;
	private Rect m_RConsole;
	
	private int m_NbInputRegistered;							// counter of the input
	private bool m_IsWaitingLeftInput = true;					// is the next input coeffecient for left
	private bool m_IsTouched;									// is background colored to inform of incoming
	private float m_LastInputTime;								// Last time user enter a touch
	private float m_InputTimeOut = 2f;							// Warning light stop after x sec
	public bool m_IsDebugInputActive = true;					// useful pt to disable debug mode

	private ButtonValue<string>     m_BtConsole;				// BT for console zone
	private Button                  m_BtConsoleValid;			// BT to validate command
	private Button                  m_BtConsoleCancel;			// BT to interrup command
	private Texture2D				m_DebugTex;					// Texture use for debug
	private Texture2D				m_ConsoleValidTex;			// Texture of valid 
	private Texture2D				m_ConsoleCancelTex;			// Texture of cancel
	
	/// <summary>
	/// Keys are lowercased codes; because AddConsoleCallback uses Dictionary.Add, registering the
	/// same code twice throws ArgumentException.
	/// </summary>
	public Dictionary<string,ConsoleCode> m_DConsoleCodeCallback = new Dictionary<string, ConsoleCode>();

	/// <summary>
	/// Cleared by the help and debug commands so that DecodeCode neither restores Main nor calls
	/// ResetFlags after them.
	/// </summary>
	public bool m_HideConsoleOnDecode = true;
	
	// Class used for Debug pannel code
	public class ConsoleCode
	{
		string m_Name;
		string m_Info;
		ConsoleCallback m_Callback;
		
		/// <summary>
		/// Name keeps the casing given at registration; only the dictionary key is lowercased.
		/// </summary>
		public ConsoleCode(string _Name , ConsoleCallback _Cb , string _info = "")
		{
			m_Name = _Name;
			m_Info = _info;
			m_Callback = _Cb;
		}

		public string Name {get {return m_Name;}}
		public string Info {get {return m_Info;}}
		public ConsoleCallback Callback {get {return m_Callback;}}
	}	
	 
	/// <summary>
	/// Receives the words after the command; DecodeCode passes an empty array rather than null when
	/// none were typed.
	/// </summary>
	public delegate void ConsoleCallback(string[] _Params);
			
	/// <summary>
	/// Builds the layout and registers the built-in commands; zones are defined in IpadScreen
	/// reference coordinates and then converted with GUIUtil.AdaptToScreenR.
	/// </summary>
	void Awake()
	{
		// Load Debug Textures
		m_DebugTex = Resources.Load("Std/Tex/Debug/Rect") as Texture2D;
		m_ConsoleValidTex = Resources.Load("Std/Tex/Button/tick") as Texture2D;
		m_ConsoleCancelTex = Resources.Load("Std/Tex/Button/cross") as Texture2D;

		// Compute size of the three zone
		m_InputZoneWidth = GUIUtil.IpadScreen.x * 0.2f;
		// Side zones are 20% of the reference width and a third of its height, vertically centred;
		// for a 1024x768 reference each is 204.8 by 256 starting at y 256.
		m_InputZoneHeight = GUIUtil.IpadScreen.y / 3f;
		m_RZoneLeft = new Rect(0 , GUIUtil.IpadScreen.y / 2f - m_InputZoneHeight / 2f ,m_InputZoneWidth ,m_InputZoneHeight);
		m_RZoneRight = new Rect(GUIUtil.IpadScreen.x - m_InputZoneWidth , GUIUtil.IpadScreen.y / 2f - m_InputZoneHeight / 2f ,m_InputZoneWidth ,m_InputZoneHeight);
		// The centre zone is the middle ninth of the reference screen.
		m_RZoneCenter = new Rect(GUIUtil.IpadScreen.x / 3f , GUIUtil.IpadScreen.y / 3f ,GUIUtil.IpadScreen.x / 3f ,GUIUtil.IpadScreen.y / 3f);
		
		// adapt
		m_RZoneLeft = GUIUtil.AdaptToScreenR(m_RZoneLeft,false);
		m_RZoneRight = GUIUtil.AdaptToScreenR(m_RZoneRight,false);
		m_RZoneCenter = GUIUtil.AdaptToScreenR(m_RZoneCenter,false);
		
		//// Compute console size
		m_ConsoleWidth = GUIUtil.RefScreen.x / 2f;
		m_ConsoleHeight = 50;
		// The console strip is 50 high and sits at the bottom edge, centred horizontally; its
		// width comes from RefScreen while its placement uses IpadScreen.
		m_RConsole = new Rect(GUIUtil.IpadScreen.x / 2f - m_ConsoleWidth / 2f , GUIUtil.IpadScreen.y - m_ConsoleHeight ,m_ConsoleWidth ,m_ConsoleHeight);
		m_RConsole =  GUIUtil.AdaptToScreenR(m_RConsole,false);

		//// Setup code callback

		AddConsoleCallback("colmap",ComputeCollisioMap,"Active/Unactive collision map computing y/n param to set value");
		AddConsoleCallback("hpmgr",HpMgrToggle,"Active/Unactive HpMgr interface");
		AddConsoleCallback("help",ShowHelp,"Display the list of all registered codes");
		AddConsoleCallback("debug",OpenDebugMenu,"Open Debug Menu");

		// Commands registered without info text get an empty Info.
		AddConsoleCallback("allopen" , DoAllOpen);							// debug button
		AddConsoleCallback("winner" , DoWinLevel);							// debug button
		// Flipping this flag also switches the Z-key shortcut in ComputeOpenConsoleInput on or
		// off.
		AddConsoleCallback("prod" , (string[] _Params) => {PrefMgr.m_ProdVersion = !PrefMgr.m_ProdVersion;});// debug button
		AddConsoleCallback("AndroidStore" , (string[] _Params) => 
			{
				// With a store name, it logs the current store, tries the override and logs any
				// exception instead of rethrowing; with no argument it only logs the current
				// store.
				if(_Params.Length >= 1)
				{
					Debug.Log("AndroidStore is now: " + ResourceBasedAndroidStoreService.GetAndroidStore());				
					try
					{
						ResourceBasedAndroidStoreService.OverrideAndroidStore(_Params[0]);
					}
					catch(Exception e)
					{
						Debug.LogError("Error: " + e);
					}
				}
				
				Debug.Log("AndroidStore is now: " + ResourceBasedAndroidStoreService.GetAndroidStore());				
			},"AndroidStore [StoreName]");// debug button

		AddConsoleCallback("showshape" , (string[] _Params) => 
			{
				InputShapeMgr.m_ShowDebugInfo = !(InputShapeMgr.m_ShowDebugInfo);
			}
			);
		AddConsoleCallback("collision" , (string[] _Params) => 
			{
				EltCollisionColorMgr.m_PrintCollisionMode = ! EltCollisionColorMgr.m_PrintCollisionMode;
			}
			);
		
		AddConsoleCallback("clic" , (string[] _Params) => 
			{
				EltGraphMgr.m_ShowPntClicked =! EltGraphMgr.m_ShowPntClicked;
			}
			);

		AddConsoleCallback("mouse" , (string[] _Params) => 
			{
				LvInst.m_ShowMouseinfo = ! LvInst.m_ShowMouseinfo;
			}
			);	
		
		AddConsoleCallback("food" , (string[] _Params) => 
			{
				CbFx.Food = !CbFx.Food;
			}
			);

		AddConsoleCallback("openc" , (string[] _Params) => 
			{
				if(_Params.Length < 1)
				{
					Debug.Log("Syntax: OpenC [N] ");
				}
				else
				{					
					// A non-numeric argument makes Int32.Parse throw, which leaves DecodeCode
					// before its hiding steps run.
					ScWorldMap.m_ChapMinHack = Int32.Parse(_Params[0]);
				}
			}
			, "OpenC [n] : Open until Chap N" );
	
		//// Create console BT
		m_BtConsole = new ButtonValue<string>(string.Empty , "console" ,new Vector2(1f , 1f) , new Vector2(m_ConsoleWidth , m_ConsoleHeight) , true , true);
		// Insets are offsets from the shared anchor: with height 50 the cancel inset is -25,
		// validate -75 and the field -(width/2 + 100), so each control is pushed left by the
		// controls after it.
		m_BtConsole.PixelInset = new Vector2(- m_ConsoleWidth/2f - m_ConsoleHeight*2 , -m_ConsoleHeight / 2f);
		
		//// Create validation BT
		m_BtConsoleValid = new Button("consoleValid" ,new Vector2(1f , 1f) , new Vector2(m_ConsoleHeight , m_ConsoleHeight) ,m_ConsoleValidTex, m_ConsoleValidTex, null);
		m_BtConsoleValid.PixelInset = new Vector2(- m_ConsoleHeight/2f - m_ConsoleHeight , -m_ConsoleHeight / 2f);
		// Validating runs the typed command.
		m_BtConsoleValid.InputDown += DecodeCode;

		// Create Cancel BT
		m_BtConsoleCancel = new Button("consoleCancel" ,new Vector2(1f , 1f) , new Vector2(m_ConsoleHeight , m_ConsoleHeight) ,m_ConsoleCancelTex, m_ConsoleCancelTex, null);
		// Cancelling closes the console without running anything and re-arms gesture detection.
		m_BtConsoleCancel.InputDown += HideConsoleAndGoToMain;
		m_BtConsoleCancel.PixelInset = new Vector2(- m_ConsoleHeight/2f , -m_ConsoleHeight / 2f);
	}

	public void AddButtons()
	{
		// Uses the "DebugConsole" layer name that ShowConsole and HideConsole toggle.
		MonoSingleton< ButtonMgr >.Instance.AddButton(m_BtConsole , "DebugConsole");
		MonoSingleton< ButtonMgr >.Instance.AddButton(m_BtConsoleValid , "DebugConsole");
		MonoSingleton< ButtonMgr >.Instance.AddButton(m_BtConsoleCancel , "DebugConsole");
	}

	void Update()
	{
		//// Test activation
		if(ComputeOpenConsoleInput())
		{
			ShowConsole();
		}
	}

	void HpMgrToggle(params string[] _param)
	{
		// Ignores any parameters and only flips the HpMgr state.
		HpMgr.SetActive(!HpMgr.GetActive());
	}

	void ComputeCollisioMap(params string[] _param)
	{
		// Accepts y or n in either case; any other or missing argument leaves the flag unchanged.
		if(_param.Length >0)
		{
			if(_param[0].ToUpper() == "Y")
			{
				EltCollisionColorMgr.m_ComputeMapCollision = true;
			}
			else if ( _param[0].ToUpper() == "N")
			{
				EltCollisionColorMgr.m_ComputeMapCollision = false;
			}

		}
	}

	void OnGUI()
	{
		// Zones are drawn only while the console is closed and m_ShowDebug is set.
		if(!m_IsDebugInputActive)
			return;

		if(!m_ShowDebug)
			return;

		//// Draw background infos
		GUI.color = Color.white;
		// During a sequence the zone expected next is drawn red and the other green; before any
		// touch both are white.
		if(m_IsTouched)
		{
			if(m_IsWaitingLeftInput)
			{
				GUI.color = Color.red;
			}
			else
			{
				GUI.color = Color.green;
			}
		}

		GUI.DrawTexture(m_RZoneLeft,m_DebugTex);

		if(m_IsTouched)
		{
			if(!m_IsWaitingLeftInput)
			{
				GUI.color = Color.red;
			}
			else
			{
				GUI.color = Color.green;
			}
		}
		
		GUI.DrawTexture(m_RZoneRight,m_DebugTex);
		
		GUI.color = Color.white;
	}

	/// <summary>
	/// Returns true on the frame the sixth tap lands, or on Z outside production, and resets the
	/// counter in both cases so the next detection starts fresh.
	/// </summary>
	bool ComputeOpenConsoleInput()
	{
		if(!m_IsDebugInputActive)
			return false;

		//// Check time out => no input on last warning zone was receive => reset
		if((Time.time - m_LastInputTime) > m_InputTimeOut && m_NbInputRegistered > 0)
		{
			ResetInputs();
		}
		
		//// We got an input and it had been interpreted by actual GUI
		if(MouseFinger.IsTouchingSomething())
		{
			m_IsTouched = true;
			m_LastInputTime = Time.time;
			
			//// Compute input codes
			if(m_NbInputRegistered < 4 && m_IsWaitingLeftInput && MouseFinger.TestButtonDown(m_RZoneLeft))
			{
				m_NbInputRegistered ++;
				m_IsWaitingLeftInput = false;
			}
			else if(m_NbInputRegistered < 4 && !m_IsWaitingLeftInput && MouseFinger.TestButtonDown(m_RZoneRight))
			{
				m_NbInputRegistered ++;
				m_IsWaitingLeftInput = true;
			}
			else if((m_NbInputRegistered == 4 || m_NbInputRegistered == 5)&& MouseFinger.TestButtonDown(m_RZoneCenter))
			{
				m_NbInputRegistered ++;
			}
			else
			{
				// Any touch that is not on the next expected zone, including one outside all
				// zones, restarts the sequence.
				ResetInputs();
			}
			
			//// Check if all input registered 
			if(m_NbInputRegistered == m_NbInputWanted)
			{
				ResetInputs();
				return true;
			}
		}

		// Debug version Test
		if(!PrefMgr.m_ProdVersion)
		{
			if(Input.GetKeyDown(KeyCode.Z))
			{
				ResetInputs();
				return true;
			}
		}
		
		return false;
	}
	
	void ResetInputs()
	{
		// Clearing m_IsTouched also returns the zone colouring to white.
		m_IsTouched = false;
		m_NbInputRegistered = 0;
		m_LastInputTime = 0;
		m_IsWaitingLeftInput = true;
	}
	
	/// <summary>
	/// Example: "openc 3" gives the code "openc" and the params {"3"}, while "help" gives an empty
	/// params array. Splitting on single spaces turns doubled spaces into empty words.
	/// </summary>
	void DecodeCode()
	{
		string command = m_BtConsole.GetValue();
		string[] words = command.Split(' ');
		string code = words[0].ToLower();

		string[] param = null;
		
		if(words.Length > 1)
		{
			param = new string[words.Length - 1];

			for(int i =0; i < words.Length - 1 ; i++)
			{
				param[i] = words[i+1];
			}
		}
		else
		{
			param = new string[0];
		}

		// A known code runs its callback and hides only the console layer; an unknown code only
		// logs a warning.
		if(m_DConsoleCodeCallback.ContainsKey(code))
		{
			m_DConsoleCodeCallback[code].Callback(param);

			HideConsole();
		}
		else
		{
			Debug.LogWarning("invalid command " + code);
		}

		// Unless the callback cleared the flag, the console closes and Main is restored whether or
		// not the code was known.
		if(m_HideConsoleOnDecode)
		{
			HideConsoleAndGoToMain();
		}
	}

	void ShowHelp(string[] _Params)
	{
		// Clearing the flag leaves Main disabled and gesture detection off, so the help panel
		// stays in charge until ResetFlags runs.
		this.m_HideConsoleOnDecode = false;

		foreach(string str in m_DConsoleCodeCallback.Keys)
		{
			Debug.Log("Command : " + str);
		}
		
		MonoSingleton<DebugModePanel>.Instance.OnShowHelpPanel();
	}

	void OpenDebugMenu(string[] _Params)
	{
		// Uses the same flag handling as ShowHelp, so the debug panel opens with Main still
		// disabled.
		m_HideConsoleOnDecode = false;

		Debug.Log("OpenDebugMenu");
		MonoSingleton<DebugModePanel>.Instance.OnShowPanel();
	}

	void DoAllOpen(string[] _Params)
	{
		// Unlocks content for the current player and saves preferences right away.
		PlPlayerMgr.OpenAllCurrentPlayer();
		PrefMgr.SavePrefs();
	}
	
	void DoWinLevel(string[] _Params)
	{
		// Does nothing when no level instance exists.
		if(LvInst.m_Inst != null)
		{
			LvInst.m_Inst.m_ForceWonState = true;
		}
	}
	
	void ShowConsole()
	{
		// Turning this off stops gesture detection and zone drawing while the console is open.
		m_IsDebugInputActive = false;
		MonoSingleton< ButtonMgr >.Instance.SetLayerEnabled("DebugConsole" , true);
		MonoSingleton< ButtonMgr >.Instance.SetLayerEnabled("Main" , false);
	}

	public void HideConsoleAndGoToMain()
	{
		HideConsole();
		MonoSingleton< ButtonMgr >.Instance.SetLayerEnabled("Main" , true);

		// Re-arms gesture detection and the close-after-decode default.
		ResetFlags();
	}

	private void HideConsole()
	{
		MonoSingleton< ButtonMgr >.Instance.SetLayerEnabled("DebugConsole" , false);
	}

	public void AddConsoleCallback(string _Code , ConsoleCallback _CallBack , string _Info = "")
	{
		// The lowercased key lets typed commands match regardless of case, because DecodeCode
		// lowercases the first word too.
		m_DConsoleCodeCallback.Add(_Code.ToLower() , new ConsoleCode(_Code , _CallBack ,_Info));
	}

	/// <summary>
	/// Needed after the help and debug commands, which leave both flags cleared.
	/// </summary>
	public void ResetFlags()
	{
		m_IsDebugInputActive = true;
		m_HideConsoleOnDecode = true;
	}
}
