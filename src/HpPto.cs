using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-level solution file: an ordered list of steps loaded from LD/HelpRecords/Hp plus the level
/// name.
/// </summary>
public class HpPto : JSONInter<HpPto>{
	
	// Exemple avec les Triangle equerre permet de faire un carré en lui demandant de faire un carre, le premier element doit etre un carre, et on affiche ensuite juste les triangles
	public string m_HpLevelName = string.Empty;
	public List<HpRule> m_LHpRule = new List<HpRule>();
	
	public HpPto(){}
	
	public HpPto Deserialize(Dictionary<string,System.Object> _data)
	{
		HpPto rv = new HpPto();
		JSONRequest request = new JSONRequest(_data);
		// A missing level name reads as "HpLevelX".
		rv.m_HpLevelName = request.OptionalStringField("m_HpLevelName","HpLevelX");
		rv.m_LHpRule = request.DecodeListType<HpRule>("m_LHpRule",new HpRule());
		return rv;
	}

	public Dictionary<string,System.Object> GenerateDico()
	{
		return new Dictionary<string,System.Object>{
			{"m_HpLevelName",m_HpLevelName},
			{"m_LHpRule",JSONRequest.TransformLDico<HpRule>(m_LHpRule)}
		};
	}
	public string Serialize()
	{
		Dictionary<string, System.Object> data = this.GenerateDico() as Dictionary<string, System.Object>;
		return MiniJSON.Json.Serialize(data, true);
	}
}
