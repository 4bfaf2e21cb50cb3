/*
 * Pairs a level ID with a tutorial name and converts the pair to and from a MiniJSON dictionary
 * whose keys match the field names.
 */
using MiniJSON;
using System.Collections.Generic;

public class LevelTutoInfo : JSONInter<LevelTutoInfo>
{
    public string m_LvlID = string.Empty;
    public string m_TutoName = string.Empty;

    public LevelTutoInfo() { }
	public LevelTutoInfo(string _LvlID, string _TutoName) {
        m_LvlID = _LvlID;
        m_TutoName = _TutoName;
    }

	public Dictionary<string, object> GenerateDico() {
		var dico = new Dictionary<string, object>() {
			{ "m_LvlID", m_LvlID},
			{ "m_TutoName", m_TutoName},
		};
		return dico;
	}

	/// <summary>
	/// Missing keys give "Unknow ID" and an empty tutorial name; a new instance is returned.
	/// </summary>
	public LevelTutoInfo Deserialize(Dictionary<string , object > _data)
	{
		JSONRequest request = new JSONRequest(_data);
		LevelTutoInfo resStat = new LevelTutoInfo {
            m_LvlID = request.OptionalStringField("m_LvlID", "Unknow ID"),
            m_TutoName = request.OptionalStringField("m_TutoName", string.Empty),
		};
		return resStat;
	}

	public string Serialize(){
		return Json.Serialize(this.GenerateDico(), true);
	}
}
