/*
 * Keeps one shared, lazily created collection of BookPto entries loaded from JSON files. LoadBook
 * adds a single file's book unless a book with that name is already held. LoadListBook replaces
 * the whole collection with every book found in a directory. The GetBook overloads look books up
 * by name.
 */
using UnityEngine;
using System.Collections.Generic;


public class BookPtoBk
{
    static BookPtoBk m_Inst = null;

    public List<BookPto> m_LBook;

    public static BookPtoBk Inst
    {
        get
        {
            if (m_Inst == null)
            {
                m_Inst = new BookPtoBk();
            }
            return m_Inst;
        }
    }

    private BookPtoBk()
    {
        m_LBook = new List<BookPto>();
    }

    public void LoadBook(string _pathFile, bool _interne)
    {
        BookPto pam = new BookPto();
        pam = FileUtil.LoadJson(pam, _pathFile, _interne);

        // A book whose name is already present is dropped, so the first one loaded under a name
        // stays.
        if (GetBook(pam.m_BookName) == null)
        {
            m_LBook.Add(pam);
        }
    }

    public void LoadListBook(string _pathDir, bool _interne)
    {
        // The list is cleared first, and no duplicate-name check is made here, unlike LoadBook.
        m_LBook.Clear();
        List<BookPto> listElt = new List<BookPto>();
        listElt = FileUtil.LoadJsonDirectory(new BookPto(), _pathDir, _interne);

        m_LBook.AddRange(listElt);
    }

    /// <summary>
    /// Linear search that returns the first book with that name, or null.
    /// </summary>
    public BookPto GetBook(string _name)
    {
        for (int i = 0; i < m_LBook.Count; i++)
        {
            if (m_LBook[i].m_BookName == _name)
            {
                return m_LBook[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Names with no matching book are skipped, so the result can be shorter than the input; the
    /// order of the requested names is kept.
    /// </summary>
    public List<BookPto> GetBook(List<string> _name)
    {
        List<BookPto> retour = new List<BookPto>();
        for (int i = 0; i < _name.Count; i++)
        {
            BookPto p = GetBook(_name[i]);
            if (p != null)
            {
                retour.Add(p);
            }
        }
        return retour;
    }

    public List<BookPto> GetBook(params string[] _name)
    {
        return GetBook(new List<string>(_name));
    }
}
