/*
 * Stores a player's progress on one level, converts it to and from a MiniJSON dictionary and
 * reports it as a list of SingleStat values. Serialize writes GenerateDico. Deserialize builds a
 * new instance and leaves this one unchanged.
 */
using MiniJSON;
using System.Collections.Generic;
public class LevelStatus : JSONInter<LevelStatus>, LevelResult {
    public string m_ID = string.Empty;
    public bool m_IsLocked;
    int m_CoinsPrice;
	public bool m_Stars1=false;
	public bool m_Stars2=false;
	public bool m_Stars3=false;
    public int m_Difficulty = 0;
    public int m_Index = 0;
    public bool m_IsWon = false;
    public int m_FunFactor=0;


	public LevelStatus() { }

    /// <summary>
    /// Setting a price also sets the lock: any positive price locks the level, and 0 or less
    /// unlocks it.
    /// </summary>
    public int CoinsPrice
    {
        get
        {
            return m_CoinsPrice;
        }

        set
        {
            m_CoinsPrice = value;
            m_IsLocked = m_CoinsPrice>0;
        }
    }

	/// <summary>
	/// m_Index and m_FunFactor are not written, so after a round trip they come back as 0. The lock
	/// is stored separately from the price.
	/// </summary>
	public Dictionary<string, object> GenerateDico() {
		return new Dictionary<string, object>() {
			{ "ID", m_ID},
            { "Difficulty", m_Difficulty},
            {"Locked",m_IsLocked},
            {"CoinsPrice",m_CoinsPrice},
            {"Won",m_IsWon},
            {"Star1",m_Stars1},
            {"Star2",m_Stars2},
            {"Star3",m_Stars3},
		};
	}

    public LevelStatus Deserialize(Dictionary<string , object > _data)
	{
        JSONRequest request = new JSONRequest(_data);
		// The initializer writes m_CoinsPrice directly, bypassing the setter, so the lock comes
		// from "Locked" (true when missing) and not from the price.
		LevelStatus resStat = new LevelStatus {
            m_ID = request.OptionalStringField("ID", "Unknow ID"),
            m_Difficulty = request.OptionalIntField("Difficulty", 0),
			m_IsLocked = request.DecodeOptionalBool("Locked",true),
            m_CoinsPrice= request.OptionalIntField("CoinsPrice",0),
			m_Stars1 = request.OptionalBooleanField("Star1", false),
			m_Stars2 = request.OptionalBooleanField("Star2", false),
			m_Stars3 = request.OptionalBooleanField("Star3", false),
			m_IsWon=request.OptionalBooleanField("Won",false),
		};
		return resStat;
	}
	public string Serialize(){
		return Json.Serialize(this.GenerateDico(), true);
	}

    //LevelResult
    public List<SingleStat> GetStats()
    {
        // Booleans are reported as 1 or -1, not 0; nbStars ranges from 0 to 3.
        List<SingleStat> _LstStats = new List<SingleStat>();
        _LstStats.Add(new SingleStat("Fun", m_FunFactor));
        _LstStats.Add(new SingleStat("IsLocked", m_IsLocked ? 1 : -1));
        _LstStats.Add(new SingleStat("CoinsPrice", m_CoinsPrice));
        _LstStats.Add(new SingleStat("IsWon", m_IsWon ? 1 : -1));
        _LstStats.Add(new SingleStat("nbStars", CountStars()));
        _LstStats.Add(new SingleStat("Stars1", m_Stars1 ? 1 : -1));
        _LstStats.Add(new SingleStat("Stars2", m_Stars2 ? 1 : -1));
        _LstStats.Add(new SingleStat("Stars3", m_Stars3 ? 1 : -1));
        return _LstStats;
    }

    int CountStars()
    {
        return (m_Stars1 ? 1 : 0) + (m_Stars2 ? 1 : 0) + (m_Stars3 ? 1 : 0);
    }
}
