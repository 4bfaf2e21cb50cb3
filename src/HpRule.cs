/*
 * One recorded help step: a rule name, the elements that applying it produced, and the start
 * elements that must be on the board before HpPlayer offers it. It converts to and from the JSON
 * dictionaries used by HpPto.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpRule : JSONInter<HpRule>
{
	public string m_HpRlName = string.Empty;
	public List<EltBase> m_LElt = new List<EltBase>();
	
	//Start params
	public List<EltBase> m_LStartElt = new List<EltBase>();
	
	public HpRule(){}
	
	/// <summary>
	/// A missing name defaults to LevelX, and both element lists are decoded through EltFactory.
	/// </summary>
	public HpRule Deserialize(Dictionary<string,System.Object> _data)
	{
		HpRule rv = new HpRule();
		JSONRequest request = new JSONRequest(_data);
		rv.m_HpRlName = request.OptionalStringField("m_HpRlName","LevelX");
		rv.m_LElt = request.DecodeListType<EltBase>("m_LElt",EltFactory.Inst);
		rv.m_LStartElt = request.DecodeListType<EltBase>("m_LStartElt",EltFactory.Inst);
		return rv;
	}

	public Dictionary<string,System.Object> GenerateDico()
	{
		return new Dictionary<string,System.Object>{
			{"m_HpRlName",m_HpRlName},
			{"m_LElt",JSONRequest.TransformLDico<EltBase>(m_LElt)},
			{"m_LStartElt",JSONRequest.TransformLDico<EltBase>(m_LStartElt)}
		};
	}
	public string Serialize()
	{
		Dictionary<string, System.Object> data = this.GenerateDico() as Dictionary<string, System.Object>;
		return MiniJSON.Json.Serialize(data, true);
	}
}
