/*
 * Runs one chapter's party round: StartGame dims the stage and loads the chapter's goal into the
 * gauge, then Update waits for the world-map scroll to stop and for the pillar to report its rock
 * ready before spawning ten potato spawners and the chapter's eye spawners. The round ends through
 * EndGame when the gauge reaches zero or the last potato is gone. Nearly every visual change is
 * queued on the shared m_ActMgr as an interpolation or an ActionSerie, and Update ticks that
 * manager each frame. m_Timestart is nonzero from StartGame until EndGame sets it back to zero.
 * After EndGame a queued serie hides the pillar, restores the stage, activates the chapter on the
 * world map and only then clears isRunning.
 */
using UnityEngine;
using System.Collections.Generic;

public class PartyGame : MonoBehaviour
{
	public List<GameObject> m_LPatatoesSpawner = new List<GameObject> ();
	private List<GameObject> m_LEyeSpawner = new List<GameObject>();
	public int Point = 0;
	/// <summary>
	/// Static handle assigned in Start; like isRunning it is shared by every instance.
	/// </summary>
	public static PartyGame Instance = null;
	public GameObject m_EyeSlot;
	public GameObject m_EyePrefab;
	public GameObject m_PotaSpawnerPrefab;
	/// <summary>
	/// Chapter number from 1 to 7: m_LGoalPoint is indexed by value minus one, while the stage,
	/// Aficionados and Shepherd lookups use Min(6, value) and chapter 7 gets the boss collider.
	/// </summary>
	public int m_ChapterToActive = 1;

	public float m_StartDuration = 3;
	/// <summary>
	/// Overwritten every Update with m_StartDuration + 120, so with a start duration of 3 it
	/// becomes 123 whatever the inspector holds.
	/// </summary>
	public float m_Duration = 30;

	public float m_Timestart = 0.0f;
	public static bool isRunning = false;

	public TextMesh TXT_Point;
	public TextMesh TXT_Time;
	public TextMesh TXT_YourTurn;
	public TextMesh TXT_Congratulation1;
	public TextMesh TXT_Congratulation2;

	/// <summary>
	/// Set once only one potato is left; EndGame fires only when the count later reaches zero with
	/// this flag already set.
	/// </summary>
	public bool m_Uno = false;
	public int m_bonusTime = 0;

	public Jauge m_Jauge;
	public int m_GoalPoint = 12;
	public List <int> m_LGoalPoint= new List<int>();

	public GameObject m_Laser;

	private bool m_AfficionadosAppeared = false;

	public PillierMgr m_Pillier;
	public ScWorldMap m_WorldMap;

	private GameObject m_StageBack;
	private ActionMgr m_ActMgr;

	private GameObject m_PrevStageBack;
	private GameObject m_PrevStageFore;
	private GameObject m_ActualStageBack;
	private GameObject m_ActualStageFore;

	public GameObject m_GlowPartyGame;
	
	/// <summary>
	/// Tint of the previous chapter's background before ComputeBackFore darkens it; RestoreBackFore
	/// and ResetActualStage fade back to it.
	/// </summary>
	private Color m_OriginalColorOfPreviousChapter;

	/// <summary>
	/// Saved by InitBackGround and read by RestoreBackGround, so the restore depends on the init
	/// having run first.
	/// </summary>
	private Color m_OriginalColorOfBG;

	public List <GameObject> m_Toile = new List <GameObject> ();

	public GameObject m_Particle;

	public GameObject m_BossCollider;

	// TUTO
	public GameObject m_Tuto;
	public PartyGameTuto m_TutoPTG;
	private float m_StartTimeTuto= 0F;
	private float m_DurationTuto= 3F;
	private bool m_PlayTuto = false;

	void Awake()
	{
		m_ActMgr = new ActionMgr();
		m_TutoPTG = m_Tuto.GetComponent<PartyGameTuto>();
	}

