/*
 * Holds a book's name and the ordered names of its chapters, and converts them to and from JSON
 * through a dictionary. Deserialize builds a new object from parsed data and leaves this one
 * unchanged. GenerateDico produces the dictionary that Serialize writes out.
 */
using UnityEngine;
using System.Collections.Generic;


public class BookPto : JSONInter<BookPto>
{
    public string m_BookName = "BookX";
    public List<string> m_LChapPtoNames;

    public BookPto()
    {
        m_LChapPtoNames = new List<string>();
    }

    public BookPto Deserialize(Dictionary<string, object> _data)
    {
        BookPto retour = new BookPto();
        JSONRequest request = new JSONRequest(_data);
       
        // A missing name falls back to "BookX", the same value as the field default.
        retour.m_BookName = request.OptionalStringField("m_BookName", "BookX");
        retour.m_LChapPtoNames = request.DecodeListType<string>("m_LChapPtoNames", null);

        return retour;
    }

    public Dictionary<string, object> GenerateDico()
    {
        return new Dictionary<string, object>
        {
            {"m_BookName", m_BookName},
            {"m_LChapPtoNames", m_LChapPtoNames},
        };
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }

    /// <summary>
    /// Returns the position of the first chapter name equal to _name, or -1 when no name matches.
    /// </summary>
    public int GetIndex(string _name)
    {
        for (int i = 0; i < m_LChapPtoNames.Count; i++)
        {
            if (m_LChapPtoNames[i] == _name)
            {
                return i;
            }
        }
        return -1;
    }
}
