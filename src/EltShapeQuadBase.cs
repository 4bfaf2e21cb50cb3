/*
 * Four-corner shape that loads its textures on demand. On the first Draw, while m_TimeStamp is
 * zero, it builds its mesh, material and character. After that it draws the face texture on each
 * call for as long as no character exists. Init sizes the centre area and uses it as the face
 * rectangle.
 */
using System.Collections.Generic;
using UnityEngine;

public class EltShapeQuadBase : EltShapeBase
{


    public EltShapeQuadBase()
        : base()
    {

    }
    public EltShapeQuadBase(Vector2 _P1, Vector2 _P2, Vector2 _P3, Vector2 _P4, State _State)
        : base(_P1, _P2, _P3, _P4, _State)
    {


        this.Init();

    }
    public override EltBase Clone()
    {
        EltShapeQuadBase _Elt = new EltShapeQuadBase();
        _Elt.Copy(this);
        return _Elt;
    }
    /// <summary>
    /// The face is drawn in the same rectangle that ComputeSnapeArea places at the centre.
    /// </summary>
    protected override void Init()
    {

        this.ComputeSnapeArea();
        m_RctFace = m_RctCenter;


    }
    public override void Draw()
    {


        if (m_DrawElt == false)
            return;


        if (m_TextCenterBase == null)
        {
            this.m_TextCenterBase = (Texture2D)Resources.Load("Skin/ShapesHead/InZeGame/Quadrilatere");
        }

        if (m_FaceTex == null)
        {
            this.m_FaceTex = (Texture2D)Resources.Load("Skin/ShapesHead/InZeGame/Quadrilatere");
        }

        // A zero timestamp means the shape has never been drawn. Setting it below means this setup
        // runs only once.
        if (m_TimeStamp == 0)
        {

            this.Init();

            this.m_SkinBase.SetSkinInfoFromState(m_State);
            List<Vector2> LUv = new List<Vector2>();
            // One UV per point, going around the texture's corners as the points go around the
            // outline.
            LUv.Add(new Vector2(0, 0));
            LUv.Add(new Vector2(1, 0));
            LUv.Add(new Vector2(1, 1));
            LUv.Add(new Vector2(0, 1));
            ShapeMgr.Inst.CreateShapeMeshFromSkin(m_SkinBase, GetPntShape(), LUv, m_Middle);


            this.m_SkinBase.SetEltMeshLayer(25.0f);

            if (m_FaceTex != null)
                this.CreateMaterial();

            CreateAndAddCharacter();

        }

        m_TimeStamp = Time.time;

        if (m_FaceTex != null && m_Character == null)
        {

            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctFace), m_FaceTex, m_Material);
        }


    }

    public override List<Vector2> GetPntShape()
    {
        return m_LPnt;
    }

    public override void DrawCollision(Material _mat, Color _col)
    {

        _mat.SetColor("_Color", _col);

        // The collision rect is computed on first use as the face rect scaled by 0.8.
        if (m_RctCollision.width == 0 && m_RctCollision.height == 0)
            this.m_RctCollision = GeometryUtil.ZoomRect(this.m_RctFace, 0.8f);

        if (m_FaceTex != null)
        {

            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctCollision), m_FaceTex, _mat);
        }
    }
    /// <summary>
    /// The character is centred on the face, with a radius of half the face width.
    /// </summary>
    public override EltCharacterBase CreateCharacter()
    {
        var res = new EltCharacterQuad(this);
        var _center = m_RctFace.center;
        var _radius = m_RctFace.width / 2;
        res.Init(_center, _radius);
        return res;
    }
}
