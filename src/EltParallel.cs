/*
 * Records a parallel construction: a segment S1–S2 and an outside point, the parallel through that
 * point running to Pnt + (S2 − S1). IsSamePlace matches two constructions when their two lines
 * coincide in either pairing. Draw links the segment midpoint to the point with a trimmed
 * connector and cross ticks, and Snap projects onto the S1–S2 line, returning zero when the
 * projection falls outside the segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class EltParallel : EltBase {
    public Vector2 m_S1 = new Vector2();
    public Vector2 m_S2 = new Vector2();
    public Vector2 m_Pnt = new Vector2();

    private Vector2 m_DrawP1 = new Vector2();
    private Vector2 m_DrawP2 = new Vector2();

    private Vector2 m_DrawVec = new Vector2();

    /// <summary>
    /// Sets both the trim at each connector end (half of it, 10) and the tick half-length (20).
    /// </summary>
    private float m_DrawLength = 20;

    public EltParallel() {
    }
    public EltParallel(Vector2 _PntSeg1, Vector2 _PntSeg2, Vector2 _OutSidePnt, State _State) {
        m_S1 = _PntSeg1;
        m_S2 = _PntSeg2;
        m_Pnt = _OutSidePnt;
        m_State = _State;
    }

    public override EltBase Clone() {
        EltParallel res = new EltParallel();
        res.Copy(this);
        return res;
    }

    /// <summary>
    /// This is an overload, not an override; Clone reaches it because its argument's static type is
    /// EltParallel.
    /// </summary>
    public void Copy(EltParallel _Src) {
        base.Copy(_Src);
        m_S1 = _Src.m_S1;
        m_S2 = _Src.m_S2;
        m_Pnt = _Src.m_Pnt;
    }

    /// <summary>
    /// With S1 (0,0), S2 (10,0) and Pnt (3,5), this gives (13,5).
    /// </summary>
    public Vector2 GetFourthPoint() {
        return m_Pnt + (m_S2 - m_S1);
    }

    public override bool IsSamePlace(EltBase _Src) {
        if (_Src is EltParallel) {
            EltParallel elt_Src = (EltParallel)_Src;

            bool B1 = EltFunc.AreLinesSame(m_S1, m_S2, elt_Src.m_S1, elt_Src.m_S2);
            bool B2 = EltFunc.AreLinesSame(m_Pnt, GetFourthPoint(), elt_Src.m_Pnt, elt_Src.GetFourthPoint());

            if (B1 == true && B2 == true) {
                return true;
            }

            // Second pairing: each construction's segment line lies on the other's parallel line.
            B1 = EltFunc.AreLinesSame(m_S1, m_S2, elt_Src.m_Pnt, elt_Src.GetFourthPoint());
            B2 = EltFunc.AreLinesSame(m_Pnt, GetFourthPoint(), elt_Src.m_S1, elt_Src.m_S2);

            if (B1 == true && B2 == true) {
                return true;
            }
        }

        return false;
    }

    private void ComputeDrawableData() {
        // Compute draw p1 and p2 : truncated segments to be drawn
        m_DrawP1 = (m_S1 + m_S2) * 0.5f;
        m_DrawP2 = m_Pnt;

        Vector2 dir = m_DrawP2 - m_DrawP1;
        float L = dir.magnitude;

        // Both ends are pulled inward by m_DrawLength/2 along the midpoint-to-point axis. With
        // midpoint (0,0) and Pnt (0,100), the connector runs from (0,10) to (0,90).
        Vector2 tmpP1 = m_DrawP1 + (dir / L) * (L - m_DrawLength / 2.0f);
        m_DrawP1 = m_DrawP2 - (dir / L) * (L - m_DrawLength / 2.0f);
        m_DrawP2 = tmpP1;

        // Compute a vector to draw extremities
        m_DrawVec = m_S2 - m_S1;
        // The ticks run parallel to the segment, 40 units long, centred on each trimmed end.
        m_DrawVec.Normalize();
        m_DrawVec *= m_DrawLength;
    }

    public override bool DoTouch(Vector2 _P, float _Dist) {
        // Cas 1 : la droite est touchée
        if (EltFunc.LineTouchPnt(_P, m_S1, m_S2, _Dist) == false) {
            return false;
        }
        // Cas 2 : Le point _P est le bon côté du miroir
        if (EltFunc.PntIsInsideSegmentSector(_P, m_S1, m_S2) == false) {
            return false;
        }

        return true;
    }

    public override void Draw() {
        if (!m_DrawElt) {
            return;
        }

        ComputeDrawableData();
        // The skin state must be set before GetColor so the colour matches m_State.
        m_SkinBase.SetSkinInfoFromState(m_State);

        DrawMgr.DrawSegment(m_DrawP1, m_DrawP2, 2, m_SkinBase.GetColor(), DrawMgr.AdaptMode.AdaptWidth);

        DrawMgr.DrawSegment(m_DrawP1 - m_DrawVec, m_DrawP1 + m_DrawVec, m_PntSize, m_SkinBase.GetColor(), DrawMgr.AdaptMode.AdaptWidth);
        DrawMgr.DrawSegment(m_DrawP2 - m_DrawVec, m_DrawP2 + m_DrawVec, m_PntSize, m_SkinBase.GetColor(), DrawMgr.AdaptMode.AdaptWidth);
    }

    public override EltBase Deserialize(Dictionary<string, object> _data) {
        base.Deserialize(_data);

        JSONRequest json = new JSONRequest(_data);
        m_S1 = json.DecodeType<Vector2>("m_S1", null);
        m_S2 = json.DecodeType<Vector2>("m_S2", null);
        m_Pnt = json.DecodeType<Vector2>("m_Pnt", null);

        return this;
    }

    public override Dictionary<string, object> GenerateDico() {
        Dictionary<string, object> data = base.GenerateDico();
        data.Add("m_S1", m_S1.ToJson());
        data.Add("m_S2", m_S2.ToJson());
        data.Add("m_Pnt", m_Pnt.ToJson());

        return data;
    }

    public override string Serialize() {
        string strjson = MiniJSON.Json.Serialize(GenerateDico(), true);
        return strjson;
    }

    public override Vector2 Snap(Vector2 _pos) {
        Vector2 res = new Vector2();
        Vector2 diff = new Vector2();

        res = EltFunc.PntProjectedOnLine(_pos, m_S1, m_S2);

        // Cas du retour arrière
        diff = res - m_S2;
        // Si la projection est en dehors du secteur ET si elle est en dehors du cercle de rayon elt.m
        if (diff.sqrMagnitude > (m_S2 - m_S1).sqrMagnitude) {
            // A projection more than one segment length from S2 and pointing back past S1 is
            // rejected. For S1 (0,0) and S2 (10,0), the projection (-4,0) gives diff (-14,0), and
            // 196 > 100 with a direction sum of 0.
            if ((diff.normalized + (m_S2 - m_S1).normalized).magnitude < 0.2f) {
                return Vector2.zero;
            }
        }


        // Cas dépassement : On calcul le produit scalaire entre les vecteurs s1->s2 et s2->res (point projeté)
        diff = res - m_S1;
        // This catches projections beyond S2: from the same segment, (15,0) lies 15 > 10 from S1
        // and returns zero.
        if (diff.magnitude > (m_S2 - m_S1).magnitude) {
            return Vector2.zero;
        }

        return res;
    }
}