	/// <summary>
	/// While the tutorial is on, queues the next step from ComputeTuto every m_DurationTuto
	/// seconds. It turns off for good as soon as the gauge drops below its maximum, that is, once
	/// the first point is lost. A key press calls Stop on the tutorial but leaves m_PlayTuto set,
	/// so steps keep being queued.
	/// </summary>
	void UpdateTuto()
	{
		if (m_PlayTuto)
		{
			if(m_Jauge.m_JaugePointMax > m_Jauge.m_ActualPointValue)
			{
				m_PlayTuto = false;
				return;
			}
			
			if (Time.time - m_StartTimeTuto > m_DurationTuto)
			{
				m_StartTimeTuto = Time.time;
					m_ActMgr.Add(m_TutoPTG.ComputeTuto());
			}
			if(Input.anyKeyDown)
			{
				m_TutoPTG.Stop();
			}
		}
	}

	/// <summary>
	/// The seven goals belong to chapters 1 to 7 in order; chapter 4, for example, reads index 3
	/// and gets 11.
	/// </summary>
	void Start ()
	{
		Instance = this;
		MonsterSpawner.m_MonsterCount = 0;
		MonsterSpawner.m_MonsterMax = 5;
		isRunning = false;
		
		m_LGoalPoint.Add (7);
		m_LGoalPoint.Add (9);
		m_LGoalPoint.Add (9);
		m_LGoalPoint.Add (11);
		m_LGoalPoint.Add (11);
		m_LGoalPoint.Add (14);
		m_LGoalPoint.Add (20);
	}

	public BoucingPotatoes m_SelectedBP = null;

	/// <summary>
	/// Builds ten spawners split between two anchors and copies a potato type onto each from the
	/// chapter's aficionado group. Sets m_AfficionadosAppeared so Update does not run it again.
	/// </summary>
	private void AficionadosAppears ()
	{
		int numberOfAficionados = 10;
		var ParentAficionados = GameObject.Find ("Aficionados");
		var ChildAficionados = ParentAficionados.transform.GetChild (m_ChapterToActive-1).gameObject;
		GameObject [] parentSpawner = new GameObject[2]; 
		parentSpawner[0] = GameObject.Find ("PotatoesPosition1");
		// The tutorial object follows the first anchor, offset by 10 on z.
		m_Tuto.transform.position = parentSpawner[0].transform.position + new Vector3(0,0,10);

		parentSpawner[1] = GameObject.Find ("PotatoesPosition3");
		int[] iState = new int[2];
		iState[0] = 0;
		iState[1] = 0;

	
		float _RowDistance = 2.5f;
		float _ColumnHeight = numberOfAficionados * _RowDistance / 2f;
		
		for (int i = 0; i < numberOfAficionados; i++) {
			// Even indices go under PotatoesPosition1 and odd ones under PotatoesPosition3. iState
			// counts per column, so each column gets five spawners at x -1.5, 0, 1.5, 3 and 4.5,
			// and the 0.001 z step keeps all ten at distinct depths.
			int _Column = i % 2;

			// where we will spawn the patato prefab:
			Vector3 _PrefabPos = new Vector3 (-1.5f + iState[_Column] * 1.5f, 0 , i * 0.001f);

			// and spawn it
			GameObject _Road = Instantiate (m_PotaSpawnerPrefab, parentSpawner[_Column].transform.position + _PrefabPos, Quaternion.Euler (90, 0, 0)) as GameObject;
			iState[_Column]++;

			m_LPatatoesSpawner.Add (_Road);

			CbGoalMgr.CbType child = CbGoalMgr.CbType.Tri;

			_Road.transform.parent = parentSpawner[_Column].transform; // description dans la hierarchie
		
				// recupere la position :  if child.transform.childCount = 3 then % renvoie 0, 1 ,2 ,0 1 2 
			Transform childView = ChildAficionados.transform.GetChild (i % ChildAficionados.transform.childCount);
	
			// Reads from the child at m_ChapterToActive - 1, so the spawners repeat that group's
			// pattern of types.
			child = childView.GetComponent<BoucingPotatoes>().m_PoatoesType;
			
			m_LPatatoesSpawner[m_LPatatoesSpawner.Count-1].GetComponent<PotatoesSpawner>().m_PoatoesType = child;
		}

		m_AfficionadosAppeared = true;
	}

