/*
 * Animates one shape turning into another through an ActionSerie that StartAction builds. The old
 * shape zooms down from 1.2 to its size and a colour layer fades in over it. The old texture then
 * gives way to a flat colour silhouette, which shrinks while the new one grows, and the two
 * elements are swapped in the level graph. Finally the colour fades off the new shape and a goal
 * check runs. The step delegates write shared rects, the zoom factor, draw flags and material
 * alpha, and OnGUI reads them each frame; Abort undoes the swap and the context.
 */
using UnityEngine;

public class ActionMorphingShape : ActionBase
{
	public	bool			        			m_DoAction = false;
    public EltShapeBase m_ShapeFrom;
    public EltShapeBase m_ShapeTo;
    /// <summary>
    /// Textures of the old and new shape, picked from each element's type name with the "Normal"
    /// variant.
    /// </summary>
    Texture2D m_TexOri;
    Texture2D m_TexFin;
    Material m_ShapeMat;
    Material m_ShapeMatTo;
    public bool m_RestoreShapeFrom = true;
    public bool m_Morphing = false;

    Rect m_StartShapeRect = new Rect(0, 0, 0, 0);

    Rect m_EndShapeRect = new Rect(0, 0, 0, 0);

    /// <summary>
    /// Loaded shared material; each constructor replaces it with its own instance, so the alpha and
    /// colour set by this action do not touch the loaded asset.
    /// </summary>
    Material m_ColorMat = (Material)(Resources.Load("Std/Shader/ColorShadMat"));

    
    /// <summary>
    /// Draw flags read by OnGUI and flipped by the step delegates: m_DrawBase covers the old shape,
    /// and m_DrawNewUnColored adds the new shape's own material under its colour layer.
    /// </summary>
    bool m_DrawBase = false;
    bool m_DrawNewUnColored = false;
    Rect m_RctShapeFrom = new Rect(0, 0, 0, 0);
    Rect m_RctShapeTo = new Rect(0, 0, 0, 0);


    bool m_DrawOri = true;
    bool m_DrawNew = true;

    /// <summary>
    /// Last step of the series, kept so EndGoalIfNecessary can start it directly; m_ActionGoalDone
    /// records that it has run.
    /// </summary>
    ActionDelegate m_ActionGoal;
    bool m_ActionGoalDone = false;


    ActionSerie m_ActS = new ActionSerie();
    /// <summary>
    /// Size multiplier for the old shape; the constructors set it to 1.2 and the first step brings
    /// it to 1.0.
    /// </summary>
    float m_ZoomStartFactor = 1.0f;

    Color m_ShapeCol = Color.white;

    

	public ActionMorphingShape(EltShapeBase _shapeFrom , EltShapeBase _shapeTo)
    {
        m_ShapeFrom = _shapeFrom;
        m_ShapeTo = _shapeTo;


        ChangeShapeFromTex(m_ShapeFrom);
        ChangeShapeToTex(m_ShapeTo);
        

        m_ColorMat = GameObject.Instantiate(m_ColorMat) as Material;
        m_ColorMat.color = Color.white;
        // Alpha starts at 0 so the colour layer stays invisible until the fade-in step.
        m_ColorMat.SetFloat("_Alpha", 0);

        m_ShapeMat = m_ShapeFrom.GetMaterial();
        m_ShapeMatTo = m_ShapeTo.GetMaterial();

        m_ZoomStartFactor = 1.2f;
	}

    public ActionMorphingShape(EltShapeBase _shapeFrom, EltShapeBase _shapeTo , Color _Col)
    {
        m_ShapeFrom = _shapeFrom;
        m_ShapeTo = _shapeTo;


        ChangeShapeFromTex(m_ShapeFrom);
        ChangeShapeToTex(m_ShapeTo);
        

        m_ColorMat = GameObject.Instantiate(m_ColorMat) as Material;
        // Same as the other constructor, except the colour layer takes _Col instead of white.
        m_ColorMat.color = _Col;
        m_ColorMat.SetFloat("_Alpha", 0);

        m_ShapeMat = m_ShapeFrom.GetMaterial();
        m_ShapeMatTo = m_ShapeTo.GetMaterial();


        m_ZoomStartFactor = 1.2f;
    }

