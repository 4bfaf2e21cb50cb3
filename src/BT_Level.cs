/*
 * World-map level button. It draws itself with a shared material chosen by state, pushed flag and
 * minimized size, shows its counter unless closed, and records its state in a static map keyed by
 * level ID. A tap is ignored during a party game or after a drag of more than 20 pixels, and a
 * closed level plays a locked sound. Otherwise the nearest unlocked button sets the current level,
 * chapter and player progress, saves the player and loads the play scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BT_Level : MonoBehaviour
{
	public enum LvState
	{
		Closed = 0,
		Open,
		Finished
	};

	public LevelStatus		m_LvlStat;
	public ChapterStatus	m_ChapStatus;
	public int				m_CurrentChapterNumber = -1;

	/// <summary>
	/// Material cache shared by every button, built on the first UpdateState call; its keys are the
	/// resource paths themselves.
	/// </summary>
	public static Dictionary<string, Material> m_Dico = null;
	/// <summary>
	/// Last state per level ID, overwritten by each UpdateState call; being static, it is shared by
	/// all buttons and is not tied to any single one.
	/// </summary>
	public static Dictionary<string, LvState> m_DLevelState = new Dictionary<string, LvState>();
	public string				Counter = string.Empty;
	public ChapterPto			m_ChapStat;
	public LvState				m_State;
	public static LevelPto		ToLoad;
	public bool					m_minimized;
	public GameObject			m_PicTuto;
	public GameObject			m_PicName;

	private Vector2				m_DownPos = Vector2.zero;
	public bool					m_Clickable = true;

	/// <summary>
	/// Loads twelve materials: closed, open and finished, each with and without push, for both the
	/// lvl and lvl2 sets.
	/// </summary>
	public void InitDico() {
		m_Dico = new Dictionary<string, Material>();
		m_Dico.Add("Images/WorldMap/Materials/lvl closed", Resources.Load("Images/WorldMap/Materials/lvl closed") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl open", Resources.Load("Images/WorldMap/Materials/lvl open") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl finished", Resources.Load("Images/WorldMap/Materials/lvl finished") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl closed push", Resources.Load("Images/WorldMap/Materials/lvl closed push") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl open push", Resources.Load("Images/WorldMap/Materials/lvl open push") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl finished push", Resources.Load("Images/WorldMap/Materials/lvl finished push") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 closed", Resources.Load("Images/WorldMap/Materials/lvl2 closed") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 open", Resources.Load("Images/WorldMap/Materials/lvl2 open") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 finished", Resources.Load("Images/WorldMap/Materials/lvl2 finished") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 closed push", Resources.Load("Images/WorldMap/Materials/lvl2 closed push") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 open push", Resources.Load("Images/WorldMap/Materials/lvl2 open push") as Material);
		m_Dico.Add("Images/WorldMap/Materials/lvl2 finished push", Resources.Load("Images/WorldMap/Materials/lvl2 finished push") as Material);
	}

	/// <summary>
	/// Example: Open, pushed and minimized builds "…/lvl open push", which the Replace turns into
	/// "…/lvl2 open push"; a key missing from the cache makes the lookup throw.
	/// </summary>
	public void UpdateState(LvState s, bool pushed = false, bool minimized = false) {

		if (m_Dico == null) {
			InitDico();
		}

		m_State = s;
		Material mat = null;
		string pushstr = string.Empty;
		if (pushed)
			pushstr = " push";
		string key = string.Empty;
		switch (m_State) {
			case LvState.Closed:
				key = "Images/WorldMap/Materials/lvl closed" + pushstr;
				break;
			case LvState.Open:
				key = "Images/WorldMap/Materials/lvl open" + pushstr;
				break;
			case LvState.Finished:
				key = "Images/WorldMap/Materials/lvl finished" + pushstr;
				break;
		}

		// Only the file name contains "lvl", so the Replace leaves the rest of the path untouched.
		if (minimized)
			key = key.Replace("lvl", "lvl2");

		GetComponent<Renderer>().material = m_Dico[key];

		m_minimized = minimized;

		// Closed levels show an empty counter.
		if (m_State != LvState.Closed) {

			GetComponentInChildren<TextMesh>().text = Counter.ToString();

		}
		else {
			GetComponentInChildren<TextMesh>().text = string.Empty;
		}

		// m_LvlStat must be set before this point, since its ID keys the shared state map.
		if(!m_DLevelState.ContainsKey(m_LvlStat.m_ID)) {
			m_DLevelState.Add(m_LvlStat.m_ID, m_State);
		}
		else {
			m_DLevelState[m_LvlStat.m_ID] = m_State;
		}
	}

	void OnMouseDown() {
		m_DownPos = Input.mousePosition;
	}
	
	void OnMouseUpAsButton() {

		if(PartyGame.isRunning)
		{
			return;
		}

		// More than 20 screen pixels between press and release counts as a scroll, not a tap.
		if(Vector2.Distance(m_DownPos, Input.mousePosition) > 20)
		{
			return;
		}

		if(m_State == LvState.Closed) {
			ScBase.PlayLockedSound();
			return;
		}

		// Picks the non-closed button nearest the touch in world space, so overlapping colliders start the
		// closest unlocked level rather than whichever got the event; this open button is the fallback.
		BT_Level[] btLevle = GameObject.Find("Levels").GetComponentsInChildren<BT_Level>();

		Vector3 tTouch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float dist = Vector3.Distance(tTouch, transform.position);
		BT_Level btToClick = this;
		// The list includes this button; only a strictly closer non-closed button replaces the
		// choice, so on a tie this one is kept.
		for (int i = 0; i < btLevle.Length; i++)
		{
			float d = Vector3.Distance(tTouch, btLevle[i].transform.position);
			if(d < dist && btLevle[i].m_State != LvState.Closed)
			{
				dist = d;
				btToClick = btLevle[i];
			}	
		}

		// Click runs on the chosen button, which may not be the one that received the event.
		btToClick.Click();
	}

	void Click(){ 
		
		// A button with m_Clickable false does nothing even after passing the tap checks.
		if (!m_Clickable)
			return;

		// Reapplies the current state with the push material so the press shows before the scene
		// loads.
		UpdateState(m_State, true, m_minimized);
		StatusMgr.m_Inst.LoadAndSetCrtLevel(m_LvlStat);
		// The static ToLoad keeps this level's data across the scene change.
		ToLoad = LevelPtoBk.Inst.GetLevelPto(m_LvlStat.m_ID);
		StatusMgr.m_Inst.m_CurrentChapStat = m_ChapStatus;
		ChapterMgr.m_Inst.SetCurrentChapter(m_ChapStat);

		ScWorldMap.CurrentChapterNumber = m_CurrentChapterNumber;

		PlPlayerMgr.m_CurrentPlayer.m_LastChapterPlayed = m_CurrentChapterNumber;
		PlPlayerMgr.SaveCurrentPlayer();

		// Hack ambiance
		MonoSingleton<AmbianceMgr>.Instance.SetIsInsideLevel(true);

		ScBase.PlayLoadLevelSound();
		ScBase.m_ScBaseInst.LoadLevel("ScPlayLevel", true);
	}

	/// <summary>
	/// The button's tint and the tutorial picture get half the given alpha, the name picture the
	/// full value; for example, 1 gives 0.5 and 1. The tutorial picture also takes the button's
	/// tint RGB.
	/// </summary>
	public void SetAlpha(float _alpha)
	{
		Color mat = GetComponent<Renderer>().material.GetColor("_TintColor");
		mat.a = _alpha/2;
		m_PicTuto.GetComponent<Renderer> ().material.SetColor ("_TintColor", mat);
		GetComponent<Renderer> ().material.SetColor ("_TintColor", mat);
		mat = m_PicName.GetComponent<Renderer> ().material.color;
		mat.a = _alpha;
		m_PicName.GetComponent<Renderer> ().material.color = mat;

	}
}