	/// <summary>
	/// Shows the gauge, snaps its controller's y scale to zero, then grows it linearly from 0 to 1
	/// over 1.8 seconds; the sound is queued after the interpolation.
	/// </summary>
	void InitJauge ()
	{
		m_Jauge.gameObject.SetActive (true);

		Vector3 _LocScale = m_Jauge.m_Controller.transform.localScale;
		_LocScale.y = 0;
	
		// Super degeux, Balle a la corde !!!
		m_Jauge.m_Controller.transform.localScale = _LocScale;
		ActionInterpolate ActInt = new ActionInterpolate (InterpolateFct.Equations.Linear, 0f, 1f, 1.8f);
		ActInt.m_UpdateValue += () => {
			Vector3 _LocScale1 = m_Jauge.m_Controller.transform.localScale;
			_LocScale1.y = ActInt.GetValue();
			m_Jauge.m_Controller.transform.localScale = _LocScale1;
		};
		m_ActMgr.Add (ActInt);
	
		ActionPlaySound Last = new ActionPlaySound("Sounds/GamePlay/glouglou", 1f, 0f);
		m_ActMgr.Add (Last);
	}

	void Update ()
	{
		m_ActMgr.Update ();
		
		m_Duration = m_StartDuration + 2 * 60;

		// Runs once a round has started and the chapter list has stopped scrolling. Setting
		// isRunning keeps it from repeating until ActiveChap clears it after the round.
		if (isRunning == false && m_Timestart != 0F && !m_WorldMap.m_ChapterSelect.m_IsScrolling)
		{
			OnScroolFinished();
			((ScWorldMap)ScBase.m_ScBaseInst).m_FakeScreen.GetComponent<Collider>().enabled = false;
			isRunning = true;
		}

		// Waits for the pillar's rock before showing the gauge and spawners.
		if(m_AfficionadosAppeared == false && m_Pillier.m_RockReady)
		{
			InitJauge();
			GameObject.Find("UltraLaser" ).SetActive(false);
			AficionadosAppears ();

			var child = m_EyeSlot.transform.Find ("EyeChapter_" + m_ChapterToActive);
			for (int i = 0; i < child.childCount; i++) 
			{
				GameObject _Road = Instantiate (m_EyePrefab, child.GetChild (i).position, Quaternion.identity) as GameObject;
				m_LEyeSpawner.Add (_Road);
			}

			if(m_ChapterToActive == 1)
			{
				m_PlayTuto = true;
				// Back-dates the timer by half the duration, e.g. 123 / 2 = 61.5 s, which is
				// already past the 3 s tutorial interval, so the first step is queued on the next
				// UpdateTuto.
				m_StartTimeTuto = Time.time - m_Duration/2F;
			}
		}

		// The "your turn" text stays visible for m_StartDuration plus 3 seconds after StartGame.
		if (m_Timestart != 0.0F && (Time.time - m_Timestart) > (m_StartDuration + 3))
		{
			TXT_YourTurn.GetComponent<Renderer>().enabled = false;

		}
		// Remaining share of the round scaled to 10000: with a duration of 123 and 61.5 s elapsed,
		// (123 - 61.5) / 123 * 10000 = 5000.
		m_bonusTime = (int)((m_Duration - (Time.time - m_Timestart))/m_Duration*10000);

		// Checked every frame even after the round ends; EndGame returns at once while m_Timestart
		// is zero.
		if (m_Jauge.m_ActualPointValue <= 0)
		{
			EndGame();
		}

		if (isRunning == true && RemaningPotatoes () == 1) 
		{
			m_Uno = true;
		}

		// Going from two potatoes to zero in one frame never sets m_Uno, so that drop does not end
		// the round here.
		if (isRunning == true && m_Uno == true && RemaningPotatoes () == 0) 
		{
			m_Uno = false;
			EndGame();
		}


		UpdateTuto();
	}

