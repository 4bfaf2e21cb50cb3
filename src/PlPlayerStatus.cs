/*
 * Keeps a player's progress and settings: a map from level design name to its chapters, each
 * chapter holding level statuses keyed by level id, plus coins, difficulty, handedness and game
 * flags. SetCurrentLevelDesign must run before any chapter or level call, because those act on the
 * selected design and throw while none is selected. The GetOrCreate and GetLevelStatus lookups
 * unlock locked entries when the design is flagged fully open. State is stored as JSON under
 * "PlayerStatus_" plus a file name.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class PlPlayerStatus
{
	/// <summary>
	/// LoadStatusesForLevelDesign casts saved integers to this enum, so the declaration order (Won
	/// 0, Locked 1, Opened 2) fixes their meaning.
	/// </summary>
	public enum LockState {
		Won,
		Locked,
		Opened
	};
	
	/// <summary>
	/// A status starts Locked with 0 stars, and Unlock and Lock both reset the stars to 0.
	/// </summary>
	public class Status
	{
		private int m_NbStar = 0;
		
		private LockState m_LockState = LockState.Locked;
		
		public Status()
		{
			
		}

		internal LockState GetLockState() {
			return m_LockState;
		}

		internal int GetNbStar() {
			return m_NbStar;
		}
		
		internal void Unlock() {
				SetStatus(LockState.Opened, 0);
		}

		internal bool IsWon() { return m_LockState == LockState.Won; }
		internal bool IsOpen() { return m_LockState == LockState.Opened ; }
		internal bool IsLocked() { return m_LockState == LockState.Locked ; }
		internal void Lock() { SetStatus(LockState.Locked, 0); }

		internal void CopyStatus(Status _NewStatus)
		{ SetStatus(_NewStatus.m_LockState, _NewStatus.GetNbStar()); }

		internal void SetStatus(LockState _LockState, int _NbStar) {
			m_LockState = _LockState;
			m_NbStar = _NbStar;
		}
		internal void SetWon(int _NbStar) {
			SetStatus(LockState.Won, _NbStar);
		}
		
		public override string ToString()
		{
			return "Status: " + m_LockState + " stars:"+m_NbStar;
		}
		
	}

	public class LevelStatus : Status
	{
		public readonly String  m_NumLevel;

		internal LevelStatus(String _NumLevel) : base() {
			m_NumLevel = _NumLevel;
		}

		public override string ToString()
		{
			return "LevelStatus: "+m_NumLevel + " " + base.ToString();
		}
	}
	
	public class ChapterStatus : Status
	{
		/// <summary>
		/// ChapterStatus.SetStatus stores this as the chapter's own star count; chapter totals come
		/// from CountNbStars instead.
		/// </summary>
		private static int NB_STARS_ALWAYS_RECOMPUTED = -1;
		
		public bool m_LastLevelWon = false;
		
		internal readonly int m_Index = -1;
				
		public SimpleSortedList m_LLevelStatus = new SimpleSortedList();
		
		public ChapterStatus(int _Index) : base()
		{
			m_Index = _Index;
		}

		internal void SetStatus(LockState m_LockState)
		{
			SetStatus(m_LockState, NB_STARS_ALWAYS_RECOMPUTED);
		}

		/// <summary>
		/// Sums the stars of won levels only. Levels won with 2 and 3 stars plus an opened level
		/// give 5. A level that is not won but holds stars is logged and not counted.
		/// </summary>
		public int CountNbStars() {
			int NbStars = 0;
			foreach (LevelStatus Status in m_LLevelStatus.Values) {
				if (Status.IsWon()) {
					NbStars += Status.GetNbStar();
				} else if (Status.GetNbStar()>0) {
					Debug.LogError("st invalid state: " 	+ Status);
				}
			}
			return NbStars;
		}
		
		public override string ToString()
		{
			return "ChapterStatus : "+ m_LastLevelWon + " " + base.ToString() + " - "+CountNbStars();
		}
	}

	public enum Difficulty
	{	Easy, Normal, Hard		}
	
	public bool m_UnlockedPractice = false;
	
	public int m_NbCoins = 0;
	public Difficulty m_ChoiceDifficulty = Difficulty.Normal;
	public bool m_ChoiceRightHanded = true;
	public bool m_IsGameFinished = false;
	public int m_LastChapterPlayed=0;
	private string m_CurrentLevelDesign;
	internal class LevelDesignStatus {
		internal bool m_FullyOpen = false;
		internal List<ChapterStatus> m_LChapterStatuses = new List<ChapterStatus>();

		public void Clear()
		{
			m_FullyOpen = false;
			m_LChapterStatuses.Clear();
		}
	}

	private Dictionary<string, LevelDesignStatus> m_LevelDesignStatuses = new Dictionary<string, LevelDesignStatus>();
	
	public PlPlayerStatus()
	{
		
	}

	public void AddCoins(int _Coins)
	{
		m_NbCoins += _Coins;
	}

	/// <summary>
	/// Clamped at zero: 5 coins minus 8 leaves 0, not -3.
	/// </summary>
	public void DecreaseCoins(int _Coins)
	{
		m_NbCoins -= _Coins;
		m_NbCoins = Mathf.Max(m_NbCoins, 0);
	}

	public void SetCurrentLevelDesign(string _LevelDesign){
		this.m_CurrentLevelDesign = _LevelDesign;
	}
	
	private List<ChapterStatus> ChapterStatusesForCurrentLevelDesign(){
		return CurrentLevelDesignStatus().m_LChapterStatuses;
	}
	
	/// <summary>
	/// Throws when no design is selected. The first access for a design name creates and registers
	/// an empty entry, which later calls for that name share.
	/// </summary>
	private LevelDesignStatus CurrentLevelDesignStatus()
	{
		if (m_CurrentLevelDesign == null) {
			throw new Exception("No Current Level Design selected");
		}
		LevelDesignStatus levelDesignStatus;
		if (m_LevelDesignStatuses.ContainsKey(m_CurrentLevelDesign)){
			levelDesignStatus = m_LevelDesignStatuses[m_CurrentLevelDesign];
		} else {
			levelDesignStatus = new LevelDesignStatus();
			m_LevelDesignStatuses[m_CurrentLevelDesign] = levelDesignStatus;
			CloseAllCurrent();
		}
		return levelDesignStatus;
	}
	
	public void FakeExample()
	{
		GetLevelStatus(0, "00").SetWon(2);
		GetLevelStatus(0, "01").SetWon(2);
		GetLevelStatus(0, "10").SetWon(2);
		GetLevelStatus(0, "11").SetWon(2);
	}

	private void CloseAllCurrent(){}
	
	/// <summary>
	/// Walks the levels in the list's iteration order and returns the one just before the first
	/// locked level. Returns null if the chapter is missing or its first level is locked; the
	/// chapter is never created.
	/// </summary>
	public LevelStatus FindLastUnlockedLevelForChapter(int _ChapterID) {
		LevelStatus status = null;
		var Chap = FindChapter(_ChapterID, false);
		if (Chap!=null) {
			foreach (LevelStatus LevelStatus in Chap.m_LLevelStatus.Values) {
				if (LevelStatus.IsLocked()) break;
				status = LevelStatus;
			}
		}
		return status;
	}

	public bool HasFinishChapter(int _ChapterID) {
		var chap = FindChapter(_ChapterID, false);
		return chap!=null ? chap.m_LastLevelWon : false;
	}

	public void OpenAllChapter0()
	{
		// Passing 1 opens chapter 0 only.
		OpenAllUpToChapter(0+1);
	}
	
	/// <summary>
	/// Clearing drops chapters at or above _MaxChapter and also resets m_FullyOpen. The flag is set
	/// again only after the loop, and from then on the lookups unlock any locked entry they return.
	/// </summary>
	public void OpenAllUpToChapter(int _MaxChapter)
	{
		CurrentLevelDesignStatus().Clear();
		for(int i = 0; i < _MaxChapter; i++)
		{	OpenChapter(i);		}
		
		CurrentLevelDesignStatus().m_FullyOpen = true;
	}
	
	/// <summary>
	/// A won or opened chapter keeps its state, but level "00" is always set to Opened with 0
	/// stars, even if it was won.
	/// </summary>
	public void OpenChapter(int _NumChapter)
	{
		ChapterStatus chapter = GetOrCreateChapterStatus(_NumChapter);
		if (chapter.IsLocked()) {
			chapter.Unlock();
		}
		
		LevelStatus level = GetOrCreateLevelStatus(_NumChapter , "00");
		level.Unlock();
	}
	
	/// <summary>
	/// Linear search by m_Index, because chapters are appended in creation order; with _DoCreate a
	/// missing chapter is added as Locked.
	/// </summary>
	private ChapterStatus FindChapter(int _ChapterID, bool _DoCreate)
	{
		foreach ( ChapterStatus ChapterStatus in ChapterStatusesForCurrentLevelDesign())
		{
			if (ChapterStatus.m_Index == _ChapterID) {
				return ChapterStatus;
			}
		}
		
		if (_DoCreate)
		{
			ChapterStatus Chapter;
			Chapter = new ChapterStatus(_ChapterID);
			
			ChapterStatusesForCurrentLevelDesign().Add(Chapter);
			return Chapter;
		}
		
		return null;
	}
	
	/// <summary>
	/// Throws on a null chapter; with _DoCreate a missing level is added as a new Locked
	/// LevelStatus.
	/// </summary>
	private LevelStatus FindLevel(ChapterStatus _Chap, String _LevelID, bool _DoCreate)
	{
		if (_Chap == null) {
			throw new Exception("null _Chap");
		}
		 
		if (_Chap.m_LLevelStatus.ContainsKey(_LevelID)) {
			return (LevelStatus) _Chap.m_LLevelStatus[_LevelID];
		} 
		if (_DoCreate)
		{
			LevelStatus NewLevel = new LevelStatus(_LevelID);
			_Chap.m_LLevelStatus.Add(_LevelID, NewLevel);
			if (!_Chap.m_LLevelStatus.ContainsKey(_LevelID)) {
				throw new Exception("BUG");
			}
			return NewLevel;
		}
		return null;
	}
	
	public bool IsLevelDesignFullyOpen()
	{
		return CurrentLevelDesignStatus().m_FullyOpen;
	}
	
	/// <summary>
	/// Acts only while the current design is fully open, turning Locked into Opened with 0 stars;
	/// won entries are left alone.
	/// </summary>
	private void UnlockIfFullyOpen(Status status)
	{
		if(IsLevelDesignFullyOpen() && status.IsLocked()) status.Unlock();
	}
	
	public ChapterStatus GetOrCreateChapterStatus(int _ChapterID)
	{
		ChapterStatus Chapter = FindChapter(_ChapterID, true);
		UnlockIfFullyOpen(Chapter);
		return Chapter;
	}
	
	public LevelStatus GetLevelStatus(int _ChapterID, String _LevelID)
	{
		LevelStatus Level = GetLevelStatus(_ChapterID, _LevelID, false);
		UnlockIfFullyOpen(Level);
		return Level;
	}

	public LevelStatus GetOrCreateLevelStatus(int _ChapterID, String _LevelID)
	{
		LevelStatus Level = GetLevelStatus(_ChapterID, _LevelID, true);
		UnlockIfFullyOpen(Level);
		return Level;
	}
	
	private LevelStatus GetLevelStatus(int _ChapterID, String _LevelID, bool _DoCreate)
	{
		ChapterStatus Chapter = FindChapter(_ChapterID, _DoCreate);
		
		return Chapter!=null ? FindLevel(Chapter, _LevelID, _DoCreate) : null;
	}
	
	/// <summary>
	/// Creates the chapter and level when missing and copies lock state and stars from _NewStatus,
	/// without the fully-open unlock.
	/// </summary>
	public void SetLevelStatus(int _ChapterID, String _LevelID, LevelStatus _NewStatus)
	{
		ChapterStatus Chapter = FindChapter(_ChapterID, true);
		LevelStatus Level = FindLevel(Chapter, _LevelID, true);
		
		Level.CopyStatus(_NewStatus);
	}
	
	/// <summary>
	/// Chapter 3 opens once chapter 2 has m_LastLevelWon, if chapter 3 is still locked. Chapter 0
	/// is never opened here, and both chapters are created when missing.
	/// </summary>
	public void VerifyChapterUnlock(int _NumChapter)
	{
		ChapterStatus NewChapter = GetOrCreateChapterStatus(_NumChapter);
		
		if(_NumChapter == 0 || !NewChapter.IsLocked())
		{	return;		}
		
		ChapterStatus OldChapter = GetOrCreateChapterStatus(_NumChapter -1);
		if(!OldChapter.m_LastLevelWon)
		{	return;		}
		
		OpenChapter(_NumChapter);
	}
	
	public int CountResult()
	{	
		int TotalResult=0;
		foreach (ChapterStatus Chapter in ChapterStatusesForCurrentLevelDesign())
		{	TotalResult += Chapter.CountNbStars();			}
		return TotalResult;
	}

	public static PlPlayerStatus FromJsonDict(Dictionary<string, object> dict)
	{
		PlPlayerStatus ret = new PlPlayerStatus();
		ret.ResetFromJsonDict(dict);
		return ret;
	}

	public Dictionary<string, object> ToJsonDict()
	{
		// Each design goes under "Chapters_" plus its name, the prefix ResetFromJsonDict looks
		// for. Difficulty is written as its enum name.
		var dict = new Dictionary<string, object>(m_LevelDesignStatuses.Count);
		foreach (var kLevelDesign in m_LevelDesignStatuses.Keys) {
			LevelDesignStatus levelDesignStatus = m_LevelDesignStatuses[kLevelDesign];
			Dictionary<string, object> dictForLevel = LevelDesignStatusToJsonDict(levelDesignStatus);
			dict.Add("Chapters_"+kLevelDesign, dictForLevel);
		}
		dict.Add("UnlockedPractice", m_UnlockedPractice);
		dict.Add("NbCoins", m_NbCoins);
		dict.Add("m_ChoiceDifficulty", m_ChoiceDifficulty.ToString());
		dict.Add("m_ChoiceRightHanded", m_ChoiceRightHanded);
		dict.Add("m_IsGameFinished", m_IsGameFinished);
		dict.Add("m_LastChapterPlayed", m_LastChapterPlayed);
		return dict;
	}

	private string AsJson()
	{
		return Json.Serialize(ToJsonDict());
	}

	public void Save(String _filename)
	{
		PreviewLabs.PlayerPrefs.SetString("PlayerStatus_"+_filename, AsJson());
		PreviewLabs.PlayerPrefs.DeleteKey("Chapters_"+_filename);
		PreviewLabs.PlayerPrefs.DeleteKey("Levels_"+_filename);
	}

	private Dictionary<string, object> LevelDesignStatusToJsonDict(LevelDesignStatus levelDesignStatus)
	{
		Dictionary<string, object> dict = new Dictionary<string, object>(2);
		return dict;
	}

	public static void Destroy(String _filename)
	{
		PreviewLabs.PlayerPrefs.DeleteKey("PlayerStatus_"+_filename);
	}
	
	public static void Rename(String _newfilename, String _oldfilename)
	{
		// Reading before deleting means a rename to the same name keeps the data.
		string processus = PreviewLabs.PlayerPrefs.GetString("PlayerStatus_"+_oldfilename);
		PreviewLabs.PlayerPrefs.DeleteKey("PlayerStatus_"+_oldfilename);
		PreviewLabs.PlayerPrefs.SetString("PlayerStatus_"+_newfilename, processus);
	}
	
	
	/// <summary>
	/// A missing or empty entry leaves the current state untouched; otherwise the JSON must decode
	/// to an object, as the cast requires.
	/// </summary>
	public void Load(String _filename)
	{
		string processus = PreviewLabs.PlayerPrefs.GetString("PlayerStatus_"+_filename);

		if(null == processus || processus.Length == 0)
		{	return;		}

		var obj = (Dictionary<string, object>) Json.Deserialize(processus);
		ResetFromJsonDict(obj);
	}

	/// <summary>
	/// Only designs present in the dictionary are cleared and reloaded; others keep their data. The
	/// selection switches to each design while it loads and is restored afterwards, even when it
	/// was null.
	/// </summary>
	public void ResetFromJsonDict (Dictionary<string, object> statuses)
	{
		// save the currently selected level design to restore it later
		var previousLevelDesign = m_CurrentLevelDesign;

		foreach (var kSetting in statuses.Keys)
		{
			if (!kSetting.StartsWith("Chapters_")) continue;
			string levelDesign = kSetting.Substring("Chapters_".Length);
			var jsonLevelDesignStatus = (Dictionary<string, object>) statuses[kSetting];
			
			SetCurrentLevelDesign(levelDesign);

			CurrentLevelDesignStatus().Clear();
			LoadStatusesForLevelDesign(jsonLevelDesignStatus);
		}
		SetCurrentLevelDesign(previousLevelDesign);

		// Missing settings fall back to defaults: practice locked, 0 coins, Normal difficulty,
		// right-handed, game unfinished and chapter 0.
		m_UnlockedPractice = GetUnlockedPractice(statuses);
		
		m_NbCoins = GetNbCoins(statuses);

		JSONRequest request = new JSONRequest(statuses);
		
		m_ChoiceDifficulty = request.DecodeOptionalEnum<Difficulty>("m_ChoiceDifficulty", Difficulty.Normal);
		m_ChoiceRightHanded = request.DecodeOptionalBool("m_ChoiceRightHanded", true);
		
		m_IsGameFinished = request.DecodeOptionalBool("m_IsGameFinished", false);
		m_LastChapterPlayed = request.DecodeOptionalInt("m_LastChapterPlayed", 0);
	}
	
	private bool GetUnlockedPractice(Dictionary<string, object> statuses)
	{
		bool ret = false;
		if(statuses.ContainsKey("UnlockedPractice")) {
			ret = (bool) statuses["UnlockedPractice"];
		}
		return ret;
	}
	
	private int GetNbCoins(Dictionary<string, object> statuses)
	{
		int ret = 0;
		if(statuses.ContainsKey("NbCoins")) {
			// Unboxing requires an Int32; a value boxed as any other numeric type throws
			// InvalidCastException.
			ret = (int) statuses["NbCoins"];
		}
		return ret;
	}
	
	/// <summary>
	/// Every key read here must be present, from FullyOpen and Chapters down to each level's
	/// NumLevel, LockState and NbStar; a missing one throws KeyNotFoundException.
	/// </summary>
	private void LoadStatusesForLevelDesign(Dictionary<string, object> _LevelDesignStatus) {
		var FullyOpen = (bool) _LevelDesignStatus["FullyOpen"];
		// Set before the chapters load, so when it is true the lookups below unlock entries first.
		// The SetStatus calls right after overwrite that with the saved state.
		CurrentLevelDesignStatus().m_FullyOpen = FullyOpen;

		var chapters = (List<object>) _LevelDesignStatus["Chapters"];
		foreach (var chapter in chapters)
		{
			var chapt = (Dictionary<string, object>) chapter;
			int num_chap = IntOf(chapt["Index"]);
			ChapterStatus Chapter = GetOrCreateChapterStatus(num_chap);
			
			Chapter.SetStatus((LockState) IntOf(chapt["LockState"]));
			Chapter.m_LastLevelWon = (bool) chapt["LastLevelWon"];
			var levels = (List<object>) chapt["Levels"];
			foreach (var level in levels) {
				var leve = (Dictionary<string, object>) level;
				String num_level = (String) leve["NumLevel"];
				LockState LockState = (LockState) IntOf(leve["LockState"]);
				int NbStar = IntOf(leve["NbStar"]);
				
				LevelStatus Level = GetOrCreateLevelStatus(num_chap, num_level);
				Level.SetStatus(LockState, NbStar);
			}
		}
	}

	/// <summary>
	/// Unboxes exactly an Int32, like GetNbCoins.
	/// </summary>
	private int IntOf(object int32) {
		return (Int32) int32;
	}
}
