/*
 * Describes one level's setup: name, difficulty, tutorial, price, two move-count values, and the
 * starting elements. It also lists the available tools, rule spells, combos and theorems, along
 * with goal descriptors, the initial input mode and camera zoom settings. Lists of objects are
 * decoded through factory singletons and encoded through JSONRequest.TransformLDico. Helper
 * methods fill the availability lists when a level is built in code.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPto : JSONInter<LevelPto>
{
    public string m_Name = "LevelX";
    /// <summary>
    /// Not written by GenerateDico or read by Deserialize, so it does not survive a JSON round
    /// trip.
    /// </summary>
    public string m_DirName = string.Empty;
    public string m_TutoName = string.Empty;
    public int m_Difficulty = 0;
    public int m_CoinsPrice = 0;



    /// <summary>
    /// Both default to 1, here and when the keys are absent from the JSON.
    /// </summary>
    public int m_NbMovesMin1 = 1;
    public int m_NbMovesMin2 = 1;

    public List<EltBase> m_LStartingElt = new List<EltBase>();
    public List<string> m_LActiveTool = new List<string>();
    public List<string> m_LActiveRuleSpells = new List<string>();
    public List<string> m_LActiveCombo = new List<string>();
    public List<string> m_LActiveTheorem = new List<string>();
    public List<CbGoalMgr.CbDescriptor> m_LGoalDesc = new List<CbGoalMgr.CbDescriptor>();

    /// <summary>
    /// Not set here, so a constructed level starts with the enum's zero value, whereas Deserialize
    /// defaults to Rule.
    /// </summary>
    public LvInst.InputMode m_StartInputMode;
    public bool m_UseSwitchModeButton = false;

    public float m_ZoomStart = 1.0f;
    public Vector2 m_ZoomPos = Vector2.zero;
    public float m_ZoomAngle = 1.0f;
    public float m_ZoomMacaron = 1.0f;


    public LevelPto()
    {
    }

    /// <summary>
    /// Replaces the tool list with exactly the given names, so calling it after
    /// ActivateDefaultTools discards those defaults.
    /// </summary>
    public void ActiveTools(params string[] _AStr)
    {
        m_LActiveTool = new List<string>(_AStr);
    }
	
	/// <summary>
	/// Appends Segment, HalfLine and Circle without checking for duplicates, so a second call lists
	/// them twice.
	/// </summary>
	public void ActivateDefaultTools()
	{
		this.m_LActiveTool.Add("Segment");
        this.m_LActiveTool.Add("HalfLine");
        this.m_LActiveTool.Add("Circle");
    }

    public void ActiveRuleSpells(params string[] _AStr)
    {
        m_LActiveRuleSpells = new List<string>(_AStr);
    }

    /// <summary>
    /// Adds the names of CbType values 0 to 12, found by casting each integer. It appends, so
    /// repeated calls duplicate the names.
    /// </summary>
    public void ActivateAllComboRules()
    {
        for (int i = 0; i < 13; ++i)
        {
            var ComboType = (CbGoalMgr.CbType)i;
            m_LActiveCombo.Add(ComboType.ToString());
        }
    }

    /// <summary>
    /// Same pattern for CbInputMgr.Theorem values 0 to 4.
    /// </summary>
    public void ActivateAllTheorems()
    {
        for (int i = 0; i < 5; ++i)
        {
            var ThType = (CbInputMgr.Theorem)i;
            m_LActiveTheorem.Add(ThType.ToString());
        }
    }

    public LevelPto Deserialize(Dictionary<string, object> _data)
    {
        LevelPto retour = new LevelPto();
        JSONRequest request = new JSONRequest(_data);

        retour.m_Name = request.OptionalStringField("m_Name", "LevelX");
        retour.m_Difficulty = request.OptionalIntField("m_Difficulty", 0);
        retour.m_TutoName = request.OptionalStringField("m_TutoName", string.Empty);
        retour.m_CoinsPrice = request.OptionalIntField("m_CoinsPrice", 0);

        retour.m_NbMovesMin1 = request.OptionalIntField("m_NbMovesMin1", 1);
        retour.m_NbMovesMin2 = request.OptionalIntField("m_NbMovesMin2", 1);

        // Starting elements and goal descriptors are decoded through a factory instead of a
        // prototype object; plain string lists pass null.
        retour.m_LStartingElt = request.DecodeListType<EltBase>("m_LStartingElt", EltFactory.Inst);
        retour.m_LActiveTool = request.DecodeListType<string>("m_LActiveTool", null);
        retour.m_LActiveRuleSpells = request.DecodeListType<string>("m_LActiveRuleSpells", null);
        retour.m_LActiveCombo = request.DecodeListType<string>("m_LActiveCombo", null);
        retour.m_LActiveTheorem = request.DecodeListType<string>("m_LActiveTheorem", null);
        retour.m_LGoalDesc = request.DecodeListType<CbGoalMgr.CbDescriptor>("m_LGoalDesc", CbGoalMgr.CbDescFactory.Inst);
        // The enum is read back from its name, matching the ToString written by GenerateDico.
        retour.m_StartInputMode = request.DecodeOptionalEnum<LvInst.InputMode>("m_StartInputMode", LvInst.InputMode.Rule);
        retour.m_UseSwitchModeButton = request.DecodeOptionalBool("m_UseSwitchModeButton", false);

        retour.m_ZoomStart = request.DecodeOptionalFloat("m_ZoomStart", 1f);
        // A missing zoom position defaults to the center of ScreenMgr.ScreenReal at the time of
        // decoding.
        retour.m_ZoomPos = request.DecodeOptionalVector2("m_ZoomPos", ScreenMgr.ScreenReal.center);
        retour.m_ZoomAngle = request.DecodeOptionalFloat("m_ZoomAngle", 1f);
        retour.m_ZoomMacaron = request.DecodeOptionalFloat("m_ZoomMacaron", 1f);

        return retour;
    }

    #region Serialisation en json d'un objet

    private void RemoveEmptyCargoLines(LevelPto V)
    {
    }

    /// <summary>
    /// Keys match those read by Deserialize. The input mode is stored by name, and m_ZoomPos is
    /// converted through ToJson so that DecodeOptionalVector2 can read it back.
    /// </summary>
    public Dictionary<string, object> GenerateDico()
    {
        RemoveEmptyCargoLines(this);
        return new Dictionary<string, object>
        {
            {"m_Name", m_Name},
            {"m_Difficulty", m_Difficulty},
            {"m_TutoName", m_TutoName},
            {"m_CoinsPrice", m_CoinsPrice},

            {"m_NbMovesMin1", m_NbMovesMin1},
            {"m_NbMovesMin2", m_NbMovesMin2},

            {"m_LStartingElt", JSONRequest.TransformLDico(m_LStartingElt)},
            {"m_LActiveTool", m_LActiveTool},
            {"m_LActiveRuleSpells", m_LActiveRuleSpells},
            {"m_LActiveCombo", m_LActiveCombo},
            {"m_LActiveTheorem", m_LActiveTheorem},
            {"m_LGoalDesc", JSONRequest.TransformLDico(m_LGoalDesc)},
            {"m_StartInputMode", m_StartInputMode.ToString()},
            {"m_UseSwitchModeButton", m_UseSwitchModeButton},
            {"m_ZoomStart", m_ZoomStart},
            {"m_ZoomPos", m_ZoomPos.ToJson()},
            {"m_ZoomAngle", m_ZoomAngle},
            {"m_ZoomMacaron", m_ZoomMacaron},
        };
    }

    public string Serialize()
    {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }
    #endregion
}