	/// <summary>
	/// Counts spawners that still hold a live potato.
	/// </summary>
	public int RemaningPotatoes ()
	{
		int _Count = 0;

		for (int i=0; i<m_LPatatoesSpawner.Count; i++) 
		{
			if (m_LPatatoesSpawner[i].GetComponent<PotatoesSpawner>().m_Pota != null)
			{
				_Count++;
			}
		}

		return _Count;
	}


	/// <summary>
	/// Runs when the world-map scroll stops. Chapter 7 skips the glow, and EndGame likewise skips
	/// ResetGlow for chapter 7.
	/// </summary>
	private void OnScroolFinished()
	{
		m_Pillier.StartAppears();
		
		if (m_ChapterToActive != 7) 
		{
			InitGlow();
		}
		
		InitToile();

		m_Particle.SetActive(true);
	}

	/// <summary>
	/// Disables the HSV effect on BG, saves its tint, and fades it to a dark color over 1.5
	/// seconds.
	/// </summary>
	private void InitBackGround()
	{
		m_StageBack = GameObject.Find ("BG");
		m_StageBack.GetComponent<HSVEffect> ().enabled = false;
		Color _C = new Color(0.1f, 0.15f, 0.1f, 1.9f);
		m_OriginalColorOfBG = m_StageBack.GetComponent<Renderer> ().material.GetColor ("_TintColor");

		ActionInterpolateTintColor ACT = new ActionInterpolateTintColor (m_ActMgr, m_StageBack, m_OriginalColorOfBG, _C, 1.5f, InterpolateFct.Equations.Linear);
		m_ActMgr.Add (ACT);
	}

	/// <summary>
	/// Reverses InitBackGround: fades BG back to the saved tint, then re-enables its HSV effect
	/// once that fade is done.
	/// </summary>
	private void RestoreBackGround()
	{
		ActionSerie _AcSerie = new ActionSerie ();

		m_StageBack = GameObject.Find ("BG");
		Color _UnC = new Color(0.1f, 0.15f, 0.1f, 1.9f);
		ActionInterpolateTintColor ACT = new ActionInterpolateTintColor (m_ActMgr, m_StageBack, _UnC, m_OriginalColorOfBG, 1.5f, InterpolateFct.Equations.Linear);
		_AcSerie.AddAction (ACT);

		ActionDelegate Del = new ActionDelegate ();
		Del.StartActionEvent +=  () =>
		 {
			m_StageBack.GetComponent<HSVEffect> ().enabled = true;
		};
		_AcSerie.AddAction (Del);

		m_ActMgr.Add (_AcSerie);
	}

	/// <summary>
	/// Picks the stage pair by digit in the child names. Chapter 3 takes the "3" children as
	/// previous and the "4" children as actual, while chapter 7 takes 6 and 7. Contains matches
	/// substrings, and the last matching child in hierarchy order wins.
	/// </summary>
	private void ComputeBackFore()
	{
		int _Si0 = Mathf.Min (6, m_ChapterToActive);
		int _Si = Mathf.Min (6, m_ChapterToActive) + 1;

		GameObject _BackGround = GameObject.Find ("BackGround");
		foreach (Transform _child in _BackGround.transform) 
		{
			if (_child.gameObject.name.Contains(_Si0.ToString()))
			{
				m_PrevStageBack = _child.gameObject; 
			}

			if (_child.gameObject.name.Contains (_Si.ToString ())) 
			{
				m_ActualStageBack = _child.gameObject;
			} 
		}

		GameObject _ForeGround = GameObject.Find ("ForeGround");
		foreach (Transform _child in _ForeGround.transform) 
		{
			if (_child.gameObject.name.Contains(_Si0.ToString()))
			{
				m_PrevStageFore = _child.gameObject; 
			}
			
			if (_child.gameObject.name.Contains(_Si.ToString()))
			{
				m_ActualStageFore = _child.gameObject; 
			}

		}

		// Fields with no match in this call keep the objects they held before.
		m_PrevStageFore.GetComponent<Renderer>().enabled = false;
		m_PrevStageBack.GetComponent<HSVEffect> ().enabled = false;

		Color _CEnd = new Color (0.1f, 0.1f, 0.1f, 1.0f);
		m_OriginalColorOfPreviousChapter = m_PrevStageBack.GetComponent<Renderer>().material.GetColor("_TintColor");

		ActionInterpolateTintColor _Act = new ActionInterpolateTintColor (m_ActMgr, m_PrevStageBack,m_OriginalColorOfPreviousChapter, _CEnd, 1.5f, InterpolateFct.Equations.Linear);
		m_ActMgr.Add (_Act);
	}

