/*
 * Records progress for one book: a book name plus one ChapterStatus per chapter, with JSON
 * conversion. Deserialize decodes the chapter list using a ChapterStatus as the prototype for each
 * entry. GenerateDico turns each chapter back into a dictionary through
 * JSONRequest.TransformLDico, so the nested structure can be read back.
 */
using UnityEngine;
using System.Collections.Generic;


public class BookStatus : JSONInter<BookStatus>
{
    public string m_BookName = "BookX";
    public List<ChapterStatus> m_LChapterStat;

    public BookStatus()
    {
        m_LChapterStat = new List<ChapterStatus>();
    }

    public BookStatus Deserialize(Dictionary<string, object> _data)
    {
        BookStatus retour = new BookStatus();
        JSONRequest request = new JSONRequest(_data);
        
        // A missing name falls back to "BookX", the same value as the field default.
        retour.m_BookName = request.OptionalStringField("m_BookName", "BookX");
        retour.m_LChapterStat = request.DecodeListType("m_LChapterStat", new ChapterStatus());

        return retour;
    }

    public Dictionary<string, object> GenerateDico()
    {
        return new Dictionary<string, object>
        {
            {"m_BookName", m_BookName},
            {"m_LChapterStat", JSONRequest.TransformLDico(m_LChapterStat)},
        };
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }
}
