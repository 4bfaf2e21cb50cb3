/*
 * Tracks a level's goals: each goal pairs a descriptor (type, target count, optional group) with
 * an open or won state, and is shown as a row of icons laid out inside the skin's goal background.
 * When an element is placed, ComputeGoalComplete maps the element's class name to a type with
 * CbTypeFromEltName, asks IsGoalComplete to match it against the goal list, then queues delayed
 * actions that raise the matching goals' counters and mark them won. IsGoalComplete stores the
 * matched goal index in m_CompletedGoalIndex, and ComputeGoalComplete reads it right after, so the
 * two must run in that order. Textures for each type and style are loaded once in the constructor
 * and kept in four dictionaries keyed by type, and descriptors convert to and from JSON
 * dictionaries.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

using System;
using System.Xml.Serialization;


public class CbGoalMgr
{
    /// <summary>
    /// One goal's data: type, target count m_Nb, reached count m_CrtNb and a displayed count that
    /// catches up later through queued actions.
    /// </summary>
    public class CbDescriptor : JSONInter<CbDescriptor>
    {
        public CbType m_Type;
        public int m_Nb;
        public int m_CrtNb;
        /// <summary>
        /// Shown by GetStrValue and raised only by the delayed action queued in Increment, so it
        /// can lag behind m_CrtNb; IsCrtNbUpdated compares the two.
        /// </summary>
        int m_DisplayNb;
        /// <summary>
        /// -1 means no group; IsSameGoal lets -1 match any group.
        /// </summary>
        public int m_GroupID = -1;
        string m_GoalSndName = "Sounds/Gameplay/ShapeSuccess";

        public CbDescriptor() { }
        /// <summary>
        /// Counters start at zero; _Col becomes the group id.
        /// </summary>
        public CbDescriptor(CbType _Type, int _Nb, int _Col = -1)
        {
            m_Type = _Type;
            m_Nb = _Nb;
            m_CrtNb = 0;
            m_DisplayNb = 0;
            m_GroupID = _Col;
        }

		/// <summary>
		/// Example: displayed 1 with target 3 gives "1/3".
		/// </summary>
		public string GetStrValue()
		{
			return m_DisplayNb.ToString() + "/" + m_Nb.ToString();
		}

		/// <summary>
		/// Only type, target and group are copied, so the clone's counters restart at zero whatever
		/// the source's progress.
		/// </summary>
		public CbDescriptor Clone()
        {
            return new CbDescriptor(m_Type, m_Nb, m_GroupID);
        }

        /// <summary>
        /// Does not change m_CrtNb itself: returns false when m_CrtNb has reached m_Nb, otherwise
        /// queues wait, display increment and sound, and returns true at once.
        /// </summary>
        public bool Increment()
        {
            if (m_CrtNb == m_Nb)
            {
                return false;
            }

            ActionSerie ac = new ActionSerie();
            // Waits for the CbFx move duration so the displayed number changes only after the
            // particles have travelled.
            ActionWait waitParticles = new ActionWait(CbFx.GetMoveDuration());
            ActionDelegate changeValue = new ActionDelegate();
            changeValue.StartActionEvent += () =>
            {
                m_DisplayNb++;
            };

            ActionPlaySound sndGoal = new ActionPlaySound(m_GoalSndName, 1f, 0f);

            ac.AddAction(waitParticles);
            ac.AddAction(changeValue);
            ac.AddAction(sndGoal);

            LvInst.m_Inst.m_ActMgr.Add(ac);

            return true;
        }

        public bool IsCrtNbUpdated()
        {
            return m_CrtNb == m_DisplayNb;
        }

        /// <summary>
        /// Strict match on type, target and group, unlike IsSameGoal, which ignores the target and
        /// treats a -1 group as a wildcard.
        /// </summary>
        public bool IsSame(CbDescriptor _D)
        {
            return m_Type == _D.m_Type && m_Nb == _D.m_Nb && m_GroupID == _D.m_GroupID;
        }

        public bool IsSameGoal(CbDescriptor _D)
        {
            bool bSameGroup = true;
            // Example: groups 2 and -1 count as the same group; 2 and 3 do not.
            if (m_GroupID != -1 && _D.m_GroupID != -1 && m_GroupID != _D.m_GroupID)
            {
                bSameGroup = false;
            }
            return m_Type == _D.m_Type && bSameGroup;
        }

        public CbDescriptor Deserialize(Dictionary<string, object> _data)
        {
            JSONRequest jsdata = new JSONRequest(_data);
            // A missing type falls back to Length and a missing group to -1; counters are reset so
            // a loaded descriptor starts unreached.
            m_Type = jsdata.OptionnalEnumField<CbType>("m_Type", CbType.Length);
            m_Nb = jsdata.DecodeOptionalInt("m_Nb", 0);
            m_GroupID = jsdata.DecodeOptionalInt("m_GroupID", -1);

            m_CrtNb = 0;
            m_DisplayNb = 0;

            return this;
        }

        public Dictionary<string, object> GenerateDico()
        {
            // The type is written as its enum name so Deserialize can parse it back; progress
            // counters are not saved.
            var dico = new Dictionary<string, object>()
            {
                {"m_Type", m_Type.ToString() },
                {"m_Nb", m_Nb},
                {"m_GroupID", m_GroupID}
            };
            return dico;
        }

        public string Serialize()
        {
            return Json.Serialize(GenerateDico(), true);
        }
    };

    /// <summary>
    /// Lazily created singleton that builds descriptors from JSON dictionaries; it holds no goal
    /// data, so Serialize and GenerateDico throw NotSupportedException.
    /// </summary>
    public class CbDescFactory : JSONInter<CbDescriptor>
    {
        static CbDescFactory m_Inst = null;
        public static CbDescFactory Inst { get { if (m_Inst == null) m_Inst = new CbDescFactory(); return m_Inst; } }

        public CbDescriptor Deserialize(Dictionary<string, object> _data)
        {
            CbDescriptor CBDesc = new CbDescriptor();
            return CBDesc.Deserialize(_data);
        }
        public string Serialize()
        {
            System.NotSupportedException NSE = new System.NotSupportedException();
            throw NSE;
        }
        public Dictionary<string, object> GenerateDico()
        {
            System.NotSupportedException NSE = new System.NotSupportedException();
            throw NSE;
        }
    }


    /// <summary>
    /// NbType is a count of the real types: the constructor loops up to it and CbTypeFromEltName
    /// returns it for unknown names.
    /// </summary>
    public enum CbType
    {
        Length,
        Angle,
        Tri,
        TriEquil,
        TriIso,
        TriRect,
        Quad,
        Paralg,
        Diamond,
        Rectangle,
        Square,
        Parallel,
        Trapeze,
        NbType

    };

    public enum GoalState
    {
        Open,
        Won
    };


    /// <summary>
    /// Works on its own clone of the descriptor so progress never touches the level's descriptor
    /// list.
    /// </summary>
    public class CbGoal
    {
        public CbDescriptor m_CbDesc;
        public GoalState m_State;
        public CbGoal(CbDescriptor _Desc)
        {
            m_CbDesc = _Desc.Clone();
            m_State = GoalState.Open;
        }
    };

    /// <summary>
    /// Index of the goal last matched by IsGoalComplete; -1 until the first match and not reset
    /// afterwards.
    /// </summary>
    int m_CompletedGoalIndex = -1;

    GameObject m_NameAnimPrefab;

    public List<CbGoal> m_LCbGoal = new List<CbGoal>();
    public List<CbType> m_LEnabledCbType = new List<CbType>();
    public List<Rect> m_LRectCbGoal = new List<Rect>(); // dans le même ordre que m_LCbGoal:

    /// <summary>
    /// Visibility flags parallel to m_LCbGoal, rebuilt alongside it in InitGoal.
    /// </summary>
    List<bool> m_LShowGoal = new List<bool>();
    /// <summary>
    /// Only types whose Normal texture loads get entries; looking up any other type here or in the
    /// grey dictionary throws KeyNotFoundException.
    /// </summary>
    Dictionary<CbType, Texture2D> m_DCbTypeTexOpen = new Dictionary<CbType, Texture2D>();
    Dictionary<CbType, Texture2D> m_DCbTypeTexGlow = new Dictionary<CbType, Texture2D>();
    Dictionary<CbType, Texture2D> m_DCbTypeTexGrey = new Dictionary<CbType, Texture2D>();
    Dictionary<CbType, Texture2D> m_DCbTypeTexWon  = new Dictionary<CbType, Texture2D>();


    float m_GoalItemHeightOffset = 5;
    /// <summary>
    /// Horizontal distance between icon slots, computed in InitGoal as background width over slot
    /// count plus one.
    /// </summary>
    float m_GoalItemWidthSpacing;
    /// <summary>
    /// Scale applied to texture pixel size to get the icon rect size.
    /// </summary>
    float m_GoalItemTexRatio = 0.35f;

	public CbGoalMgr()
	{
        m_NameAnimPrefab = Resources.Load("Prefabs/NameAnime") as GameObject;

		for (int iCntType = 0; iCntType< (int)CbType.NbType; iCntType++)
		{
			CbType type = (CbType)iCntType;
			Texture2D texCrt = Resources.Load(ImageNameFromType(type
			, "Normal") ) as Texture2D;
			// The Glow, Grey and Gold entries are added only alongside a found Normal texture, and
			// store whatever Load returned, possibly null.
			if(texCrt!=null)
			{
				m_DCbTypeTexOpen.Add(type, texCrt);
				texCrt = Resources.Load(ImageNameFromType(type, "Glow") ) as Texture2D;
				m_DCbTypeTexGlow.Add(type, texCrt);
				texCrt = Resources.Load(ImageNameFromType(type, "Grey") ) as Texture2D;
				m_DCbTypeTexGrey.Add(type, texCrt);
				texCrt = Resources.Load(ImageNameFromType(type, "Gold") ) as Texture2D;
				m_DCbTypeTexWon.Add(type, texCrt);
			}
		}

	}

	/// <summary>
	/// Unknown names give NbType, which resolves to the default texture path.
	/// </summary>
	public static Texture2D GetTextureFromGoalName(string _GoalName)
	{
		CbType goalType = CbTypeFromEltName(_GoalName);
		return GetTextureFromGoalType(goalType);
	}

	/// <summary>
	/// Loads from Resources on every call rather than using the dictionaries.
	/// </summary>
	public static Texture2D GetTextureFromGoalType(CbType _Type, int _NElt = 1)
	{
		string texName = ImageNameFromType(_Type, "Gold", _NElt);
		Texture2D tex =  Resources.Load<Texture2D> (texName);
		return tex;
	}

	/// <summary>
	/// _Option picks the folder style and colour suffix: Gold and Glow use "but", Grey uses
	/// "butgris", anything else "inZeGame" with "nb". Length ignores both and appends _NbtElt,
	/// Angle uses only the colour; e.g. Square with "Grey" gives "Skin/ShapesHead/butgris/Carre".
	/// </summary>
	public static string ImageNameFromType(CbType Type, string _Option, int _NbtElt = 1)
	{
		string sStyle = "inZeGame";
		string sColor = "nb";
		if(_Option=="Gold"){sStyle = "but";sColor="gold";}
		if(_Option=="Glow"){sStyle = "but";sColor="glow";}
		if(_Option=="Grey"){sStyle = "butgris";sColor="nb";}

        switch (Type)
        {
            case CbType.Length: return "Skin/ShapesHead/but/Cerise"+_NbtElt;	 
            case CbType.Angle	: return "Skin/Goal/angle60"+sColor;
            case CbType.Tri		: return "Skin/ShapesHead/"+sStyle+"/TriangleQuelconque";
            case CbType.TriEquil	: return "Skin/ShapesHead/"+sStyle+"/TriangleEquilateral";	
            case CbType.TriIso	   : return "Skin/ShapesHead/"+sStyle+"/TriangleIsocele";
           	case CbType.TriRect   : return "Skin/ShapesHead/"+sStyle+"/TriangleRectangle";
		    case CbType.Quad	     : return "Skin/ShapesHead/"+sStyle+"/Quadrilatere";		
		    case CbType.Paralg      : return "Skin/ShapesHead/"+sStyle+"/Parallelogramme";
			case CbType.Diamond	   : return "Skin/ShapesHead/"+sStyle+"/Losange";
			case CbType.Rectangle   : return "Skin/ShapesHead/"+sStyle+"/Rectangle";
			case CbType.Square	   : return "Skin/ShapesHead/"+sStyle+"/Carre";			
			case CbType.Parallel	   : return "Skin/ShapesHead/"+sStyle+"/Parallele";			
			case CbType.Trapeze	   : return "Skin/ShapesHead/"+sStyle+"/Trapeze";			
			default			: return "Skin/Goal/5";
        }
	}


    public void Init(LevelPto _Pto)
	{

		InitGoal(_Pto.m_LGoalDesc);

		for(int i=0;i<_Pto.m_LActiveCombo.Count;i++)
		{
			string sTypeCrt = _Pto.m_LActiveCombo[i];
			// Enum.Parse throws ArgumentException for a combo name that is not a CbType member.
			CbType CbTypeCrt= (CbType)System.Enum.Parse(typeof(CbType), sTypeCrt);
			m_LEnabledCbType.Add(CbTypeCrt);
		}
	}


    /// <summary>
    /// Rebuilds the goal, rect and visibility lists in matching order: first counts icon slots,
    /// then places one rect per goal.
    /// </summary>
    public void InitGoal(List<CbDescriptor> _LDesc)
    {

        m_LShowGoal.Clear();

        m_LRectCbGoal.Clear();
        m_LCbGoal.Clear();

        float fWidthOffset = 0;

        int goalCount = _LDesc.Count;

        int goalEltCount = 0;

        //determine element Count
        for (int i = 0; i < goalCount; i++)
        {
            // A Length goal takes one slot; other goals take one slot per required shape.
            CbGoal goal = new CbGoal(_LDesc[i]);
            CbDescriptor desc = goal.m_CbDesc;
            if (desc.m_Type != CbType.Length)
            {
                goalEltCount += desc.m_Nb;
            }
            else
            {
                goalEltCount += 1;
            }
        }

        Rect bckgGoalsRect = SkinMgr.Inst.GetSkinBackGround().RectGoalBackGround;
        // Example: a 600-wide background with goals Square×3 and Length gives 4 slots, so spacing
        // is 600/5 = 120.
        m_GoalItemWidthSpacing = bckgGoalsRect.width / (goalEltCount + 1);

        for (int i = 0; i < goalCount; i++)
        {
            CbGoal goal = new CbGoal(_LDesc[i]);
            m_LCbGoal.Add(goal);
            Texture2D goalTex = m_DCbTypeTexOpen[goal.m_CbDesc.m_Type];
            float fTexWidth = goalTex.width * m_GoalItemTexRatio;
            float fTexHeight = goalTex.height * m_GoalItemTexRatio;

            // Centres goal i on slot i+1 shifted by fWidthOffset, the extra slots taken by earlier
            // multi-count goals; vertically centred, raised by m_GoalItemHeightOffset. Continuing
            // the example, Square sits at x+120 and Length at x+240+240 = x+480.
            Rect rctCrt = new Rect(fWidthOffset + bckgGoalsRect.x + m_GoalItemWidthSpacing * (i + 1) - fTexWidth / 2
                , bckgGoalsRect.y + bckgGoalsRect.height / 2 - fTexHeight / 2 - m_GoalItemHeightOffset
                , fTexWidth
                , fTexHeight);

            m_LRectCbGoal.Add(rctCrt);
            m_LShowGoal.Add(true);

            // Same rule as the counting loop: only non-Length goals with m_Nb above 1 reserve
            // extra slots.
            if (goal.m_CbDesc.m_Type != CbType.Length)
            {
                if (goal.m_CbDesc.m_Nb > 1)
                {
                    fWidthOffset += m_GoalItemWidthSpacing * (goal.m_CbDesc.m_Nb - 1);
                }
            }
        }
    }

    public Texture2D GetGoalTexture(CbGoal _goal)
    {
        return m_DCbTypeTexOpen[_goal.m_CbDesc.m_Type];
    }

    /// <summary>
    /// Maps an element class name to a goal type; any name containing "Angle" becomes Angle, and
    /// unmatched names give NbType.
    /// </summary>
    public static CbType CbTypeFromEltName(string _typeName)
    {
        CbType cbType = CbType.NbType;

        if (_typeName.Contains("Angle"))
            _typeName = "Angle";

        switch (_typeName)
        {
            case "EltLength": cbType = CbType.Length; break;
            case "Angle": cbType = CbType.Angle; break;
            case "EltShapeTriBase": cbType = CbType.Tri; break;
            case "EltShapeTriEquil": cbType = CbType.TriEquil; break;
            case "EltShapeTriIso": cbType = CbType.TriIso; break;
            case "EltShapeQuadBase": cbType = CbType.Quad; break;
            case "EltShapeQuadParallelogram": cbType = CbType.Paralg; break;
            case "EltShapeQuadDiamond": cbType = CbType.Diamond; break;
            case "EltShapeQuadRect": cbType = CbType.Rectangle; break;
            case "EltShapeQuadSquare": cbType = CbType.Square; break;
            case "EltMacaron": cbType = CbType.Parallel; break;
            case "EltShapeQuadTrapeze": cbType = CbType.Trapeze; break;
            case "EltShapeTriRect": cbType = CbType.TriRect; break;
        }

        return cbType;
    }

	public bool IsComboTypeEnabled(string _TypeName)
	{
		return m_LEnabledCbType.Contains(CbTypeFromEltName(_TypeName));
	}

/// <summary>
/// _Value is passed as the target count and _Col as the group of the probe descriptor.
/// </summary>
public bool AreGoalEltNComplete(string _typeName, int _Value, int _Col)
	{
		return IsGoalComplete(CbTypeFromEltName(_typeName), _Value, _Col);
	}

	/// <summary>
	/// Won goals are ignored, so this is true only while a goal of that type is still open.
	/// </summary>
	public bool IsGoalTypePresent(string _TypeName)
	{
        int iGoalCount = m_LCbGoal.Count;
        CbType cbTypeCrt = CbTypeFromEltName(_TypeName);
        for(int i=0; i<iGoalCount;i++)
	   {
            if (m_LCbGoal[i].m_CbDesc.m_Type == cbTypeCrt && m_LCbGoal[i].m_State == GoalState.Open)
            {
                return true;
            }
	   }
        return false;
    }

    /// <summary>
    /// Refuses every match while the current tutorial cannot be interrupted, then takes goals in
    /// list order and acts on the first one of the same type and compatible group that accepts the
    /// element.
    /// </summary>
    public bool IsGoalComplete(CbType _Type, int _Value, int _Col)
    {
        if ((ScBase.m_ScBaseInst as ScPlayLevel) != null)
		{
			if((ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto != null)
			{
				if(!(ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto.CanBeInterrupted())
				{
					return false;
				}
			}
		}

        CbDescriptor descCrt = new CbDescriptor(_Type, _Value, _Col);
        int iGoalCount = m_LCbGoal.Count;
        for(int i=0; i<iGoalCount;i++)
		{
			CbGoal goalCrt = m_LCbGoal[i];
            if (goalCrt.m_CbDesc.IsSameGoal(descCrt))
            {
                // For Angle and Length the probe's m_Nb is the value passed in, so the goal is won
                // at once only when it equals the target; otherwise the search moves on.
                if (descCrt.m_Type == CbType.Angle || descCrt.m_Type == CbType.Length)
				{
					if (goalCrt.m_CbDesc.m_Nb == descCrt.m_Nb)
					{
						goalCrt.m_State = GoalState.Won;
						goalCrt.m_CbDesc.m_CrtNb = goalCrt.m_CbDesc.m_Nb;
						m_CompletedGoalIndex = i;
						return true;
					}
				}
				else
				{
					// Won goals and goals whose Increment refuses are skipped, letting a later
					// goal of the same type take the shape; a successful Increment has already
					// queued the display update and sound.
					if (goalCrt.m_State == GoalState.Won || !goalCrt.m_CbDesc.Increment())
					{
						continue;
					}

					if (goalCrt.m_CbDesc.m_CrtNb == goalCrt.m_CbDesc.m_Nb)
					{
						goalCrt.m_State = GoalState.Won;
						goalCrt.m_CbDesc.m_CrtNb = goalCrt.m_CbDesc.m_Nb;
						m_CompletedGoalIndex = i;

						return true;
					}
					// Goal One of Some, dont go won until alls shapes are successfully entered

					goalCrt.m_State = GoalState.Open;
					m_CompletedGoalIndex = i;
					return true;
				}
			}
		}
		return false;
	}

    // test all goal automatically to validate good placements of all pieces
    public void CheckCompleteGoalAuto(EltBase _Elt)
    {
        // Runs only when the preference flag is set; the element count passed on is the number of
        // graph elements sharing the element's runtime type.
        if (PrefMgr.m_ForceComputeGoalAuto)
        {
            var Elts = LvInst.m_Inst.m_ELtGraphMgr.GetLEltFromType(_Elt.GetType().ToString());

            int iNbElt = Elts.Count;
            ComputeGoalComplete(_Elt, iNbElt);

            if(ScBase.m_ScBaseInst != null && ScBase.m_ScBaseInst is ScPlayLevel)
            {
                if((ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto != null)
                {
                    (ScBase.m_ScBaseInst as ScPlayLevel).m_TutoMgr.m_CurrentTuto.TestBravo();
                }
            }
        }
    }


    void CreateNameAnime(EltBase _Elt)
    {

        // The y flip measures the point from the screen bottom, the origin ScreenToWorldPoint
        // uses; the cast requires a shape element, and the only caller checks that first.
        Vector3 vScreenPos = GUIUtil.AdaptRealToScreen(((EltShapeBase)_Elt).GetRctFace().center);
        vScreenPos.y = Screen.height - vScreenPos.y;

        var objPanel = (GameObject) UnityEngine.Object.Instantiate(m_NameAnimPrefab, Camera.main.ScreenToWorldPoint(vScreenPos), Quaternion.identity);

        NameAnime NA =  objPanel.GetComponent<NameAnime>();

        NA.m_ShapeName.text = EltShapeBase.GetShapeName(_Elt);
    }

    public void ComputeGoalComplete(EltBase _Elt, int _NbElt, bool _displayName = true)
    {
      
        var bIsComplete = AreGoalEltNComplete(_Elt.GetType().Name, _NbElt, _Elt.m_GroupID);
        // Fallback effect rect, 50×50 and offset from where the current touch started; the
        // firework for non-shape elements uses it when no goal matched.
        Rect rctCrt = GUIUtil.AdaptRealToStd((MouseUtil.Inst.m_CurrentEvt.m_StartRealPos + new Vector2(-50, -150)).
            Rect(new Vector2(50, 50)));

        if (bIsComplete)
        {
            if (_Elt is EltShapeBase)
            {
                rctCrt = ((EltShapeBase)_Elt).GetFaceRct();
                rctCrt = GUIUtil.AdaptRealToStd(rctCrt);
            }
            // Guards the index left by the IsGoalComplete call just made before it is used against
            // the goal rect list.
            if (m_CompletedGoalIndex >= 0 && m_CompletedGoalIndex < m_LRectCbGoal.Count)
            {
                // The type for the effects is derived from m_NameElt, while matching used the
                // class name.
                CbType CbType = CbTypeFromEltName(_Elt.m_NameElt);

                ActionBulleGoal actGoal = ActionBulleGoal.GetActGoalFromType(CbType);
                ActionBulleGoal.DecreaseGoalType(CbType);

                if (_Elt is EltShapeBase && actGoal != null )
                {
                    if(_displayName)
                        CreateNameAnime(_Elt);

                    // Draws a beam from the shape's face centre to its goal bubble, fading out
                    // over 0.3 and tinted with the element's colour.
                    ActionThunder thunder = new ActionThunder(((EltShapeBase)_Elt).GetFaceRct().center, actGoal.GetRealBubbleCenter());
                    thunder.m_Progressed = true;
                    thunder.SetFadeOut(true, 0.3f);
                    thunder.SetSnapAlpha(0);
                    thunder.SetBeamTintColor(ActionThunder.GetColorRGBFromHSV(_Elt.m_HSV), false);

                    LvInst.m_Inst.m_ActMgr.Add(thunder);
                } 
              
                ActionSerie serieAct = new ActionSerie();
                ActionDelegate ad = new ActionDelegate();
                // Runs after a 0.5 wait and raises the counter of every goal of this type, not
                // only the matched one, marking each won when it reaches its target; e.g. a Square
                // goal with target 2 is won on its second success.
                ad.StartActionEvent += () =>
                {

                var LoCbGoal = LvInst.m_Inst.m_CbMgr.m_GoalMgr.m_LCbGoal;
                for (int i = 0; i < LoCbGoal.Count; i++)
                {
                    if (LoCbGoal[i].m_CbDesc.m_Type == CbType)
                    {
                        LoCbGoal[i].m_CbDesc.m_CrtNb++;
                        if (LoCbGoal[i].m_CbDesc.m_Nb == LoCbGoal[i].m_CbDesc.m_CrtNb)
                        {
                            LoCbGoal[i].m_State = GoalState.Won;
                        }
                    }
                }

                };

                serieAct.AddAction(new ActionWait(0.5f));
                serieAct.AddAction(ad);

                LvInst.m_Inst.m_ActMgr.Add(serieAct);

            }
        }
        else
        {
          
            if (!(_Elt is EltShapeBase))
            {
                // Non-shape elements that match nothing fire a firework at most once per second
                // each; 0 means the element was never touched.
                if (_Elt.m_LastTimeTouchedInSecond == 0 || _Elt.m_LastTimeTouchedInSecond < Time.time - 1)
                {
                    _Elt.m_LastTimeTouchedInSecond = Time.time;
                    CbFx.StartFx(rctCrt, CbFx.Visu.FireWork, Color.green, _Elt.m_NameElt, _NbElt);
                }
            }     
        }
    }

	/// <summary>
	/// True when no goal is open, including when there are no goals.
	/// </summary>
	public bool GameIsWon()
	{
		for(int i=0;i<m_LCbGoal.Count;i++)
		{
			if(m_LCbGoal[i].m_State == GoalState.Open)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Applies to every goal with the same type and target; the group is ignored.
	/// </summary>
	public void SetShowGoal(CbGoal _goal, bool _value)
	{
		for (int i = 0; i < m_LCbGoal.Count; i++ )
		{
			if (m_LCbGoal[i].m_CbDesc.m_Type == _goal.m_CbDesc.m_Type && m_LCbGoal[i].m_CbDesc.m_Nb == _goal.m_CbDesc.m_Nb)
			{
				m_LShowGoal[i] = _value;
			}
		}
	}
		
	/// <summary>
	/// True only when every goal is visible; an empty list gives true.
	/// </summary>
	public bool AreGoalsVisible()
	{
		for (int i = 0; i < m_LShowGoal.Count; i++)
		{
			if (!m_LShowGoal[i])
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Non-Length goals shift right by _CrtIndex slots, defaulting to the reached count, i.e. the
	/// next unfilled slot; e.g. rect x 100, spacing 120, two reached gives 340.
	/// </summary>
	public Rect GetGoalTargetRect(int _GoalIndex, int _CrtIndex = -1)
	{
		CbGoal cbGoal = m_LCbGoal[_GoalIndex];
		Rect rctGoalTarget = m_LRectCbGoal[_GoalIndex];
		

		if(m_LCbGoal[_GoalIndex].m_CbDesc.m_Type != CbType.Length)
		{
			if(_CrtIndex<0){_CrtIndex = cbGoal.m_CbDesc.m_CrtNb;}
			rctGoalTarget.x += _CrtIndex * m_GoalItemWidthSpacing;
		}
		return rctGoalTarget;

	}

	public Vector2 GetGoalTargetPos(int _GoalIndex, int _CrtIndex = -1)
	{
		return GetGoalTargetRect(_GoalIndex, _CrtIndex).GetPosition();
    }
		
    /// <summary>
    /// Walks the visible goals slot by slot, using one slot for Length and m_Nb slots otherwise,
    /// picking each slot's texture and its rect offset by the slot spacing.
    /// </summary>
    public void Draw()
    {
        int iGoalCount = m_LCbGoal.Count;
        for (int i = 0; i < iGoalCount; i++)
        {
            if (m_LShowGoal[i])
            {
                CbDescriptor desc = m_LCbGoal[i].m_CbDesc;
                CbGoal goal = m_LCbGoal[i];

                Texture2D tex = null;
                int iNbForSingleElt = m_LCbGoal[i].m_CbDesc.m_Nb;
                if (m_LCbGoal[i].m_CbDesc.m_Type == CbType.Length)
                {
                    iNbForSingleElt = 1;
                }
                for (int iCas = 0; iCas < iNbForSingleElt; iCas++)
                {
                    // Slots at or past the reached count take the grey texture.
                    if (goal.m_CbDesc.m_CrtNb <= iCas)
                    {
                        tex = m_DCbTypeTexGrey[desc.m_Type];
                    }

                    if (desc.m_Type == CbType.Length)
                    {
                        // Length textures depend on the target count, e.g. m_Nb 3 loads
                        // "Skin/ShapesHead/but/Cerise3", read from Resources on every call.
                        tex = (Texture2D)Resources.Load(ImageNameFromType(CbType.Length, string.Empty, desc.m_Nb));
                    }

                    if (tex != null)
                    {
                        Rect rctCrt = m_LRectCbGoal[i];
                        rctCrt.x = rctCrt.x + iCas * m_GoalItemWidthSpacing;
                    }
                }
            }
        }
    }

}