	/// <summary>
	/// Fades the glow's _Alpha from 1 to 0 over 0.5 seconds, then disables its renderer.
	/// </summary>
	private void ResetGlow()
	{
		Color _UnC = Color.green;
		_UnC.a = 1;
		ActionSerie _AcSerie = new ActionSerie ();
		ActionInterpolate _Int = new ActionInterpolate (InterpolateFct.Equations.Linear, 1, 0, 0.5f);
		_Int.m_UpdateValue += () => 
		{ 
			m_GlowPartyGame.GetComponent<Renderer>().material.SetFloat("_Alpha", _Int.GetValue());
		};
		
		ActionDelegate _Del = new ActionDelegate ();
		_Del.StartActionEvent += () => 
		{
			m_GlowPartyGame.GetComponent<Renderer>().enabled = false;
		};
		
		_AcSerie.AddAction (_Int);
		_AcSerie.AddAction (_Del);
		m_ActMgr.Add (_AcSerie);
	}

	/// <summary>
	/// Fades the previous stage back to its saved tint, then re-enables its HSV effect and
	/// foreground, then runs the world-map fade for every level except this chapter.
	/// </summary>
	private void RestoreBackFore()
	{
		ActionSerie _AcSerie = new ActionSerie ();

		Color _CEnd = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		ActionInterpolateTintColor _Act = new ActionInterpolateTintColor (m_ActMgr, m_PrevStageBack, _CEnd, m_OriginalColorOfPreviousChapter, 1.5f, InterpolateFct.Equations.Linear);

		_AcSerie.AddAction (_Act);

		ActionDelegate Del = new ActionDelegate ();
		Del.StartActionEvent +=  () =>
		{
			m_PrevStageBack.GetComponent<HSVEffect> ().enabled = true;
			m_PrevStageFore.GetComponent<Renderer>().enabled = true;
		};
		_AcSerie.AddAction (Del);

		_AcSerie.AddAction (m_WorldMap.ComputeLevelsFadeAction (m_WorldMap.GetLevelsWithout(new int[1]{m_ChapterToActive}), false , 0f, 0.5f, 0.25f));
		m_ActMgr.Add (_AcSerie);
	}


