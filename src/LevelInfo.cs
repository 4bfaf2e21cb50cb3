/*
 * Pairs a level ID with a fun-factor rating and converts the pair to and from JSON.
 */
using UnityEngine;
using System.Collections.Generic;



public class LevelInfo : JSONInter<LevelInfo>
{
    public string m_LevelId = string.Empty;
    public int m_FunFactor;

    public LevelInfo() { }

    public Dictionary<string, object> GenerateDico()
    {
        return new Dictionary<string, object>
        {
             {"m_LevelId", m_LevelId},
             {"m_FunFactor", m_FunFactor},
        };
    }

    /// <summary>
    /// Builds a new LevelInfo from parsed JSON. Missing fields fall back to an empty ID and a fun
    /// factor of 2, whereas a newly constructed LevelInfo starts with a fun factor of 0.
    /// </summary>
    public LevelInfo Deserialize(Dictionary<string, object> _data)
    {
        LevelInfo pam = new LevelInfo();

        JSONRequest request = new JSONRequest(_data);
        pam.m_LevelId = request.OptionalStringField("m_LevelId", string.Empty);
        pam.m_FunFactor = request.OptionalIntField("m_FunFactor", 2);//par defaut, la note la plus faible
        return pam;
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }
}
