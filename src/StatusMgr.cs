/*
 * Keeps each player's progress through chapters and levels in the PlayerPrefs store, and answers
 * level queries for the chapter being played. Each player has an index key, PlayerRepo plus the
 * name, read as a newline-separated list of chapter keys. Each chapter key is the index key, a
 * slash and the chapter name, and holds the serialized ChapterStatus, read back with MiniJSON.
 * SaveChapter records the chapter key in the index before writing the data, and DestroyPlayer and
 * ChangeCurrentUserName walk that index to delete or copy entries. The instance methods work on
 * m_CurrentChapStat and m_CurrentLevelStat.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using PreviewLabs;

public class StatusMgr : MonoBehaviour
{
    /// <summary>
    /// Singleton assigned in Awake; it is null before that.
    /// </summary>
    static public StatusMgr m_Inst = null;

    public static string m_ForcedSavePath = string.Empty;

    /// <summary>
    /// Searched by GetLevelStatus and GetWonLevelStatus, which return nothing while it is null.
    /// </summary>
    BookStatus m_CurrentBookStatus;

    public ChapterStatus m_CurrentChapStat;
    public LevelStatus m_CurrentLevelStat;

    Polydex m_Polydex = new Polydex();

    static string PlayerRepo = "Players/";

    /// <summary>
    /// Sorted, distinct difficulties of the current chapter, built by InitDifficultyLvlList and
    /// read by GetWantedDifficultyLevel.
    /// </summary>
    List<int> m_CurrentChapDiffLvls = new List<int>();

    public StatusMgr()
    {
    }

    public Polydex GetPolydex()
    {
        return m_Polydex;
    }

    void Awake()
    {
        m_Inst = this;
    }

    /// <summary>
    /// Records the status as current, then has ChapterMgr load the level with the same ID.
    /// </summary>
    public void LoadAndSetCrtLevel(LevelStatus _LvlStatus)
    {
        m_CurrentLevelStat = _LvlStatus;

        ChapterMgr.m_Inst.LoadAndStoreCurrentLevel(_LvlStatus.m_ID);
    }

    /// <summary>
    /// Needs m_CurrentChapStat to be set. Example: levels with difficulties 3, 1, 3, 2 give the
    /// list [1, 2, 3].
    /// </summary>
    public void InitDifficultyLvlList()
    {
        m_CurrentChapDiffLvls.Clear();
        foreach (LevelStatus lvlStat in m_CurrentChapStat.m_LStatus)
        {
            int LvlDifficulty = lvlStat.m_Difficulty;
            if (!m_CurrentChapDiffLvls.Contains(LvlDifficulty))
            {
                m_CurrentChapDiffLvls.Add(LvlDifficulty);
            }
        }
        m_CurrentChapDiffLvls.Sort();
    }

    /// <summary>
    /// Needs a current player avatar; saves under that avatar's name.
    /// </summary>
    public void SaveCurrentChapter()
    {
        PlPlayerAvatar crtPlayer = PlPlayerMgr.m_CurrentPlayerAvatar;

        SaveChapter(crtPlayer.m_Name, ChapterMgr.m_Inst.m_CurrentChapter, m_CurrentChapStat);
    }

    /// <summary>
    /// To be use only in this class
    /// </summary>
    /// <param name="player"></param>
    /// <param name="_chap"></param>
    static void MAJPlayerStatus(string player, ChapterPto _chap)
    {
        string chapN = _chap.m_ChapterName;
        List<string> statusList = GetChapterStatusKeys(player);
        if (!statusList.Contains(GetPlayerRepo(player) + "/" + chapN))
        {
            statusList.Add(GetPlayerRepo(player) + "/" + chapN);
        }

        PlayerPrefsX.SetStringList(GetPlayerRepo(player), statusList);
    }


    /// <summary>
    /// Save every given chapter status for this player
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="namedChapterStatuses"></param>
    public static void SaveChapterStatuses(string _player, List<UserGameStatus.NamedChapterStatus> namedChapterStatuses)
    {
        // Each entry is saved under a ChapterPto built from just its name, which is all
        // SaveChapter reads from it.
        foreach (UserGameStatus.NamedChapterStatus namedChapStatus in namedChapterStatuses)
        {
            ChapterPto chapter = new ChapterPto(namedChapStatus.chapterName);
            SaveChapter(_player, chapter, namedChapStatus.chapterStatus);
        }
    }


    /// <summary>
    /// Get all that is necessary to rebuild this player game status
    /// </summary>
    /// <param name="_player"></param>
    /// <returns></returns>
    public static List<UserGameStatus.NamedChapterStatus> GetChapterStatuses(string _player)
    {
        List<UserGameStatus.NamedChapterStatus> result = new List<UserGameStatus.NamedChapterStatus>();

        List<string> chapterKeys = GetChapterStatusKeys(_player);
        string namePrefix = StatusMgr.GetPlayerRepo(_player) + "/";
        foreach (string chapterPrefKey in chapterKeys)
        {
            if (!chapterPrefKey.StartsWith(namePrefix))
            {
                throw new System.Exception("Unexcpected format for chapterPrefKey '" + chapterPrefKey + "'");
            }
            string chapterName = chapterPrefKey.Substring(namePrefix.Length);
            ChapterStatus chapterStatus = StatusMgr.GetChapterStatus(_player, new ChapterPto(chapterName));
            result.Add(new UserGameStatus.NamedChapterStatus(chapterName, chapterStatus));
        }

        return result;
    }

    public static void SaveChapter(string _player, ChapterPto _chap, ChapterStatus _ChapterStatus)
    {
        // The index is updated before the data is written, so the chapter key is listed even on a
        // first save.
        MAJPlayerStatus(_player, _chap);

        PreviewLabs.PlayerPrefs.SetString(GetPlayerRepo(_player) + "/" + _chap.m_ChapterName, _ChapterStatus.Serialize());
    }

    /// <summary>
    /// Copies each chapter entry to a key with the new prefix, writes the new index, then deletes
    /// the old player; skipped when the old player is absent or the names are equal. Either way the
    /// new player exists afterwards, created with an empty index if needed.
    /// </summary>
    public void ChangeCurrentUserName(string _oldname, string _newName)
    {
        if (PlayerExist(_oldname) && _oldname != _newName)
        {

            List<string> infos = GetChapterStatusKeys(_oldname);
            List<string> newInfos = new List<string>();

            foreach (string chap in infos)
            {
                string k = chap.Replace(GetPlayerRepo(_oldname), GetPlayerRepo(_newName));
                newInfos.Add(k);
                if (PreviewLabs.PlayerPrefs.HasKey(chap))
                {
                    PreviewLabs.PlayerPrefs.SetString(k, PreviewLabs.PlayerPrefs.GetString(chap));
                }
            }

            PlayerPrefsX.SetStringList(GetPlayerRepo(_newName), newInfos);
            // Deleting comes after copying so no data is lost between the two steps.
            DestroyPlayer(_oldname);
        }
        if (!PlayerExist(_newName))
        {
            CreatePlayer(_newName);
        }
    }

    /// <summary>
    /// Replaces every entry with a matching ID; a null status is ignored.
    /// </summary>
    public void SetLevelStatus(string _id, LevelStatus _stat)
    {
        if (_stat != null)
        {
            for (int i = 0; i < m_CurrentChapStat.m_LStatus.Count; i++)
            {
                if (m_CurrentChapStat.m_LStatus[i].m_ID == _id)
                {
                    m_CurrentChapStat.m_LStatus[i] = _stat;
                }
            }
        }
    }

    /// <summary>
    /// Returns the level after _stat in list order; the last level, an unknown ID or null give
    /// null. The loop stops one short so i + 1 stays in range.
    /// </summary>
    public LevelStatus GetNextLevel(LevelStatus _stat)
    {
        if (_stat != null)
        {
            for (int i = 0; i < m_CurrentChapStat.m_LStatus.Count - 1; i++)
            {
                if (m_CurrentChapStat.m_LStatus[i].m_ID == _stat.m_ID)
                {
                    return m_CurrentChapStat.m_LStatus[i + 1];

                }
            }
        }
        return null;
    }

    public LevelStatus GetNextCurrentLevel()
    {
        return GetNextLevel(m_CurrentLevelStat);
    }

    /// <summary>
    /// Moves one step in the sorted difficulty list, which InitDifficultyLvlList must have built.
    /// Example with [1, 2, 3]: current 2 gives 1 when easier and 3 when harder; current 1 easier
    /// gives -1; a difficulty not in the list comes back unchanged.
    /// </summary>
    int GetWantedDifficultyLevel(int _CrtDifficulty, bool _FindEasier)
    {
        bool DiffIndexFound = false;
        int DiffIndex = 0;
        for(int i = 0; i < m_CurrentChapDiffLvls.Count && !DiffIndexFound; i++)
        {
            if(m_CurrentChapDiffLvls[i] == _CrtDifficulty)
            {
                DiffIndex = i;
                DiffIndexFound = true;
            }
        }
        if(!DiffIndexFound)
        {
            return _CrtDifficulty;
        }
        if(_FindEasier)
        {
            if(DiffIndex > 0)
            {
                return m_CurrentChapDiffLvls[DiffIndex - 1];
            }
            else
            {
                return -1;
            }
        }
        else
        {
            if( DiffIndex + 1 < m_CurrentChapDiffLvls.Count)
            {
                return m_CurrentChapDiffLvls[DiffIndex + 1];
            }
            else
            {
                return -1;
            }
        }
    }

    public LevelStatus GetLevelStatus(string _LvlId)
    {
        if(m_CurrentBookStatus == null)
        {
            return null;
        }

        for(int i = 0; i < m_CurrentBookStatus.m_LChapterStat.Count; i++)
        {
            ChapterStatus CrtChapStatus = m_CurrentBookStatus.m_LChapterStat[i];
            for (int j = 0; j < CrtChapStatus.m_LStatus.Count; j++)
            {
                LevelStatus CrtLvlStatus = CrtChapStatus.m_LStatus[j];

                if (CrtLvlStatus.m_ID == _LvlId)
                {
                    return CrtLvlStatus;
                }
            }
        }
        return null;
    }

    public int GetNbLevelsAvailable(string _CrtId, int _Difficulty)
    {
        List<LevelStatus> lResult = FindAvailableLevelsFromId(_CrtId, _Difficulty);

        return lResult.Count;
    }

    public int GetNbLevelsAvailable(string _CrtId, int _CrtDifficulty, ScPlayLevel.WantedDifficulty _WantedDifficulty)
    {
        // 0 comes back only when the difficulty is unchanged; a -1 result is passed on as a
        // difficulty like any other.
        int MagicNumber = GetWantedDifficultyLevel(_CrtDifficulty, _WantedDifficulty == ScPlayLevel.WantedDifficulty.Easier);
        if (MagicNumber != _CrtDifficulty)
        {
            return GetNbLevelsAvailable(_CrtId, MagicNumber);
        }
        else
        {
            return 0;
        }
    }

    public List<LevelStatus> FindAvailableLevels(int _Difficulty, bool _ForceWonLevels = false)
    {
        return FindAvailableLevelsFromId(m_CurrentLevelStat.m_ID, _Difficulty, _ForceWonLevels);
    }

    /// <summary>
    /// Keeps levels of exactly _Difficulty other than _CrtId, dropping won levels unless
    /// _ForceWonLevels is set.
    /// </summary>
    List<LevelStatus> FindAvailableLevelsFromId(string _CrtId, int _Difficulty, bool _ForceWonLevels = false)
    {
        List<LevelStatus> lResult = m_CurrentChapStat.m_LStatus.FindAll(_LS =>
            _LS.m_ID != _CrtId
            && _LS.m_Difficulty == _Difficulty
            && (_ForceWonLevels || !_LS.m_IsWon)
        );
        return lResult;
    }

    public List<LevelStatus> GetWonLevelStatus()
    {
        List<LevelStatus> lResult = new List<LevelStatus>();
        if(m_CurrentBookStatus == null)
        {
            return lResult;
        }

        for(int i = 0; i < m_CurrentBookStatus.m_LChapterStat.Count; i++)
        {
            ChapterStatus CrtChapStatus = m_CurrentBookStatus.m_LChapterStat[i];
            for(int j = 0; j < CrtChapStatus.m_LStatus.Count; j++)
            {
                LevelStatus CrtLvlStatus = CrtChapStatus.m_LStatus[j];
                if(CrtLvlStatus.m_IsWon)
                {
                    lResult.Add(CrtLvlStatus);
                }
            }
        }
        return lResult;
    }

    /// <summary>
    /// A player exists exactly when its index key exists.
    /// </summary>
    static public bool PlayerExist(string _name)
    {
        return PreviewLabs.PlayerPrefs.HasKey(GetPlayerRepo(_name));
    }

    static public void CreatePlayer(string _name)
    {
        // An empty index means no chapters; GetChapterStatusKeys returns an empty list for it.
        PreviewLabs.PlayerPrefs.SetString(GetPlayerRepo(_name), string.Empty);
    }

    /// <summary>
    /// Should always return list with no null element
    /// </summary>
    /// <param name="_player"></param>
    /// <returns>Empty list if none</returns>
    static List<string> GetChapterStatusKeys(string _player)
    {
        // The empty-string test keeps an empty index from turning into a list holding one blank
        // key.
        if (PreviewLabs.PlayerPrefs.GetString(GetPlayerRepo(_player)) == string.Empty)
        {
            List<string> empty = new List<string>();
            return empty;
        }
        else
        {
            return PlayerPrefsX.GetStringList(GetPlayerRepo(_player), '\n');
        }
    }

    public static bool PlayerStatusExist(string _player, ChapterPto _chap)
    {
        if (PlayerExist(_player))
        {
            if (PreviewLabs.PlayerPrefs.HasKey(GetPlayerRepo(_player) + "/" + _chap.m_ChapterName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Makes one LevelStatus per level of the chapter, in order, copying name as ID, difficulty and
    /// coin price. The first level is unlocked only when the chapter's m_LLvlID has more than one
    /// entry; every other lock flag keeps its LevelStatus default.
    /// </summary>
    static ChapterStatus CreateChapterStatus(ChapterPto _chap)
    {
        ChapterStatus chapStat = new ChapterStatus();
        List<LevelPto> currentChapLevelList = ChapterMgr.m_Inst.GetLLvlPtoFromChapter(_chap);
        for (int i = 0; i < currentChapLevelList.Count; i++)
        {
            LevelStatus devLevel = new LevelStatus();
            devLevel.m_ID = currentChapLevelList[i].m_Name;
            devLevel.m_Difficulty = currentChapLevelList[i].m_Difficulty;
            devLevel.CoinsPrice = currentChapLevelList[i].m_CoinsPrice;
            chapStat.m_LStatus.Add(devLevel);
        }
        if (_chap.m_LLvlID.Count > 1 && chapStat.m_LStatus.Count > 0)
        {
            chapStat.m_LStatus[0].m_IsLocked = false;
        }
        return chapStat;
    }

    public static void CreatePlayerStatus(string _player, ChapterPto _chap)
    {
        // Overwrites any saved status for this chapter with a fresh one.
        ChapterStatus chapStat = CreateChapterStatus(_chap);
        SaveChapter(_player, _chap, chapStat);
    }

    public static ChapterStatus GetChapterStatus(string _player, ChapterPto _chap)
    {
        // Returns null when the player or the chapter entry is missing.
        if (PlayerStatusExist(_player, _chap))
        {
            string book = PreviewLabs.PlayerPrefs.GetString(GetPlayerRepo(_player) + "/" + _chap.m_ChapterName);

            ChapterStatus chapter = new ChapterStatus();
            return chapter.Deserialize((Dictionary<string, object>)Json.Deserialize(book));
        }
        return null;
    }

    /// <summary>
    /// Deletes every listed chapter key, then the index key itself.
    /// </summary>
    public static void DestroyPlayer(string _player)
    {
        if (PlayerExist(_player))
        {
            List<string> infos = GetChapterStatusKeys(_player);
            foreach (string chap in infos)
            {
                PreviewLabs.PlayerPrefs.DeleteKey(chap);
            }
            PreviewLabs.PlayerPrefs.DeleteKey(GetPlayerRepo(_player));
        }
    }

    public static string GetPlayerRepo(string _player)
    {
        return PlayerRepo + _player;
    }
}
