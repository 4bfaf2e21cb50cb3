/*
 * Base for polygon shapes built from a point list, which look up the length, angle, segment and
 * macaron elements the level's graph manager already holds on the shape's sides and corners.
 * SetContextHSV uses those lists to pick a group ID, taking the group that occurs most often in
 * the deciding list. CreateMaterial then builds the skin material and m_Material from the HSV it
 * returns. ComputeSnapeArea sizes a square centre rectangle from the first corner's distances,
 * centres it on the gravity centre and replaces the point list. GetShapeName maps a concrete shape
 * class to a localized display name.
 */
using System.Collections.Generic;
using UnityEngine;

public class EltShapeBase : EltArea
{
    /// <summary>
    /// Square area around the shape's centre, sized and placed by ComputeSnapeArea.
    /// </summary>
    protected Rect m_RctCenter = new Rect(0, 0, 0, 0);

    protected Texture2D m_TextCenterBase;
    protected Rect m_RctFace = new Rect(0, 0, 0, 0);
    protected Texture2D m_FaceTex;

    protected Material m_Material;

    /// <summary>
    /// Left at zero size here, and the quad subclass reads a zero-size rect as not yet computed.
    /// </summary>
    public Rect m_RctCollision = new Rect(0, 0, 0, 0);

    public EltShapeBase()
    {

    }

    public EltShapeBase(List<Vector2> _LPnt, State _State)
        : base(_LPnt, _State)
    {
        // Appends the given points to m_LPnt after the base constructor has run.
        m_LPnt.AddRange(_LPnt);

    }
    public EltShapeBase(Vector2 _P1, Vector2 _P2, Vector2 _P3, State _State)
        : base(_P1, _P2, _P3, _State)
    {
    }

    public EltShapeBase(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
        : base(_P1, _P2, _P3, _P4, _State)
    {

    }

    public Material GetMaterial()
    {
        return this.m_Material;
    }

    public Rect GetFaceRct()
    {
        return this.m_RctFace;
    }

    /// <summary>
    /// Creates an empty instance and copies this one's state into it; each subclass overrides this
    /// so the clone keeps its concrete type.
    /// </summary>
    public override EltBase Clone()
    {
        EltShapeBase _Elt = new EltShapeBase();
        _Elt.Copy(this);
        return _Elt;
    }

    public Rect GetRctFace()
    {
        return m_RctFace;
    }

    /// <summary>
    /// Needs at least four points, since indexes 0 to 3 are read. The side is half the shortest
    /// distance from point 0 to points 1, 2 and 3. For a square of side 2 the distances are 2, 2.83
    /// and 2, so the side is 1. The point list is then replaced by what EltFunc.TriPntFromShape
    /// returns for this shape.
    /// </summary>
    public virtual void ComputeSnapeArea()
    {

        var _width = Mathf.Min(
                       Vector2.Distance(m_LPnt[0], m_LPnt[1]),
                       Vector2.Distance(m_LPnt[0], m_LPnt[2]),
                        Vector2.Distance(m_LPnt[0], m_LPnt[3])) / 2;
        m_RctCenter.height = _width;
        m_RctCenter.width = _width;

        // The size is set first so that the rect being centred already has its final width and
        // height.
        m_RctCenter = GeometryUtil.SyncRectCenter(m_RctCenter, EltFunc.ComputeGravityCenter(m_LPnt));
        this.m_LPnt = EltFunc.TriPntFromShape(this);
    }

    /// <summary>
    /// Counts how often each group ID occurs and returns the first ID to reach the highest count,
    /// so ties go to the group that got there first. For groups [3,5,5,3], group 5 reaches 2 first
    /// and wins. An empty list returns -1.
    /// </summary>
    public int GetMostRecurentGroup(List<EltBase> LLength)
    {

        int GroupID = -1;
        Dictionary<int, int> LquantityGroup = new Dictionary<int, int>();
        int _MaxGroup = 0;
        for (int i = 0; i < LLength.Count; i++)
        {

            if (!LquantityGroup.ContainsKey(LLength[i].m_GroupID))
            {
                LquantityGroup[LLength[i].m_GroupID] = 1;
            }
            else
            {
                LquantityGroup[LLength[i].m_GroupID]++;
            }

            if (LquantityGroup[LLength[i].m_GroupID] > _MaxGroup)
            {
                GroupID = LLength[i].m_GroupID;
                _MaxGroup = LquantityGroup[LLength[i].m_GroupID];
            }
        }
        return GroupID;
    }


    /// <summary>
    /// Macarons win when their count is at least that of both other lists. Otherwise angles win
    /// when lengths are not more numerous, and lengths win in the remaining case. For example, 2
    /// lengths, 2 angles and 1 macaron picks from the angles. With no related elements, a fresh
    /// group is taken only while m_GroupID is still -1. Returns m_HSV as it stands after these
    /// calls.
    /// </summary>
    public HSV SetContextHSV()
    {
        List<EltBase> LLength = this.GetListLength();
        List<EltBase> LAngle = this.GetListAngle();
        List<EltBase> LMac = this.GetListMacaron();

        if (LLength.Count != 0 || LAngle.Count != 0 || LMac.Count != 0)
        {

            if (LMac.Count >= LLength.Count
                && LMac.Count >= LAngle.Count
            )
            {
                this.SetGroupID(this.GetMostRecurentGroup(LMac));
            }
            else if (LLength.Count <= LAngle.Count)
            {
                this.SetGroupID(this.GetMostRecurentGroup(LAngle));
            }
            else if (LAngle.Count <= LLength.Count)
            {
                this.SetGroupID(this.GetMostRecurentGroup(LLength));
            }


            // If setting the chosen group left m_HSV unset, the shape falls back to a newly
            // available group.
            if (m_HSV == null)
            {
                SetGroupID(LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup());
            }
        }
        else if (m_GroupID == -1)
        {

            SetGroupID(LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup());
        }
        return m_HSV;
    }

    /// <summary>
    /// The skin gets a material built from the HSV with the generic shape texture. m_Material is
    /// created only once, and SetContextHSV is called a second time when the first call returned
    /// null.
    /// </summary>
    public void CreateMaterial()
    {

        HSV _ColHSV = this.SetContextHSV();
        if (_ColHSV != null)
        {
            Material _Mat = null;
            _Mat = _ColHSV.CreateHSVMaterial();
            _Mat.mainTexture = Resources.Load<Texture2D>("Skin/Night/Shape_Generique");

            this.m_SkinBase.SetMaterial(_Mat);
        }

        if (m_Material == null)
        {
            var _colHsv = _ColHSV;
            if (_ColHSV == null)
                _colHsv = this.SetContextHSV();

            m_Material = _colHsv.CreateHSVMaterial();
        }
    }

    /// <summary>
    /// Builds a temporary EltLength for each consecutive point pair and keeps only the ones the
    /// graph manager already holds. The closing edge is added only with more than two points,
    /// because with two points it would repeat the single edge.
    /// </summary>
    public List<EltBase> GetListLength()
    {

        List<EltBase> _LRes = new List<EltBase>();



        for (int i = 0; i < m_LPnt.Count - 1; i++)
        {
            EltLength _Length = new EltLength(m_LPnt[i], m_LPnt[i + 1], EltBase.State.Constructed, false);
            EltBase _Found = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_Length, true);
            if (_Found != null)
                _LRes.Add(_Found);
        }

        if (m_LPnt.Count > 2)
        {
            EltLength _Length = new EltLength(m_LPnt[m_LPnt.Count - 1], m_LPnt[0], EltBase.State.Constructed, false);
            EltBase _Found = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExistAndGetElt(_Length, true);
            if (_Found != null)
                _LRes.Add(_Found);
        }
        return _LRes;

    }


