/*
 * Describes a chapter: its name, its background, foreground and music resource names, the ordered
 * level IDs it contains, and which levels have tutorials. A level ID may carry a subdirectory
 * prefix ending in '/', which the lookup helpers can match or strip. Tutorial data is kept twice.
 * The list is serialized, while a level-to-tutorial dictionary is filled only by Deserialize and
 * is read by LevelHasTuto.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterPto : JSONInter<ChapterPto>
{
    public string m_ChapterName = string.Empty;
    public string m_BackgroundName = string.Empty;
    public string m_ForegroundName = string.Empty;
    public string m_MusicName = string.Empty;

    public List<string> m_LLvlID;
    public List<LevelTutoInfo> m_LLevelTutoInfo;
    /// <summary>
    /// Built from m_LLevelTutoInfo during Deserialize and not written by GenerateDico. In an object
    /// that was not deserialized, it stays empty unless filled elsewhere.
    /// </summary>
    public Dictionary<string, string> m_DLevelTutoName;


    public ChapterPto()
    {
        m_LLvlID = new List<string>();
        m_LLevelTutoInfo = new List<LevelTutoInfo>();
        m_DLevelTutoName = new Dictionary<string, string>();
    }

    /// <summary>
    /// Same setup as the default constructor, plus the chapter name.
    /// </summary>
    public ChapterPto(string _name)
    {
        m_ChapterName = _name;
        m_LLvlID = new List<string>();
        m_LLevelTutoInfo = new List<LevelTutoInfo>();
        m_DLevelTutoName = new Dictionary<string, string>();
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }

    public ChapterPto Deserialize(Dictionary<string, object> _data)
    {
        ChapterPto retour = new ChapterPto();
        JSONRequest request = new JSONRequest(_data);
        // These JSON keys differ from the field names (Name, Background, Foreground, Music).
        // GenerateDico writes the same keys, so the data round-trips.
        retour.m_ChapterName = request.OptionalStringField("Name", "Name_Unknow");
        retour.m_BackgroundName = request.OptionalStringField("Background", "Fond1");
        retour.m_ForegroundName = request.OptionalStringField("Foreground", "Fond1Plan");
        retour.m_MusicName = request.OptionalStringField("Music", "Omni-m");
        retour.m_LLvlID = request.DecodeListType<string>("m_LLvlID", null);
        retour.m_LLevelTutoInfo = request.DecodeListType("m_LLevelTutoInfo", new LevelTutoInfo());
        // Dictionary.Add throws on a repeated level ID, so two tutorial entries for the same level
        // make deserialization fail.
        foreach(var tuto in retour.m_LLevelTutoInfo)
        {
            retour.m_DLevelTutoName.Add(tuto.m_LvlID, tuto.m_TutoName);
        }

        return retour;
    }

    public Dictionary<string, object> GenerateDico()
    {
        return new Dictionary<string, object>
        {
            {"Name", m_ChapterName},
            {"Background", m_BackgroundName},
            {"Foreground", m_ForegroundName},
            {"Music", m_MusicName},
            {"m_LLvlID", m_LLvlID},
            {"m_LLevelTutoInfo", JSONRequest.TransformLDico(m_LLevelTutoInfo)},
        };
    }

    public int GetIndex(string _name)
    {
        for (int i = 0; i < m_LLvlID.Count; i++)
        {
            if (m_LLvlID[i] == _name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Searches the list rather than the dictionary. It returns the first match, or an empty string
    /// when none is found.
    /// </summary>
    public string GetTutoName(string _LvlID)
    {
        for (int i = 0; i < m_LLevelTutoInfo.Count; i++)
        {
            LevelTutoInfo pam = m_LLevelTutoInfo[i];
            if (pam.m_LvlID == _LvlID)
            {
                return pam.m_TutoName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// True only when the level has an entry and that entry's tutorial name is not empty.
    /// </summary>
    public bool LevelHasTuto(string _LvlID)
    {
        if (m_DLevelTutoName.ContainsKey(_LvlID))
        {
            return m_DLevelTutoName[_LvlID] != string.Empty;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Matches by substring, so a short ID returns the first full ID that contains it; for example,
    /// "Lvl1" can return "Sub/Lvl1". An ID with no match is returned unchanged.
    /// </summary>
    public string GetFullLvlID(string _LvlId)
    {
        foreach (var lvlId in m_LLvlID)
        {
            if (lvlId.Contains(_LvlId))
            {
                return lvlId;
            }
        }
        return _LvlId;
    }

    /// <summary>
    /// Returns a new list and leaves m_LLvlID unchanged.
    /// </summary>
    public List<string> GetLLvlIDNoSubDir()
    {
        List<string> lLvlIdNoSubDir = new List<string>();
        foreach (string lvlId in m_LLvlID)
        {
            lLvlIdNoSubDir.Add(RemoveLevelIdSubDir(lvlId));
        }
        return lLvlIdNoSubDir;
    }

    /// <summary>
    /// Strips everything up to and including the first '/', so "Dir/Lvl3" becomes "Lvl3" and
    /// "A/B/C" becomes "B/C". An ID without '/' is returned as it is.
    /// </summary>
    public static string RemoveLevelIdSubDir(string _LevelId)
    {
        int indexOfSubDirSeparator = _LevelId.IndexOf('/');
        if (indexOfSubDirSeparator == -1)
        {
            return _LevelId;
        }
        string levelName = _LevelId.Substring(indexOfSubDirSeparator + 1);
        return levelName;
    }
}