	/// <summary>
	/// Entry point for a round. InitBackGround must precede RestoreBackGround, and ComputeBackFore
	/// fills the stage fields that the end sequence uses.
	/// </summary>
	public void StartGame(int _Chap)
	{
		m_ChapterToActive = _Chap;

		m_ActMgr.Add (m_WorldMap.ComputeLevelsFadeAction (m_WorldMap.GetLevelsWithout(new int[1]{m_ChapterToActive}), false , 1f, 0.0f, 0.5f));

		GetComponent<AudioSource> ().Play ();
		GetComponent<AudioSource> ().volume = 0.4f * GOMusicMgr.m_MusicVol;

		MonoSingleton<AmbianceMgr>.Instance.SetActive (false);

		if(m_ChapterToActive == 7)
		{
			m_BossCollider.SetActive(true);
		}
		else
		{
			m_BossCollider.SetActive(false);
		}
		InitBackGround ();
		ComputeBackFore ();

		m_Laser.SetActive (true);



		Point = 0;
		m_LEyeSpawner.Clear ();

		m_Timestart = Time.time;
		if(m_ChapterToActive == 7)
		{
			m_StartDuration = 0;
		}
		// Sets both the gauge maximum and its current value to the chapter's goal, so the gauge
		// starts full.
		m_GoalPoint = m_LGoalPoint[_Chap-1];
		m_Jauge.m_JaugePointMax = m_GoalPoint;
		m_Jauge.m_ActualPointValue = m_GoalPoint;
		
		var ParentAficionados = GameObject.Find ("Aficionados");
		// Hides the aficionado group at Min(6, chapter) and saves its prior active state for
		// ResetActualStage to restore.
		GameObject _ChildAficionados = ParentAficionados.transform.GetChild (Mathf.Min(6, m_ChapterToActive)).gameObject;
		m_CurrentAficionnadosLastState = _ChildAficionados.activeInHierarchy;
		_ChildAficionados.SetActive( false);
	}

	/// <summary>
	/// Enables the glow at zero _Alpha and raises it to 0.6 over 0.5 seconds.
	/// </summary>
	private void InitGlow ()
	{
		Color _UnC = Color.green;
		_UnC.a = 0;

		m_GlowPartyGame.GetComponent<Renderer>().enabled = true;
		m_GlowPartyGame.GetComponent<Renderer>().material.SetFloat("_Alpha", 0);
		ActionInterpolate _Int = new ActionInterpolate (InterpolateFct.Equations.Linear, 0, 0.6f, 0.5f);
		_Int.m_UpdateValue += () => 
		{ 
			m_GlowPartyGame.GetComponent<Renderer>().material.SetFloat("_Alpha", _Int.GetValue());
		};
		
		m_ActMgr.Add (_Int);
	}

	public void EndGame ()
	{
		// Keeps a second call, for example from the gauge check on later frames, from repeating
		// the teardown.
		if (m_Timestart == 0) {
			return;
		}
		GetComponent<AudioSource> ().Stop ();

		MonoSingleton<AmbianceMgr>.Instance.SetActive (true);
		m_Particle.SetActive(false);
		m_Timestart = 0;

		m_PlayTuto = false;


		m_Jauge.gameObject.SetActive (false);

		m_Laser.SetActive (false);

		UnactiveSpawners ();
	

		ComputeEndAction ();

		// Chapter 7 is saved as 6.
		PlPlayerMgr.m_CurrentPlayer.m_LastChapterPlayed = Mathf.Min (m_ChapterToActive, 6);
		PlPlayerMgr.SaveCurrentPlayer ();


		if (m_ChapterToActive != 7) 
		{
			ResetGlow();
		}

		ResetToile ();


		// The last chapter marks the game finished and loads either the end video scene or the
		// world map.
		if (m_ChapterToActive == 7) 
		{
			PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished = true;
			PlPlayerMgr.SaveCurrentPlayer ();
			if(PrefMgr.VideoFeatureEnabled())
			{
				ScBase.m_ScBaseInst.LoadLevel ("ScVideoEnd", true);
			}
			else
			{
				ScBase.m_ScBaseInst.LoadLevel ("ScWorldMap", true);
			}
			
		}
	}

	/// <summary>
	/// Waits 3 seconds, starts the pillar's disappearance, and runs a delegate whose DoActionEvent
	/// reports whether m_RockHide is still false. It then calls ActiveChap.
	/// </summary>
	private void ComputeEndAction()
	{
		ActionSerie _AcSer = new ActionSerie ();

		ActionWait W = new ActionWait (3);
		ActionDelegate _Del = new ActionDelegate ();
		_Del.StartActionEvent += () => 
		{
			m_Pillier.StartDisappears();
		};
		_Del.DoActionEvent += () => 
		{
			return (m_Pillier.m_RockHide == false);
		};
		ActionDelegate _Del2 = new ActionDelegate ();
		_Del2.StartActionEvent += () => 
		{
			ActiveChap ();
		};
		_AcSer.AddAction (W);
		_AcSer.AddAction (_Del);
		_AcSer.AddAction (_Del2);
		m_ActMgr.Add (_AcSer);
	}