    /// <summary>
    /// Uses the modulo to wrap the last point back to the first, and asks the length manager
    /// directly for each side. With two points both directions are checked.
    /// </summary>
    public List<EltBase> GetListLengthOnBorder()
    {

        List<EltBase> _LLength = new List<EltBase>();
        for (int i = 0; i < m_LPnt.Count; i++)
        {
            EltLength _Seg = LvInst.m_Inst.m_ELtGraphMgr.m_EltLengthMgr.FindSegmentLength(m_LPnt[i], m_LPnt[(i + 1) % m_LPnt.Count]);
            if (_Seg != null)
                _LLength.Add(_Seg);
        }

        return _LLength;
    }

    /// <summary>
    /// Works on a copy of m_LPnt. Each side lookup can return several lines, and every one is cast
    /// to EltLineSegment and kept. The closing side is checked from two points up, so with two
    /// points the same side is queried in both directions.
    /// </summary>
    public List<EltLineSegment> GetListSegment()
    {

        List<Vector2> LPntShape = new List<Vector2>();
        LPntShape.AddRange(m_LPnt);
        List<EltLineSegment> _LRes = new List<EltLineSegment>();

        if (LPntShape.Count == 0)
        {
            Debug.LogWarning("m_SkinBase.GetLPntShape() call is returning an empty list!");
            return _LRes;
        }

        for (int i = 0; i < LPntShape.Count - 1; i++)
        {
            EltLineSegment _Length = new EltLineSegment(LPntShape[i], LPntShape[i + 1], EltBase.State.Constructed);
            List<EltLineBase> _LFound = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltLineAlreadyExistAndGetEltLine(_Length);
            if (_LFound != null)
            {
                for (int _Idx = 0; _Idx < _LFound.Count; ++_Idx)
                {
                    _LRes.Add((EltLineSegment)_LFound[_Idx]);
                }
            }
        }
        if (LPntShape.Count >= 2)
        {
            EltLineSegment _Length = new EltLineSegment(LPntShape[LPntShape.Count - 1], LPntShape[0], EltBase.State.Constructed);
            List<EltLineBase> _LFound = LvInst.m_Inst.m_ELtGraphMgr.FindIfEltLineAlreadyExistAndGetEltLine(_Length);
            if (_LFound != null)
            {
                for (int _Idx = 0; _Idx < _LFound.Count; ++_Idx)
                {
                    _LRes.Add((EltLineSegment)_LFound[_Idx]);
                }
            }
        }

        return _LRes;
    }
    /// <summary>
    /// Reads the skin's outline points rather than m_LPnt, and wraps each in a new EltPoint instead
    /// of looking up existing ones.
    /// </summary>
    public List<EltBase> GetListPoint()
    {
        List<Vector2> LPntShape = this.m_SkinBase.GetLPntShape();
        List<EltBase> _LRes = new List<EltBase>();


        for (int i = 0; i < LPntShape.Count; i++)
        {
            _LRes.Add(new EltPoint(LPntShape[i], EltBase.State.Constructed));
        }

        return _LRes;

    }

