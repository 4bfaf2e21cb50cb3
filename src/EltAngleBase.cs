/*
 * Angle element defined by a vertex, m_Pnt, and two side vectors, m_Seg1 and m_Seg2. Init loads a
 * texture chosen by state, sizes it through PostInit, and measures the angle and a snap radius;
 * subclasses override Init for fixed angles. Draw builds the mesh only while m_TimeStamp is 0,
 * nesting it under GameObjects for position, rotation and zoom, which SetLocalPosition and
 * SetLocalScale later reach through the parent chain. Colours are shared through a static table
 * keyed by the rounded angle. Deserialize reads the vertex, both sides and the group ID, then
 * reruns Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltAngleBase : EltBase {
    /// <summary>
    /// Shared by all angles. Draw keys it by the rounded absolute angle, so every angle of the same
    /// size gets one colour. GetHSVAngle throws if its key has not been added yet.
    /// </summary>
    static public Dictionary<int, HSV> m_AssignedColor = new Dictionary<int, HSV>();
    static public int CurrentIndexColor = 0;

    private Transform m_Transform = null;

    public Vector2 m_Pnt;
    public Vector2 m_Seg1;
    public Vector2 m_Seg2;

    public Texture2D m_Texture;
    protected float m_TexRotAngle;
    protected Rect m_TexRect;
    protected float m_TexWidth;
    protected float m_TexHeight;
    public float m_AngleValue;

    public float m_AngleFromAxe_Deg;

    public GameObject m_GO;

    //Texture Pivot Offset in local space
    protected Vector2 m_TexOffset = Vector2.zero;
    //Actual offset of the tex according to texration
    protected Vector2 m_CrtTexOffset = Vector2.zero;

    /// <summary>
    /// With ratio (0, -1), the pivot sits at x 0 and y equal to minus the scaled texture height.
    /// </summary>
    protected Vector2 m_TexPivotRatio = new Vector2(0, -1);
    protected Vector2 m_TexPivot = Vector2.zero;

    //Actual texratio
    protected float m_TexRatio = 0.4f;

    private float m_SnapRadius = 10f;

    public EltAngleBase() : base() { }

    /// <summary>
    /// The parameterless constructor does not call Init. Clone relies on Copy to run it.
    /// </summary>
    public EltAngleBase(Vector2 _Pnt, Vector2 _Seg1, Vector2 _Seg2, EltBase.State _State) {
        m_Pnt = _Pnt;
        m_Seg1 = _Seg1;
        m_Seg2 = _Seg2;
        m_State = _State;
        m_PntSize = 20;
        m_DrawElt = true;
        Init();
    }

    protected virtual void Init() {
        if (m_State == State.Contextible)
            m_Texture = Resources.Load("Skin/Night/EltAngle/gris") as Texture2D;
        else
            m_Texture = Resources.Load("Skin/Night/EltAngle/grisRuban") as Texture2D;

        m_TexOffset = Vector2.zero;

        PostInit();
        // The angle is measured from the sides here; fixed-angle subclasses overwrite it after
        // base.Init.
        m_AngleValue = MathUtil.GetAngle(m_Seg1, m_Seg2, true);

        // Perpendicular distance from the mid position to the line along the first side. It needs
        // m_TexHeight, so it must come after PostInit.
        m_SnapRadius = Vector2.Distance(GetMidPos(), EltFunc.PntProjectedOnLine(GetMidPos(), m_Pnt, m_Pnt + m_Seg1 * 10));
    }

    /// <summary>
    /// With a texture 100 high and an offset of (9, 8), this gives height 40, pivot y -40 and
    /// current offset (3.6, -3.2) after the y flip.
    /// </summary>
    protected virtual void PostInit() {
        m_TexWidth = m_Texture.width * m_TexRatio;
        m_TexHeight = m_Texture.height * m_TexRatio;

        m_TexPivot.x = m_TexWidth * m_TexPivotRatio.x;
        m_TexPivot.y = m_TexHeight * m_TexPivotRatio.y;
        m_CrtTexOffset = m_TexOffset * m_TexRatio;
        m_CrtTexOffset.y *= -1;
    }

    public override EltBase Clone() {
        EltAngleBase NewElt = new EltAngleBase();
        NewElt.Copy(this);
        return NewElt;
    }

    /// <summary>
    /// This overload is picked when the argument's static type is EltAngleBase, as in Clone. It
    /// reruns Init, so the texture and derived values are rebuilt from the copied sides.
    /// </summary>
    public void Copy(EltAngleBase _Src) {
        base.Copy(_Src);
        m_Pnt = _Src.m_Pnt;
        m_Seg1 = _Src.m_Seg1;
        m_Seg2 = _Src.m_Seg2;
        Init();
    }

    /// <summary>
    /// The vertices must lie within 0.1 of each other. The sides may match in either order, so an
    /// angle with its sides swapped counts as the same place.
    /// </summary>
    public override bool IsSamePlace(EltBase _Src) {
        if (_Src is EltAngleBase) {
            EltAngleBase srcAngle = (EltAngleBase)_Src;
            if (!EqualUtil.AreSamePoint(srcAngle.m_Pnt, m_Pnt, 0.1f))
                return false;
            if (EltFunc.IsSameDirection(srcAngle.m_Seg1, m_Seg1) && EltFunc.IsSameDirection(srcAngle.m_Seg2, m_Seg2))
                return true;
            if (EltFunc.IsSameDirection(srcAngle.m_Seg2, m_Seg1) && EltFunc.IsSameDirection(srcAngle.m_Seg1, m_Seg2))
                return true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// The sum of the two unit vectors is not normalised: its length is 2 when the sides coincide
    /// and 0 when they are opposite.
    /// </summary>
    public Vector2 GetBissecDir() {
        Vector2 BissecDir = m_Seg1.normalized + m_Seg2.normalized;
        return BissecDir;
    }

    protected Vector2 GetVisiblePnt() {
        Vector2 setteDirection = m_Seg1 / m_Seg1.magnitude;
        Vector2 uchipDirection = m_Seg2 / m_Seg2.magnitude;

        Vector2 BissecDir = setteDirection + uchipDirection;

        // As a side effect this sets m_PntSize to 50. For sides (1,0) and (0,1), the point lands
        // at m_Pnt + (100, 100).
        m_PntSize = 50;

        BissecDir *= 2 * m_PntSize;

        return m_Pnt + BissecDir;
    }

    /// <summary>
    /// Hit-testing uses that offset visible point, not the vertex.
    /// </summary>
    public override bool DoTouch(Vector2 _P, float _Dist) {
        if (Vector2.Distance(_P, GetVisiblePnt()) <= _Dist)
            return true;
        return false;
    }

    public bool LineIsAlongOneSide(Vector2 _P1, Vector2 _P2) {
        if (EltFunc.AreLinesSame(m_Pnt, m_Pnt + m_Seg1, _P1, _P2))
            return true;
        if (EltFunc.AreLinesSame(m_Pnt, m_Pnt + m_Seg2, _P1, _P2))
            return true;
        return false;
    }

    /// <summary>
    /// For example, -29.6 becomes 30.
    /// </summary>
    private int SimplifyAngle(float _a) {
        return Mathf.RoundToInt(Mathf.Abs(_a));
    }

    public Material GetGroupMaterial(int _groupID) {
        Material returnMaterial;

        if (m_AssignedColor.ContainsKey(_groupID)) {
            HSV hsv = m_AssignedColor[_groupID];
            returnMaterial = HSV.CreateHSVMaterial(hsv.h, hsv.s, 0);
        }
        else {
            // A new group takes the next of 9 colours in turn, so the tenth new group reuses the
            // first. A fresh material is created on every call.
            HSV hsv = ColorMgr.GetColorHSV((ColorMgr.ColorEnumHSV)CurrentIndexColor);
            CurrentIndexColor++;
            CurrentIndexColor %= 9;
            m_AssignedColor.Add(_groupID, hsv);
            returnMaterial = HSV.CreateHSVMaterial(hsv.h, hsv.s, 0);
        }

        return returnMaterial;
    }

    public HSV GetHSVAngle() {
        return m_AssignedColor[SimplifyAngle(m_AngleValue)];
    }

    public override void CreateSkin() {
        m_SkinBase = SkinMgr.Inst.GetNewSkinAngle();
        m_SkinBase.m_Elt = this;
    }

    public override void Draw() {
        if (m_DrawElt == false)
            return;

        if (m_TimeStamp == 0) {
            m_SkinBase.SetSkinInfoFromState(m_State);
            Material myMat = GetGroupMaterial(SimplifyAngle(m_AngleValue));
            m_HSV.h = myMat.GetFloat("_DecalHue");
            m_HSV.s = myMat.GetFloat("_DecalChroma");
            myMat.mainTexture = m_Texture;
            m_SkinBase.SetMaterial(myMat);

            // The mesh is built at m_Pnt, then re-parented below and reset to the local origin.
            m_GO = ShapeMgr.Inst.CreateShapeMeshFromSkin(m_SkinBase, m_SkinBase.GetLPntShape(), GetLUV(), m_Pnt);

            if (m_GO != null) {
                // The hierarchy is EltGO (position) → AngleRot (rotation) → RotForAndScale (zoom
                // scale) → mesh. SetLocalPosition relies on this depth through
                // parent.parent.parent, and SetLocalScale relies on it through parent.
                GameObject EltGO = new GameObject(m_GO.name);
                EltGO.transform.parent = m_GO.transform.parent;
                EltGO.transform.localPosition = GUIUtil.V2ToV3(m_Pnt);
                EltGO.transform.localScale = new Vector3(1, 1, 1);
                EltGO.transform.localEulerAngles = new Vector3(0f, 0f, 0f);


                GameObject RotAngle = new GameObject("AngleRot");
                RotAngle.transform.parent = EltGO.transform;
                RotAngle.transform.localPosition = new Vector3(0f, 0f, 0f);
                RotAngle.transform.localScale = new Vector3(1, 1, 1);
                // m_AngleFromAxe_Deg is only set in GetPntShape.
                RotAngle.transform.localEulerAngles = new Vector3(0f, 0f, m_AngleFromAxe_Deg);

                float currentZoom = LvInst.m_Inst.m_Pto.m_ZoomAngle;
                GameObject EltRot = new GameObject("RotForAndScale");
                EltRot.transform.parent = RotAngle.transform;
                EltRot.transform.localPosition = new Vector3(0f, 0f, 0f);
                EltRot.transform.localScale = new Vector3(currentZoom, currentZoom, currentZoom);
                EltRot.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                m_GO.transform.parent = EltRot.transform;
                m_GO.transform.localPosition = new Vector3(0, 0, 0f);
                m_GO.transform.localScale = new Vector3(1, 1, 1);
                m_GO.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                m_Transform = m_GO.transform;
                float defLayer = LvInst.m_Inst.m_EltLayerMgr.GetDefaultLayer(this);
                m_SkinBase.SetEltMeshLayer(defLayer);
                m_SkinBase.SetSkinInfoFromState(m_State);
            }
        }
        m_TimeStamp = Time.time;
    }

    public void SetLocalScale(Vector3 _Scale, Vector3 _Direction) {
        if (m_Transform == null || m_Transform.parent == null)
            return;
        bool shouldChangeUp = true;
        // If the direction matches the first side's direction, taken with y flipped as in
        // GetPntShape, no rotation is applied. Otherwise the mesh is turned by the angle and the
        // scale node by its opposite, so the non-uniform scale acts along turned axes while the
        // two rotations cancel.
        if (EqualUtil.AreSameDirection(_Direction, new Vector2(Mathf.Cos(-m_AngleFromAxe_Deg * Mathf.Deg2Rad), Mathf.Sin(-m_AngleFromAxe_Deg * Mathf.Deg2Rad)), 0.001f))
            shouldChangeUp = false;
        if (shouldChangeUp)
            m_Transform.localEulerAngles = new Vector3(0f, 0f, m_AngleValue);
        // The level zoom factor is reapplied so the scale set in Draw is kept.
        m_Transform.parent.localScale = _Scale * LvInst.m_Inst.m_Pto.m_ZoomAngle;
        if (shouldChangeUp)
            m_Transform.parent.localEulerAngles = new Vector3(0f, 0f, -m_AngleValue);
    }

    public void SetLocalPosition(Vector3 _Pos) {
        // m_Pnt is updated even before any mesh exists.
        m_Pnt = _Pos;
        if (m_Transform == null)
            return;
        m_Transform.parent.parent.parent.localPosition = GUIUtil.V2ToV3(_Pos);
    }

    public override EltBase Deserialize(Dictionary<string, object> _data) {
        base.Deserialize(_data);

        JSONRequest Data = new JSONRequest(_data);

        m_Pnt = Data.DecodeType<Vector2>("m_Pnt", null);
        m_Seg1 = Data.DecodeType<Vector2>("m_Seg1", null);
        m_Seg2 = Data.DecodeType<Vector2>("m_Seg2", null);

        // The group ID is optional in the data and defaults to -1.
        SetGroupID(Data.DecodeOptionalInt("m_GroupID", -1));

        // Init runs after the fields are loaded, so the texture, angle and snap radius follow the
        // stored sides.
        Init();

        return this;
    }

    public override Dictionary<string, object> GenerateDico() {
        Dictionary<string, object> Dico = base.GenerateDico();

        // These keys mirror those read in Deserialize.
        Dico.Add("m_Pnt", m_Pnt.ToJson());
        Dico.Add("m_Seg1", m_Seg1.ToJson());
        Dico.Add("m_Seg2", m_Seg2.ToJson());
        Dico.Add("m_GroupID", m_GroupID);

        return Dico;
    }

    public override string Serialize() {
        return MiniJSON.Json.Serialize(GenerateDico(), true);
    }

    public Vector2 GetMidPos() {
        Vector2 MidPos = (m_Seg1.normalized + m_Seg2.normalized).normalized;
        // The point lies along the normalised bisector, a third of the scaled texture height from
        // the vertex.
        return m_Pnt + MidPos * m_TexHeight / 3;
    }

    /// <summary>
    /// Moves _pos onto a circle of radius m_SnapRadius around the mid position, keeping its
    /// direction. For example, with the mid position at (0,0), radius 10 and _pos at (0,5), the
    /// unsigned angle 90 becomes 270 because the point is above, then -270°, giving (0, 10).
    /// </summary>
    public override Vector2 Snap(Vector2 _pos) {
        Vector2 AnglePos = GetMidPos();
        Vector2 FinalPos = Vector2.zero;
        FinalPos = _pos - AnglePos;
        FinalPos = FinalPos.normalized;
        float Angle = Vector2.Angle(FinalPos, new Vector2(1, 0));

        if (_pos.y > AnglePos.y) {
            Angle += (180 - Angle) * 2;
        }

        Angle = -(Angle * Mathf.PI) / 180;

        FinalPos.x = AnglePos.x + Mathf.Cos(Angle) * m_SnapRadius;
        FinalPos.y = AnglePos.y + Mathf.Sin(Angle) * m_SnapRadius;
        return FinalPos;
    }

    public override List<Vector2> GetPntShape() {
        List<Vector2> LPntShape = new List<Vector2>();

        float radius = 70;

        LPntShape.Add(m_Pnt);

        float AngleSeg1 = Mathf.Atan2(m_Seg1.y, m_Seg1.x);
        float AngleSeg2 = Mathf.Atan2(m_Seg2.y, m_Seg2.x);

        for (int i = 0; i <= 10; ++i) {
            // The fan starts on the x-axis, not on the first side; the AngleRot node supplies the
            // orientation. LerpAngle takes the shorter way round, so the span is at most 180°.
            float angle = Mathf.LerpAngle(0, (AngleSeg2 - AngleSeg1) * Mathf.Rad2Deg, (float)i / 10f) * Mathf.Deg2Rad;
            LPntShape.Add(m_Pnt + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius);
        }

        // y is negated here to match the transform rotation used in Draw and SetLocalScale.
        m_AngleFromAxe_Deg = Mathf.Atan2(-m_Seg1.y, m_Seg1.x) * Mathf.Rad2Deg;

        return LPntShape;
    }

    /// <summary>
    /// There are 12 UVs, the origin plus 11 points on a quarter circle, matching the vertex plus 11
    /// arc points in GetPntShape. The texture's quarter disc is therefore stretched onto the fan
    /// whatever the actual angle.
    /// </summary>
    private List<Vector2> GetLUV() {
        List<Vector2> LUV = new List<Vector2>();

        LUV.Add(new Vector2(0, 0));

        for (int i = 0; i <= 10; ++i) {
            LUV.Add(new Vector2(Mathf.Cos((Mathf.PI / 2f) * (float)i / 10f), Mathf.Sin((Mathf.PI / 2f) * (float)i / 10f)));
        }

        return LUV;
    }

    public override void DrawCollision(Material _mat, Color _col) { }

    /// <summary>
    /// The collision material takes this element's colour ID and uses an angle-shaped mask texture.
    /// </summary>
    public override void ComputeCollisionMaterial() {
        base.ComputeCollisionMaterial();
        AssignColorID();
        Color materialColor = GetColorID();
        m_CollisionMaterial.SetColor("_Color", materialColor);
        m_CollisionMaterial.mainTexture = (Texture2D)(Resources.Load("Images/AngleCollisionMask"));
    }
}
