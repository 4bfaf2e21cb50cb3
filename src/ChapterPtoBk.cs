/*
 * Keeps one shared, lazily created registry of ChapterPto objects loaded from JSON.
 * LoadListChapter adds every chapter found in a directory, and LoadChapter adds one file's
 * chapter. Neither clears the list or checks names, so loading the same data twice gives
 * duplicates, and GetChapter then returns the first one.
 */
using UnityEngine;
using System.Collections.Generic;


public class ChapterPtoBk
{
    static ChapterPtoBk m_Inst = null;

    public List<ChapterPto> m_LChapter;

    public static ChapterPtoBk Inst
    {
        get
        {
            if (m_Inst == null)
            {
                m_Inst = new ChapterPtoBk();
            }
            return m_Inst;
        }
    }

    private ChapterPtoBk()
    {
        m_LChapter = new List<ChapterPto>();
    }

    public void LoadListChapter(string _pathDir, bool _interne)
    {
        List<ChapterPto> listElt = new List<ChapterPto>();
        listElt = FileUtil.LoadJsonDirectory(new ChapterPto(), _pathDir, _interne);

        m_LChapter.AddRange(listElt);
    }

    public void LoadChapter(string _pathFile, bool _interne)
    {
        ChapterPto lAct = new ChapterPto();
        lAct = FileUtil.LoadJson(lAct, _pathFile, _interne);
        m_LChapter.Add(lAct);
    }

    /// <summary>
    /// Linear search that returns the first chapter with that name, or null.
    /// </summary>
    public ChapterPto GetChapter(string _name)
    {
        for (int i = 0; i < m_LChapter.Count; i++)
        {
            if (m_LChapter[i].m_ChapterName == _name)
            {
                return m_LChapter[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Names without a match are skipped, and the result keeps the order of the requested names.
    /// </summary>
    public List<ChapterPto> GetChapter(List<string> _name)
    {
        List<ChapterPto> retour = new List<ChapterPto>();
        for (int i = 0; i < _name.Count; i++)
        {
            ChapterPto p = GetChapter(_name[i]);
            if (p != null)
            {
                retour.Add(p);
            }
        }
        return retour;
    }

    public List<ChapterPto> GetChapter(params string[] _name)
    {
        return GetChapter(new List<string>(_name));
    }
}