    /// <summary>
    /// Turns the outline into a closed loop of lines and concatenates the macarons the macaron
    /// manager finds on each line, without removing repeats.
    /// </summary>
    public List<EltBase> GetListMacaron()
    {

        List<EltBase> _LRes = new List<EltBase>();

        List<EltMacaron> _LMac = new List<EltMacaron>();
        List<EltLine> _LEltLine = new List<EltLine>();

        List<Vector2> LPntShape = new List<Vector2>();
        LPntShape.AddRange(this.m_LPnt);


        for (int i = 0; i < LPntShape.Count - 1; i++)
        {
            _LEltLine.Add(new EltLine(LPntShape[i], LPntShape[i + 1], EltBase.State.Constructed));
        }
        _LEltLine.Add(new EltLine(LPntShape[LPntShape.Count - 1], LPntShape[0], EltBase.State.Constructed));

        for (int i = 0; i < _LEltLine.Count; i++)
        {
            _LMac.AddRange(LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetLMacOnLine(_LEltLine[i]));
        }
        for (int i = 0; i < _LMac.Count; i++)
        {
            _LRes.Add(_LMac[i]);
        }

        return _LRes;


    }

    /// <summary>
    /// For each vertex, asks the graph manager for the angle formed with its two neighbours. Adding
    /// Count before the modulo keeps the index non-negative: with 4 points, i=0 gives neighbours 3
    /// and 1.
    /// </summary>
    public List<EltBase> GetListAngle()
    {

        List<EltBase> _LRes = new List<EltBase>();


        for (int i = 0; i < m_LPnt.Count; i++)
        {
            int _PrevInd = (m_LPnt.Count + i - 1) % m_LPnt.Count;
            int _PostInd = (m_LPnt.Count + i + 1) % m_LPnt.Count;
            EltAngleBase _Angle = LvInst.GetGraphMgr().GetAngle(m_LPnt[i], m_LPnt[_PrevInd], m_LPnt[_PostInd]);
            if (_Angle != null)
                _LRes.Add(_Angle);
        }

        return _LRes;

    }

    /// <summary>
    /// Every position snaps to the shape's middle point.
    /// </summary>
    public override Vector2 Snap(Vector2 _pos)
    {

        return this.m_Middle;
    }


    /// <summary>
    /// Default accepts any shape; the subclasses override it to require particular elements.
    /// </summary>
    public virtual bool AllMyPropertiesArePresent()
    {


        return true;
    }
	
	/// <summary>
	/// Picks the text key from the runtime class name; any type not listed here leaves the key
	/// empty.
	/// </summary>
	public static string GetShapeName(EltBase _elt)
    {

        string _NameRes = string.Empty;
        switch (_elt.GetType().Name)
        {

            case "EltShapeQuadBase":
                _NameRes = "Shape.Quad";
                break;

            case "EltShapeQuadDiamond":

                _NameRes = "Shape.Loz";
                break;

            case "EltShapeQuadParallelogram":

                _NameRes = "Shape.Parra";
                break;

            case "EltShapeQuadRect":

                _NameRes = "Shape.Rect";
                break;

            case "EltShapeQuadSquare":

                _NameRes = "Shape.Sqr";
                break;

            case "EltShapeQuadTrapeze":
                _NameRes = "Shape.Trap";
                break;

            case "EltShapeTriBase":
                _NameRes = "Shape.Tri";
                break;

            case "EltShapeTriEquil":
                _NameRes = "Shape.TriEquil";
                break;

            case "EltShapeTriIso":

                _NameRes = "Shape.TriIso";
                break;

            case "EltShapeTriRect":

                _NameRes = "Shape.TriRct";
                break;
        }
        return TextMgr.Get(_NameRes);
    }

}
