/*
 * Represents a circle given by a centre and a point on its outline, with the radius derived from
 * their distance. It supports copying, comparison by centre and radius, hit-testing against the
 * outline, and drawing through a line skin whose ribbon mesh is built on the first draw. It also
 * handles JSON serialisation, projecting points onto the circle and sampling the outline.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class EltCircle : EltBase
{
    public Vector2 m_Center=new Vector2();
    public float m_Radius;
    public Vector2 m_FirstPntOnCircle=new Vector2();


    public EltCircle() { }
	//constructeur
    public EltCircle(Vector2 _Center, Vector2 _FirstPntOnCircle,  State _State = State.Constructed)
    {
        m_Center = _Center;
        m_FirstPntOnCircle = _FirstPntOnCircle;
        // The radius is derived from the two points: centre (0,0) and point (3,4) give 5.
        m_Radius = Vector2.Distance(_Center,_FirstPntOnCircle);

        m_State = _State;
    }

    public override EltBase Clone()
    {
        EltCircle newElt = new EltCircle();
        newElt.Copy(this);
        return newElt;
    }

    public override void Copy(EltBase _Src)
    {
        // Copy expects an EltCircle. For any other type the as-cast yields null and the field
        // reads below throw.
        EltCircle eltSrc = _Src as EltCircle;
        base.Copy(eltSrc);

        m_Center = eltSrc.m_Center;
        m_Radius  = eltSrc.m_Radius;
        m_FirstPntOnCircle = eltSrc.m_FirstPntOnCircle;
    }
	
    public override void CreateSkin()
    {
        m_SkinBase = SkinMgr.Inst.GetNewSkinLine();
        m_SkinBase.m_Elt = this;
    }

    public  override bool IsSamePlace(EltBase _Src)
    {
        if (_Src is EltCircle)
        {
            EltCircle eltSrc = (EltCircle)_Src;

            if (EltFunc.IsSamePlace(eltSrc.m_Center, m_Center))
                if(EltFunc.IsSameLength(eltSrc.m_Radius, m_Radius))
                    return true;
        }
        return false;
    }

	
    public override bool DoTouch(Vector2 _P, float _Dist)
    {
		
        // A hit is any point within _Dist of the outline, on either side. With radius 5, a point 7
        // from the centre and _Dist 2, the difference is 2 ≤ 2, so it hits.
        float ptsDist = Vector2.Distance(m_Center, _P);
        float dist = Mathf.Abs(m_Radius - ptsDist);
        return (dist <= _Dist);
    }

    public override void Draw()
    {
        // A time stamp of 0 marks the first draw: the skin is set from the state and the ribbon
        // mesh is built. The assignment below then replaces the stamp with the current time.
        if (m_TimeStamp == 0)
        {
            m_SkinBase.SetSkinInfoFromState(m_State);
			ShapeMgr.Inst.CreateRibbonMeshFromSkin((SkinLineBase)m_SkinBase);
        }

        m_TimeStamp = Time.time;

        if (m_SkinBase is SkinLineBase)
            ((SkinLineBase)m_SkinBase).Draw();
    }

    public override EltBase Deserialize(Dictionary<string, System.Object> _data)
    {
        base.Deserialize(_data);

        // Only the centre and radius are read from the data; a missing m_Radius becomes 0.
        // m_FirstPntOnCircle is not read, so it keeps whatever value it already had.
        JSONRequest data = new JSONRequest(_data);
        m_Center = data.DecodeType<Vector2>("m_Center");
        m_Radius = data.OptionalFloatField("m_Radius", 0);

        return this;
    }

    public override Dictionary<string, System.Object> GenerateDico()
    {
        Dictionary<string, System.Object> m_hashtable = base.GenerateDico();

        // These keys match the ones Deserialize reads.
        m_hashtable.Add("m_Center", m_Center.ToJson());
        m_hashtable.Add("m_Radius", m_Radius);

        return m_hashtable;
    }

    public override string Serialize()
    {
        return Json.Serialize(GenerateDico(), true);
    }

    /// <summary>
    /// Projects _pos onto the circle along the ray from the centre. Vector2.Angle only returns 0 to
    /// 180 degrees, so when _pos.y is above m_Center.y the angle is mirrored to 360 minus itself,
    /// then negated. For example, with centre (0,0) and radius 2, _pos (0,-5) gives 90, becomes
    /// −90°, and yields (0,−2); _pos (0,5) gives 270, becomes −270°, and yields (0,2).
    /// </summary>
    public override Vector2 Snap(Vector2 _pos)
    {
        Vector2 pntBefore = Vector2.zero;
        Vector2 pntAfter = Vector2.zero;

        pntBefore = _pos - m_Center;
        pntBefore = pntBefore.normalized;

        float ang = Vector2.Angle(pntBefore, new Vector2(1f, 0f));
        if (_pos.y > m_Center.y)
        {
            ang += (180 - ang) * 2;
        }

        ang = -(ang * Mathf.PI / 180f);

        pntAfter.x = m_Center.x + Mathf.Cos(ang) * m_Radius;
        pntAfter.y = m_Center.y + Mathf.Sin(ang) * m_Radius;

        return pntAfter;
    }
	
	
    /// <summary>
    /// Samples the outline at one-degree steps, starting at the angle of m_FirstPntOnCircle, which
    /// gives about 360 points. Float accumulation in i decides whether a final step still falls
    /// below 2π.
    /// </summary>
    public override List<Vector2> GetPntShape()
    {
        List<Vector2> lPnt = new List<Vector2>();

        Vector2 Vec1 = Vector2.zero;


        Vector2 pptVect = m_FirstPntOnCircle - m_Center;

        float angStart = Mathf.Atan2(pptVect.y, pptVect.x);


        for (float i = 0; i < Mathf.PI * 2; i += Mathf.Deg2Rad)
        {

            // Vec1 is a struct, so each Add stores its own copy of the point.
            Vec1.x = m_Center.x + Mathf.Cos(angStart + i) * m_Radius;
            Vec1.y = m_Center.y + Mathf.Sin(angStart + i) * m_Radius;

            lPnt.Add(Vec1);
        }

        return lPnt;
    }

}