    public void ChangeShapeToTex(EltShapeBase _shape)
    {
        // The material is read after CreateMaterial, so m_ShapeMatTo holds the one just made.
        m_TexFin = Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbTypeFromEltName(_shape.GetType().Name), "Normal")) as Texture2D;
        m_ShapeTo = _shape;
        CbMgr.m_Inst.m_ContextMgr.InitNewContext(m_ShapeTo);
        m_ShapeTo.CreateMaterial();
        m_ShapeMatTo = m_ShapeTo.GetMaterial();
    }

    public void ChangeShapeFromTex(EltShapeBase _shape)
    {
        // Only swaps the texture and the reference; m_ShapeMat is set by the constructors.
        m_TexOri = Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbTypeFromEltName(_shape.GetType().Name), "Normal")) as Texture2D;
        m_ShapeFrom = _shape;
    }

    
    public override void StartAction()
    {
        CbMgr.m_Inst.m_ContextMgr.InitNewContext(m_ShapeTo);
        m_Morphing = true;
        m_DrawBase = true;
        m_DrawNew = false;
        m_DoAction = true;

        m_StartShapeRect = m_ShapeFrom.GetRctFace();

        m_EndShapeRect = GeometryUtil.ZoomRect(m_StartShapeRect, 0.1f);

        m_RctShapeFrom = m_StartShapeRect;
        m_RctShapeTo = m_EndShapeRect;

        m_ActS = new ActionSerie();

        #region Zoom
        // Starts from the current m_ZoomStartFactor, which is 1.2 on a first run; OnGUI shows the
        // colour layer over the old shape only once this reaches 1.0.
        ActionInterpolate ActInte0 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_ZoomStartFactor, 1.0f ,0.25f);
        ActInte0.m_UpdateValue += delegate() 
        { 
            m_ZoomStartFactor = ActInte0.GetValue();
        }; 
        #endregion Zoom


        #region FadeInTheColor
        ActionInterpolate ActInte = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f, 1.0f ,0.35f);
        ActInte.m_UpdateValue += delegate() 
        { 
            m_ColorMat.SetFloat("_Alpha", ActInte.GetValue());
        }; 
        #endregion FadeInTheColor

        #region WhiteToColor
        ActionDelegate ActD = new ActionDelegate();
        // From here the old texture is no longer drawn, so only the full-alpha colour layer
        // remains in its place and the shape reads as a silhouette.
        ActD.StartActionEvent += delegate()
        {
            m_DrawOri = false;
            m_ShapeFrom.m_DrawCharacter = false;
        };
        #endregion WhiteToColor

        #region RemoveShapeFrom
        // Old shape scales from 1.0 to 0.5 of its start size about the same center; e.g. a
        // 100-wide rect centered at x 50 becomes 50 wide with x 25 at value 0.5.
        ActionInterpolate ActInte2 = new ActionInterpolate(InterpolateFct.Equations.QuartEaseIn, 1.0f, 0.5f, 0.5f);
        ActInte2.m_UpdateValue += delegate()
        {
            
            m_RctShapeFrom.width = (m_StartShapeRect.width * ActInte2.GetValue());
            m_RctShapeFrom.height = (m_StartShapeRect.height * ActInte2.GetValue());
            m_RctShapeFrom.x = m_StartShapeRect.center.x - (m_RctShapeFrom.width / 2);
            m_RctShapeFrom.y = m_StartShapeRect.center.y - (m_RctShapeFrom.height / 2);
        };
        #endregion RemoveShapeFrom

        #region SmallerShapeToDisplay
        // New shape grows from 0.5 to 1.0 of the old shape's start size on the same center; its
        // updates switch m_DrawNew on, so the new shape appears only once this step runs.
        ActionInterpolate ActInte3 = new ActionInterpolate(InterpolateFct.Equations.QuartEaseInOut, 0.5f, 1.0f, 0.5f);
        ActInte3.m_UpdateValue += delegate()
        {
            m_DrawNew = true;
            m_RctShapeTo.width = (m_StartShapeRect.width * ActInte3.GetValue());
            m_RctShapeTo.height = (m_StartShapeRect.height * ActInte3.GetValue());
            m_RctShapeTo.x = m_StartShapeRect.center.x - (m_RctShapeTo.width / 2);
            m_RctShapeTo.y = m_StartShapeRect.center.y - (m_RctShapeTo.height / 2);
        };
        #endregion SmallerShapeToDisplay

        #region ParallelMerge
        ActionParallel ActP = new ActionParallel();
        ActP.AddAction(ActInte2);
        ActP.AddAction(ActInte3);
        #endregion ParallelMerge

        #region ActualChange
        ActionDelegate ActD2 = new ActionDelegate();
        // Swaps the elements in the level graph after both size steps and stops drawing the old
        // shape.
        ActD2.StartActionEvent += delegate()
        {
            LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_ShapeFrom);
            LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_ShapeTo);
            m_DrawBase = false;
        };
        #endregion ActualChange
        #region ColorToWhite
        ActionInterpolate ActInte4 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1f, 0f, 0.35f);
        ActInte4.m_UpdateValue += delegate()
        {
            // The new shape's own material is drawn under the colour layer while the colour alpha
            // falls from 1 to 0, revealing it.
            m_DrawNewUnColored = true;
            m_ColorMat.SetFloat("_Alpha", ActInte4.GetValue());
        };
        #endregion ColorToWhite

        #region GoalEnd
        m_ActionGoal = new ActionDelegate();
        m_ActionGoalDone = false;
        // Checks the goal for the new shape and clears both draw flags; the done flag makes a
        // later EndGoalIfNecessary do nothing.
        m_ActionGoal.StartActionEvent += delegate()
        {
            CbMgr.m_Inst.m_GoalMgr.CheckCompleteGoalAuto(m_ShapeTo);
            m_DrawBase = false;
            m_DrawNew = false;
            m_ActionGoalDone = true;
        };
        #endregion GoalEnd 


        #region Merge
        m_ActS.AddAction(ActInte0);
        m_ActS.AddAction(ActInte);
        m_ActS.AddAction(ActD);
        m_ActS.AddAction(ActP);
        m_ActS.AddAction(ActD2);
        m_ActS.AddAction(ActInte4);
        m_ActS.AddAction(m_ActionGoal);
	    m_ActS.StartAction();
        #endregion Merge



        // The old element stops drawing itself because OnGUI now draws its texture; its skin
        // effect object is hidden when present.
        m_ShapeFrom.m_DrawElt = false;
        if (m_ShapeFrom.m_SkinBase.m_SkinFxMeshBehaviour != null && m_ShapeFrom.m_SkinBase.m_SkinFxMeshBehaviour.gameObject != null)
        {
            m_ShapeFrom.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.SetActive(false);
        }

        GOMusicMgr.PlayClip2D("Sounds/Gameplay/ShapeEvolution");
    }

    public void EndGoalIfNecessary()
    {
        if (m_ActionGoal != null && !m_ActionGoalDone)
        {
            m_ActionGoal.StartAction();
        }
    }
    

	public override bool Update_LL()
	{
        // On the frame the series reports false, EndAction runs and this returns false.
        m_DoAction = m_ActS.Update_LL();

        if (!m_DoAction)
        {
            EndAction();
            return false;
        }
        return true;
	}


    public override void Abort()
    {
        base.Abort();
        m_ActS.RemoveAllAction();
         // Restores visibility, removes the new shape if the swap already added it, then re-adds
         // the old shape only if it is missing. RemoveElt drops every shape on the same points, so
         // the new shape goes before the old one comes back.
         if (m_RestoreShapeFrom)
         {
             m_ShapeFrom.m_DrawCharacter = true;
             m_ShapeFrom.m_DrawElt = true;
             if (LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(m_ShapeTo))
             {
                 LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_ShapeTo);
             }
             if (!LvInst.m_Inst.m_ELtGraphMgr.FindIfEltAlreadyExist(m_ShapeFrom))
             {
                 LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_ShapeFrom);
             }
         }

        // Cancels the current context, which StartAction had set to the new shape.
        CbMgr.m_Inst.m_ContextMgr.CancelCurrentContext();
    }

    public override void EndAction()
    {
        m_Morphing = false;
        m_ShapeTo.m_DrawCharacter = true;

        // If the current context holds one shape covering the same points as the new shape, the
        // context is rebuilt around the new shape itself.
        if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1)
        {
            if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase)
            {
                EltShapeBase tmp = (EltShapeBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];
                if (EltFunc.IsSameArea(tmp.m_LPnt, m_ShapeTo.m_LPnt))
                {
                    CbMgr.m_Inst.m_ContextMgr.InitNewContext(m_ShapeTo);
                }
            }
        }
        
    }

    public override bool OnGUI()
	{
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }
        // The new shape is drawn first, so the old one is painted over it while they overlap.
        if (m_DrawNew )
        {
            if (m_DrawNewUnColored)
            {
                
                Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctShapeTo), m_TexFin, m_ShapeMatTo);
            }
            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctShapeTo), m_TexFin, m_ColorMat);
        }
        if (m_DrawBase)
        {
            if (m_DrawOri)
            {
                
                Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(GeometryUtil.ZoomRect(m_RctShapeFrom, m_ZoomStartFactor)), m_TexOri, m_ShapeMat);
                
            }
            // Exact comparison: the colour layer over the old shape waits until the zoom step has
            // set the factor to its end value 1.0.
            if (m_ZoomStartFactor == 1.0f)
            {
                Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctShapeFrom), m_TexOri, m_ColorMat);
            }
        }
        m_ActS.OnGUI();
		return true;
	}
}
