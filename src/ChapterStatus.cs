/*
 * Holds the status of each level in a chapter as a list of LevelStatus and converts it to and from
 * JSON under the key "LevelsStatus".
 */
using UnityEngine;
using System.Collections.Generic;

public class ChapterStatus : JSONInter<ChapterStatus>
{
    public List<LevelStatus> m_LStatus;

    public ChapterStatus()
    {
        m_LStatus = new List<LevelStatus>();
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }

    public Dictionary<string, object> GenerateDico()
    {
        return new Dictionary<string, object>
        {
            {"LevelsStatus", JSONRequest.TransformLDico(this.m_LStatus)}
        };
    }

    public ChapterStatus Deserialize(Dictionary<string, object> _data)
    {
        JSONRequest request = new JSONRequest(_data);
        var Toto = new ChapterStatus();
        // Each entry is decoded using a LevelStatus as the prototype. Deserialize returns a new
        // object and leaves this one unchanged.
        Toto.m_LStatus = request.DecodeListType("LevelsStatus", new LevelStatus());
        return Toto;
    }
}
