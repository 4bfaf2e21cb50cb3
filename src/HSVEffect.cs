/*
 * Animates this object's tint color toward a color picked from the current weather state of
 * AmbianceMgr, with FXType choosing the tower, background or rain palette. Each init method calls
 * Begin with LastTargetColor as the start, computes a new LastTargetColor, queues one 2-second
 * linear tint with AddState and hands the series to its own ActionMgr with End. Update steps that
 * manager and re-runs Init whenever the series reports done, so the tint keeps following weather
 * changes and each run starts from where the last one ended.
 */
using UnityEngine;

public class HSVEffect : MonoBehaviour {

	public enum HSVEffectTarget {
		Tower,
		BG,
		Rain
	}

	private class HSVEffectState {
		public float h;

		public float s = 1f;

		public float v;

		public float a = 1f;

		public float t;
	}

	private ActionSerie m_Serie;

	private ActionMgr m_AMgr = new ActionMgr();

	/// <summary>
	/// Start of the first tint, in raw values above 1; after each init it holds that run's target,
	/// so the next run starts from it.
	/// </summary>
	public Color LastTargetColor = new Color(128f, 128f, 128f, 128f);

	public HSVEffectTarget FXType;

	/// <summary>
	/// End color of the last queued step, with r, g, b, a stored in h, s, v, a; AddState tints from
	/// it.
	/// </summary>
	private HSVEffectState m_Last;

	private void Start() {
		Init();
	}

	private void Init() {
		switch (FXType) {
		case HSVEffectTarget.BG:
			this.initBG();
			break;
		case HSVEffectTarget.Tower:
			initTower();
			break;
		case HSVEffectTarget.Rain:
			initRain();
			break;
		}
	}

	/// <summary>
	/// Maps 0-255 channels to 0-1, e.g. 128 gives about 0.502.
	/// </summary>
	public Color UseColor(float r, float g, float b, float a) {
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// Applies near-black at half alpha at once and stores it in LastTargetColor, so the next
	/// Init's tint starts from black.
	/// </summary>
	public void FadeInFromBlack() {
		LastTargetColor = new Color(0.05f, 0.05f, 0.05f, 0.5f);
		m_Last = new HSVEffectState();
		m_Last.h = LastTargetColor.r;
		m_Last.s = LastTargetColor.g;
		m_Last.v = LastTargetColor.b;
		m_Last.a = LastTargetColor.a;
		m_Last.t = 10f;
		GetComponent<Renderer>().material.SetColor("_TintColor", LastTargetColor);
	}

	private void initBG() {
		Begin(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a);
		// Later checks override the weather pick: chapter position first, then a finished game.
		switch (MonoSingleton<AmbianceMgr>.Instance.GetMeteoTimeLine.GetCurrentState()) {
		case MeteoTimeLine.MeteoState.Evening:
			LastTargetColor = UseColor(214f, 167f, 96f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Midday:
			LastTargetColor = UseColor(128f, 128f, 128f, 0f);
			break;
		case MeteoTimeLine.MeteoState.Morning:
			LastTargetColor = UseColor(127f, 201f, 167f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Night:
			LastTargetColor = UseColor(29f, 57f, 66f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Rain:
			LastTargetColor = UseColor(103f, 126f, 115f, 128f);
			break;
		}
		ChapterSelect chapterSelect = GameObject.Find("Tower").GetComponent<ChapterSelect>();
		// With 10 entries in LTarget, Target 8 or above gives neutral gray.
		if (chapterSelect.Target >= chapterSelect.LTarget.Count - 2) {
			LastTargetColor = UseColor(128f, 128f, 128f, 128f);
		}
		if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished) {
			LastTargetColor = UseColor(128f, 128f, 128f, 0f);
		}
		AddState(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a, 2f, InterpolateFct.Equations.Linear);
		End();
	}

	private void initTower() {
		Begin(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a);
		switch (MonoSingleton<AmbianceMgr>.Instance.GetMeteoTimeLine.GetCurrentState()) {
		case MeteoTimeLine.MeteoState.Evening:
			LastTargetColor = UseColor(169f, 148f, 103f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Midday:
			LastTargetColor = UseColor(149f, 163f, 163f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Morning:
			LastTargetColor = UseColor(180f, 167f, 179f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Night:
			LastTargetColor = UseColor(29f, 57f, 66f, 128f);
			break;
		case MeteoTimeLine.MeteoState.Rain:
			LastTargetColor = UseColor(125f, 141f, 137f, 128f);
			break;
		}
		ChapterSelect chapterSelect = GameObject.Find("Tower").GetComponent<ChapterSelect>();
		// Only the very last target forces the night color here, unlike the background's last two.
		if (chapterSelect.Target == chapterSelect.LTarget.Count - 1) {
			LastTargetColor = UseColor(29f, 57f, 66f, 128f);
		}
		if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished) {
			LastTargetColor = UseColor(149f, 163f, 163f, 128f);
		}
		AddState(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a, 2f, InterpolateFct.Equations.Linear);
		End();
	}

	private void initRain() {
		Begin(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a);
		MeteoTimeLine.MeteoState currentState = MonoSingleton<AmbianceMgr>.Instance.GetMeteoTimeLine.GetCurrentState();
		// The rain layer is visible only in rain; other states target alpha 0.
		if (currentState == MeteoTimeLine.MeteoState.Rain) {
			LastTargetColor = UseColor(128f, 128f, 128f, 128f);
		} else {
			LastTargetColor = UseColor(128f, 128f, 128f, 0f);
		}
		ChapterSelect chapterSelect = GameObject.Find("Tower").GetComponent<ChapterSelect>();
		if (chapterSelect.Target == chapterSelect.LTarget.Count - 1) {
			LastTargetColor = UseColor(128f, 128f, 128f, 0f);
		}
		if (PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished) {
			LastTargetColor = UseColor(128f, 128f, 128f, 0f);
		}
		AddState(LastTargetColor.r, LastTargetColor.g, LastTargetColor.b, LastTargetColor.a, 2f, InterpolateFct.Equations.Linear);
		End();
	}

	private void Begin(float h, float _s, float v, float a) {
		m_Last = new HSVEffectState();
		m_Last.h = h;
		m_Last.s = _s;
		m_Last.v = v;
		m_Last.a = a;
		m_Serie = new ActionSerie();
	}

	private void End() {
		m_AMgr.Add(m_Serie);
	}

	private void AddState(float _h, float _s, float _v, float _alpha, float _duration, InterpolateFct.Equations _equation) {
		// Chains steps: the tint starts at m_Last, and m_Last then becomes this target.
		m_Serie.AddAction(new ActionInterpolateTintColor(m_AMgr, base.gameObject, new Color(m_Last.h, m_Last.s, m_Last.v, m_Last.a), new Color(_h, _s, _v, _alpha), _duration, _equation));
		m_Last = new HSVEffectState();
		m_Last.h = _h;
		m_Last.s = _s;
		m_Last.v = _v;
		m_Last.a = _alpha;
		m_Last.t = _duration;
	}

	private void Update() {
		m_AMgr.Update();
		// When Update_LL returns false the run is over; Init builds a new series from
		// LastTargetColor, re-reading the weather.
		if (!m_Serie.Update_LL()) {
			Init();
		}
	}
}