	/// <summary>
	/// Destroys live potatoes and kills spawned monsters, then deactivates every spawner; both
	/// lists keep their entries.
	/// </summary>
	private void UnactiveSpawners ()
	{
		for (int i=0; i<m_LPatatoesSpawner.Count; i++) 
		{
			if(m_LPatatoesSpawner[i].GetComponent<PotatoesSpawner>().m_Pota != null)
			{
				Destroy(m_LPatatoesSpawner[i].GetComponent<PotatoesSpawner>().m_Pota.gameObject);
			}
			m_LPatatoesSpawner[i].SetActive(false);
		}
		
		for (int i=0; i<m_LEyeSpawner.Count; i++) 
		{
			if(m_LEyeSpawner[i].GetComponent<MonsterSpawner>().m_Spawned != null)
			{
				m_LEyeSpawner[i].GetComponent<MonsterSpawner>().m_Spawned.Die();
			}
			m_LEyeSpawner[i].SetActive(false);
		}
	}

	/// <summary>
	/// Queues the stage restore sequences and clears isRunning, so the start block in Update can
	/// fire again after the next StartGame.
	/// </summary>
	private void ActiveChap ()
	{
		RestoreBackGround ();
		RestoreBackFore ();
		ResetActualStage ();


		isRunning = false;
	}


	/// <summary>
	/// Looks up the object for the next chapter, e.g. chapter 2 finds "B3", and does nothing if it
	/// is absent.
	/// </summary>
	public void WaitforSheperdAppear ()
	{
		var _T = GameObject.Find ("B" + (m_ChapterToActive + 1));

		if (_T != null) {

			_T.SetActive(true);
		}
	}

	private bool m_CurrentAficionnadosLastState = false;

