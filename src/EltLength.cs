/*
 * Models a length marker between two points, drawn as a wavy ribbon whose points come from
 * GetPntShape. Its constructors take a group id from the graph manager when a level instance
 * exists, and they set the skin material. Group membership and the skin colour are what link
 * markers to each other: IsSameLength, ColorSnakes and CompareColor all rely on them. Touch, snap
 * and same-place tests treat the marker as a bounded segment. Serialization writes both endpoints
 * and the group id on top of the base dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class EltLength : EltBase
{
    public Vector2 m_P1 = new Vector2();
    public Vector2 m_P2 = new Vector2();

    /// <summary>
    /// Requests a new group from the graph manager whenever a level instance exists. Clone builds
    /// through this constructor and then overwrites the fields with Copy.
    /// </summary>
    public EltLength(bool _CreateNewColor = false)
    {
        if (LvInst.m_Inst != null)
        {
            SetGroupID(LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup());
            SetSkinColor(Color.black);
        }
    }

    /// <summary>
    /// A new group is requested only when _CreateNewColor is true, so false keeps the default group
    /// id. The segment overload below forwards its flag here unchanged.
    /// </summary>
    public EltLength(Vector2 _P1, Vector2 _P2, State _State, bool _CreateNewColor = true)
    {
        m_P1 = _P1;
        m_P2 = _P2;
        m_State = _State;
        if (LvInst.m_Inst != null)
        {
            if (_CreateNewColor)
            {
                SetGroupID(LvInst.m_Inst.m_ELtGraphMgr.GetAvailableGroup());
            }
            SetSkinColor(Color.black);
        }
    }

    public EltLength(EltLineSegment _Seg, State _State, bool _CreateNewColor = true) : this(_Seg.m_P1, _Seg.m_P2, _State, _CreateNewColor) { }

    public override EltBase Clone()
    {
        EltLength newElt = new EltLength(false); ;
        newElt.Copy(this);
        return newElt;
    }

    public override void Copy(EltBase _Src)
    {
        // Expects an EltLength source. The endpoints are Vector2 structs, so the clone gets its
        // own values.
        EltLength _SrcLength = _Src as EltLength;
        base.Copy(_SrcLength);
        m_P1 = _SrcLength.m_P1;
        m_P2 = _SrcLength.m_P2;
    }

    public override void CreateSkin()
    {
        m_SkinBase = SkinMgr.Inst.GetNewSkinLength() as SkinEltBase;
        m_SkinBase.m_Elt = this;
    }

    public override void SetSkinColor(Color _Col)
    {
        // A fresh HSV material is built on every call. Its texture depends only on m_State:
        // Contextible takes the first path and every other state takes the second.
        Material mat = m_HSV.CreateHSVMaterial();

        if (m_State == State.Contextible)
            mat.mainTexture = Resources.Load<Texture2D>("Skin/Night/snakes/gris");
        else
            mat.mainTexture = Resources.Load<Texture2D>("Skin/Night/snakes/grisRuban");
        m_SkinBase.SetMaterial(mat);
    }

    public override bool DoTouch(Vector2 _P, float _Dist)
    {
        // The touch tolerance is doubled, which gives twice the reach of a plain segment. A hit
        // must also pass the same sector test that EltLineSegment uses.
        if (!EltFunc.LineTouchPnt(_P, m_P1, m_P2, _Dist * 2 ))
        {
            return false;
        }
        return EltFunc.PntIsInsideSegmentSector(_P, m_P1, m_P2);
    }

    public override List<Vector2> GetPntShape()
    {
        List<Vector2> lPnt = new List<Vector2>();

        // Traced for a 100-unit marker: perp has length 5, nbPntOsc = ceil(100/10)+1 = 11, norDir
        // has length 5 and lengthDir = 100 - 20 = 80. That yields 2 lead points, 11 wave points
        // and 2 tail points, 15 in all.
        Vector2 dir = m_P2 - m_P1;
        Vector2 perp = EltFunc.ComputePerpendicular(dir);
        perp = perp / perp.magnitude;
        perp = perp * 5.0f;
        int nbPntOsc = Mathf.CeilToInt(dir.magnitude / 10.0f ) + 1; 
        Vector2 currentPnt;

        Vector2 norDir = dir * 0.05f;
        float lengthDir = dir.magnitude - 4.0f * norDir.magnitude;
        // nbPntOsc/15 is integer division. Up to nbPntOsc 14 (length up to 130) the divisor is 1
        // and the wave runs one full sine period. From 15 wave points on, oscillation halves and
        // two periods fit.
        float oscillation = lengthDir/((float)(nbPntOsc/15+1));

        lPnt.Add(m_P1 + norDir);
        lPnt.Add(m_P1 + norDir * 2);
            for (int i = 0; i < nbPntOsc; i++)
        {
            // Wave point i sits at fraction (i+0.5)/nbPntOsc of lengthDir past the 2*norDir inset,
            // offset sideways by 5*sin. In the 100-unit case the sine argument is i*2π/10, so i=0
            // and i=10 both land on the centre line.
            currentPnt = m_P1 + norDir* 2.0f + dir * (lengthDir) / (dir.magnitude) * ((float)i +0.5f) / ((float)nbPntOsc) + perp * Mathf.Sin((float)i * lengthDir / oscillation * Mathf.PI * 2.0f / ((float)(nbPntOsc - 1)));

            lPnt.Add(currentPnt);
        }
        lPnt.Add(m_P2 - norDir * 2);
        lPnt.Add(m_P2 - norDir);
        return lPnt;
    }

    public override void Draw()
    {
        // When drawing is disabled, this returns before the timestamp is touched, so the
        // first-time mesh setup waits until m_DrawElt is true.
        if (!m_DrawElt)
            return;
        // A zero timestamp marks the first draw. Only then are the ribbon mesh, the layer depth
        // and the material built. Later calls just refresh the timestamp.
        if (m_TimeStamp == 0.0f)
        {
            m_SkinBase.SetSkinInfoFromState(m_State);
            ShapeMgr.Inst.CreateRibbonMeshFromSkin((SkinLineBase)m_SkinBase);

            float z = LvInst.m_Inst.m_EltLayerMgr.GetDefaultLayer(this);
            (m_SkinBase as SkinEltBase).SetEltMeshLayer(z);

            SetSkinColor(Color.black); // force la mise a jour des textures
        }
        m_TimeStamp = Time.time;
    }

    public override EltBase Deserialize(Dictionary<string, object> _data)
    {
        base.Deserialize(_data);
        var request = new JSONRequest(_data);
        // Missing endpoints decode to zero, and a missing group decodes to -1, which is still
        // passed to SetGroupID.
        m_P1 = request.DecodeOptionalVector2("m_P1", Vector2.zero);
        m_P2 = request.DecodeOptionalVector2("m_P2", Vector2.zero);
        SetGroupID(request.DecodeOptionalInt("m_GroupID", -1));
        return this;
    }

    public override Dictionary<string, object> GenerateDico()
    {
        Dictionary<string, object> dico = base.GenerateDico();
        // Dictionary.Add throws if base.GenerateDico already wrote one of these keys.
        dico.Add("m_P1", VectorExtension.ToJson(m_P1));
        dico.Add("m_P2", VectorExtension.ToJson(m_P2));
        dico.Add("m_GroupID", m_GroupID);
        return dico;
    }

    public override string Serialize()
    {
        return Json.Serialize(GenerateDico(), true);
    }

    public override Vector2 Snap(Vector2 _pos)
    {
        return EltFunc.PntProjectedOnSegment(_pos, m_P1, m_P2);
    }

    public int CompareColor( Color _c1, Color _c2 )
    {
        // Compares r, then g, then b, and ignores alpha. It returns -1 when _c1 has the larger
        // channel, so a sort with this comparer puts brighter reds first. Example: r 0.8 against
        // 0.5 gives -1.
        if (_c2.r < _c1.r)
        {
            return -1;
        }
        if (_c2.r > _c1.r)
        {
            return 1;
        }
        if (_c2.g < _c1.g)
        {
            return -1;
        }
        if (_c2.g > _c1.g)
        {
            return 1;
        }
        if (_c2.b < _c1.b)
        {
            return -1;
        }
        if (_c2.b > _c1.b)
        {
            return 1;
        }
        return 0;
    } 

    public int CompareColor(EltLength _l2)
    {
        // Both markers must already have skins, because the colours are read from m_SkinBase.
        return CompareColor( (m_SkinBase as SkinBase).GetColor(), (_l2.m_SkinBase as SkinBase).GetColor() ) ;
    }

    public bool IsSameLength(EltLength _Len)
    {
        // Equal length alone is not enough: both markers must also share a group id.
        bool b = _Len.m_GroupID == m_GroupID && EltFunc.IsSameLength(GetLength(), _Len.GetLength());

        return  b;
    }

    public float GetLength()
    {
        return (m_P1 - m_P2).magnitude;
    }

    public Vector2 GetMidPos()
    {
        return (m_P1 + m_P2) / 2.0f;
    }

    public static void ColorSnakes(List<EltLength> _LSnake, int _GroupID)
    {
        // Every marker gets the same group and a rebuilt material. The colour argument is always
        // black here.
        for (int i = 0; i < _LSnake.Count; i++)
        {
            _LSnake[i].SetGroupID(_GroupID);
            _LSnake[i].SetSkinColor(Color.black);
        }
    }

    public override bool IsSamePlace(EltBase _Src)
    {
        EltLength FirstElt = (_Src as EltLength);
        if (FirstElt == null)
        {
            return false;
        }

        // Endpoints are matched with a 0.1 tolerance in either order, so reversed markers count as
        // the same place.
        if (// le point de départ de l'un est au meme endroit que le point de départ de l'autre
           (EqualUtil.AreSamePoint(m_P1, FirstElt.m_P1, 0.1f) && EqualUtil.AreSamePoint(m_P2, FirstElt.m_P2, 0.1f))
        || (EqualUtil.AreSamePoint(m_P2, FirstElt.m_P1, 0.1f) && EqualUtil.AreSamePoint(m_P1, FirstElt.m_P2, 0.1f)))
        {
            return true;
        }
        return false;
    }

    public override void ComputeCollisionMaterial()
    {
        // The base runs first, then a colour id is assigned and used as the tint of the collision
        // material, with the length mask as its texture.
        base.ComputeCollisionMaterial();

        AssignColorID();

        Color col = GetColorID();
        m_CollisionMaterial.SetColor("_Color", col);
        m_CollisionMaterial.mainTexture = (Texture2D)Resources.Load("Images/LengthCollisionMask");
    }
}
