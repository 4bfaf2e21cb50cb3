/*
 * Line skin with no element, driven directly by its owner. The owner gives it two end points or a
 * circle, a visibility flag and a valid or invalid look that swaps between two materials. Its
 * width depends only on the zoom, and while visible it asks for its points to be rebuilt every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinLineFeeCochette : SkinLineBase
{
    static private Material m_MatFee = null;
    static private Material m_MatFeeFat = null;

    private bool m_IsVisible;

    private List<Vector2> m_LPnt; // pour l'editeur

    public SkinLineFeeCochette() : base(null)
    {
        m_Width = 10;
        LoadTex();

        m_Material = m_MatFee;
        
        m_Color = Color.white;

        m_LPnt = new List<Vector2>();
    }

    public override List<Vector2> GetLPntShape()
    {
        // An empty list becomes two zero points, so a caller building a ribbon always gets one
        // segment.
        if (m_LPnt.Count == 0)
        {
            m_LPnt.Add(Vector2.zero);
            m_LPnt.Add(Vector2.zero);
        }

        return m_LPnt;
    }

    public override SkinBase Clone()
    {
        SkinLineFeeCochette sklb = new SkinLineFeeCochette();
        sklb.Copy(this);

        return sklb;
    }

    private void LoadTex()
    {
        // The shared static materials are reloaded on each construction, and the patch length is
        // the whole texture width.
        m_MatFee = Resources.Load("Skin/PicMin/EltLine/MatFeeClochette") as Material;
        m_MatFeeFat = Resources.Load("Skin/PicMin/EltLine/MatFeeClochetteFat") as Material;

        if (null == m_MatFee || null == m_MatFeeFat)
        {
            Debug.Log("Erreur de lecture des Material MatPicmin");
        }

        m_PatchLength = m_MatFee.mainTexture.width;
    }

    /// <summary>
    /// State is ignored here; the look changes only through SetStateValid.
    /// </summary>
    public override void SetSkinInfoFromState(EltBase.State _State)
    {       
    }

    public void SetStateValid(bool _b)
    {
        if (_b)
        {
            m_Material = m_MatFeeFat;
        }
        else
        {
            m_Material = m_MatFee;
        }
    }


    public override float GetWidth()
    {
        // Returns 10 at zoom 1 and 2.5 at zoom 4; zoom below 1 keeps 10.
        return 10 / Mathf.Max(1, GUIUtil.m_ZoomFactor);
    }

    public override int GetNbAtlasLine()
    {
        return 25;
    }

    public override bool IsVisible()
    {
        return m_IsVisible;
    }

    public override void Reset()
    {
        // After the base reset, the ribbon mesh is rebuilt from this skin.
        base.Reset();

        // Update le skin concernant le mesh généré
        ShapeMgr.Inst.CreateRibbonMeshFromSkin(this);
    }

    public void SetVisible(bool _V)
    {
        m_IsVisible = _V;
    }

    public void SetPoints(Vector2 _V1, Vector2 _V2)
    {
        m_LPnt.Clear();

        m_LPnt.Add(_V1);
        m_LPnt.Add(_V2);
    }

    public void SetPointsFromCircle(Vector2 _center, Vector2 _firstPoint)
    {
        m_LPnt.Clear();

        Vector2 tmp = Vector2.zero;
        
        Vector2 dir = _firstPoint - _center;
        // The radius is the distance to the first point, and the walk starts at that point's
        // angle. It steps one degree (PI/180) until just under a full turn, giving about 360
        // points, with the last one just short of the start.
        float startAngle = Mathf.Atan2(dir.y, dir.x);

        for (float i = 0; i < Mathf.PI * 2; i += Mathf.PI / 180)
        {            
            tmp.x = _center.x + Mathf.Cos(startAngle + i) * dir.magnitude;
            tmp.y = _center.y + Mathf.Sin(startAngle + i) * dir.magnitude;

            // Vector2 is a struct, so each Add stores its own copy of tmp.
            m_LPnt.Add(tmp);
        }
    }

    public override bool UpdateNeedRecomputeLPnt()
    {
        // Returning visibility makes SkinFxMeshBehaviour rebuild the mesh every frame while shown,
        // because a skin without an element never turns rebuilding off there.
        return m_IsVisible;
    }

    public override void Update(GameObject _GO)
    {
    }
}