	/// <summary>
	/// Fades the current stage to the previous chapter's tint over 2.5 seconds and waits 1 second.
	/// It then restores the aficionados, shows the shepherd and waits another second. Next it
	/// reveals the foreground and fades it in over 2.5 seconds, then hands control to the world
	/// map.
	/// </summary>
	private void ResetActualStage ()
	{
		ActionSerie _ActS = new ActionSerie ();

		Color _ActCol = m_ActualStageBack.GetComponent<Renderer> ().material.GetColor ("_TintColor");
		ActionInterpolateTintColor _Act = new ActionInterpolateTintColor (m_ActMgr, m_ActualStageBack, _ActCol, m_OriginalColorOfPreviousChapter, 2.5f, InterpolateFct.Equations.Linear);

		ActionInterpolateTintColor _ActFore = new ActionInterpolateTintColor (m_ActMgr, m_ActualStageFore, 
				                                                              new Color(0, 0, 0, 0), new Color(0.5f, 0.5f, 0.5f, 0.5f),
		                                                                      2.5f, InterpolateFct.Equations.Linear);
	
	

		ActionDelegate _Del = new ActionDelegate ();
		_Del.StartActionEvent +=  () =>
		{
			var ParentAficionados = GameObject.Find ("Aficionados");
			GameObject _ChildAficionados = ParentAficionados.transform.GetChild (Mathf.Min(6, m_ChapterToActive)).gameObject;
			_ChildAficionados.SetActive( m_CurrentAficionnadosLastState);

			var ParentShepherd = GameObject.Find ("Shepherd");
			GameObject _ChildShepherd = ParentShepherd.transform.GetChild (Mathf.Min(6, m_ChapterToActive)).gameObject;
			_ChildShepherd.SetActive( true);

			var Laser = GameObject.Find ("UltraLaser");
			if (Laser != null) {
				Laser.SetActive (false);
			}
			WaitforSheperdAppear();
		};

		ActionDelegate _Del1 = new ActionDelegate ();
		_Del1.StartActionEvent +=  () =>
		{
			m_ActualStageBack.GetComponent<HSVEffect> ().enabled = true;
			m_ActualStageFore.GetComponent<Renderer> ().material.SetColor ("_TintColor", new Color(0, 0, 0, 0));
			m_ActualStageFore.GetComponent<Renderer> ().enabled = true;
			
			ActionPlaySound _PLS = new ActionPlaySound("Sounds/Win_scale_echo", 1f, 0f);
			m_ActMgr.Add (_PLS);
		};

		ActionDelegate _Del2 = new ActionDelegate ();
		_Del2.StartActionEvent +=  () =>
		{
			// These statics are set before ActivateChapter is called.
			ScWorldMap.JustFinishChapter = true;
			ScWorldMap.GoToChapter = -1;
			((ScWorldMap)ScBase.m_ScBaseInst).ActivateChapter (m_ChapterToActive);
		};

		_ActS.AddAction (_Act); // 1er effect : reset previous stage color
		_ActS.AddAction (new ActionWait (1f));
		_ActS.AddAction (_Del); // 2nd : magic
		_ActS.AddAction (new ActionWait (1f));
		// The parallel holds only the foreground fade.
		ActionParallel _Act1 = new ActionParallel (); 

		_ActS.AddAction (_Del1); // 3rd
		_Act1.AddAction (_ActFore);
		_ActS.AddAction (_Act1); 

		_ActS.AddAction (_Del2);
		
		ActionPlaySound _PLS = new ActionPlaySound("Sounds/07-Coin", 1f, 0f);
		_ActS.AddAction(_PLS);
		

		m_ActMgr.Add (_ActS);
	}


	/// <summary>
	/// Shows every m_Toile object fully transparent, then raises a shared alpha from 0 to 1 over
	/// 0.5 seconds. The lambda captures _UnC, so each tick writes the new alpha and copies the
	/// color to all of them.
	/// </summary>
	private void InitToile ()
	{
		Color _UnC = Color.white;
		_UnC.a = 0.0f;

		foreach (var _Ele in m_Toile) {
			_Ele.SetActive (true);
			_Ele.GetComponent<Renderer> ().material.color= _UnC;
		}

		ActionInterpolate _Int = new ActionInterpolate (InterpolateFct.Equations.Linear, 0, 1, 0.5f);
		_Int.m_UpdateValue += () => 
		{ 
			_UnC.a = _Int.GetValue();
			
			foreach (var _Ele in m_Toile) {
				_Ele.GetComponent<Renderer> ().material.color= _UnC;
			}
		};
		
		m_ActMgr.Add (_Int);
	}

	/// <summary>
	/// Mirror of InitToile: alpha goes from 1 to 0 over 0.5 seconds, and the objects are
	/// deactivated only after the fade completes.
	/// </summary>
	private void ResetToile ()
	{
		Color _UnC = Color.white;
		_UnC.a = 1.0f;
		
		ActionInterpolate _Int = new ActionInterpolate (InterpolateFct.Equations.Linear, 1, 0, 0.5f);
		_Int.m_UpdateValue += () => 
		{ 
			_UnC.a = _Int.GetValue();
			
			foreach (var _Ele in m_Toile) {
				_Ele.GetComponent<Renderer> ().material.color= _UnC;
			}
		};

		ActionSerie _Act = new ActionSerie ();
		ActionDelegate _Del = new ActionDelegate ();

		_Del.StartActionEvent += () => 
		{ 
			foreach (var _Ele in m_Toile) {
				_Ele.SetActive (false);
			}
		};

		_Act.AddAction (_Int);
		_Act.AddAction (_Del);
		m_ActMgr.Add (_Act);
	}
}
