/*
 * Mesh behaviour that renders a skin as a ribbon through the FxTrail2 on the same object. SetSkin
 * binds the skin and builds the mesh at once. Each frame, Update_LL runs the base pass, stops if
 * the skin is hidden, and, once the skin has an element, decides whether rebuilding is allowed. It
 * then rebuilds the mesh whenever the skin reports changed points.
 */
using UnityEngine;

public class SkinFxMeshBehaviour : SkinMeshEltBaseBehaviour
{
    public FxTrail2 m_Trail;
    private Renderer m_Renderer;

    private bool m_Init = false;
    
    private bool m_CanRecompute = true;

    void Awake()
    {
        // Components are cached here, and SetSkin and ComputeMesh use them, so Awake must have run
        // first.
        m_Trail = GetComponent<FxTrail2>();
        m_Renderer = gameObject.GetComponent<Renderer>();
    }

    void Init()
    {
        m_Init = true;

        // Line and circle elements keep the mesh built by SetSkin and are never rebuilt per frame.
        // A skin without an element never reaches Init and stays rebuildable.
        if (m_SkinLB.m_Elt is EltLineBase || m_SkinLB.m_Elt is EltCircle)
        {
            m_CanRecompute = false;
        }
    }

    void UpdateValue()
    {
        bool visible = m_SkinLB.IsVisible();
        if (m_Renderer.enabled != visible)
        {
            m_Renderer.enabled = visible;
        }

        m_SkinLB.Update(this.gameObject);

        if (m_CanRecompute && m_SkinLB.UpdateNeedRecomputeLPnt())
        {
            ComputeMesh();
        }
    }

    public override void Update_LL()
    {
        base.Update_LL();

        if (!m_SkinLB.IsVisible())
        {
            return;
        }
       
        if (m_SkinLB != null)
        {
            // On ne peut pas faire Init dans le Awake parce que m_SkinLB n'est pas encore setté par le composant SkinMeshEltBase
            if (!m_Init && m_SkinLB.m_Elt != null)
            {
                Init();
            }

            UpdateValue();
        }
    }

    // Temp: public apres le refacto de l'editor
    public void ComputeMesh()
    {
        // Width and patch length are set before the points are passed and the ribbon is built from
        // them.
        m_Trail.m_Width = m_SkinLB.GetWidth() * m_SkinLB.GetWidthMeshFactor();
        m_Trail.m_PatchLength = m_SkinLB.GetPatchLength();

        System.Collections.Generic.List<Vector2> lpnt = m_SkinLB.GetLPntShape();
        m_Trail.SetLPnt(lpnt);

        m_Trail.CreateRibbonMesh();
    }

    public override void SetSkin(SkinEltBase _sklb)
    {
        if (_sklb != null)
        {
            // Unlike the base version, this uses the cached renderer, leaves m_ColorPrec unchanged
            // and builds the mesh straight away.
            m_SkinLB = _sklb;

            m_Renderer.enabled = m_SkinLB.IsVisible();
            m_SkinLB.m_SkinFxMeshBehaviour = this;    // temp pour l'editor

            ComputeMesh();
        }
    }
}
