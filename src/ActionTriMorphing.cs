/*
 * Swaps one triangle shape for another through a texture animation run as one series. The
 * material's _Alpha goes from 0 to 1, the old triangle's character is hidden, the old texture
 * shrinks to half size while the new one grows from half to full, the graph manager replaces the
 * old element with the new, _Alpha returns to 0, and the goal check runs. OnGUI draws both
 * textures into m_RctTriB and m_RctTriI through that material. EndAction moves a single selected
 * shape of equal area to the new triangle, and EndGoalIfNecessary lets a caller run the goal check
 * if the series never reached it.
 */
using UnityEngine;

public class ActionTriMorphing : ActionBase {

	public bool m_DoAction = false;

	public EltShapeTriBase m_TriB;//base
	public EltShapeTriBase m_TriI;//interpolate
	Texture2D m_TexOri;
	Texture2D m_TexFin;
	public bool m_Morphing = false;

	Rect m_StartTriRect = new Rect(0, 0, 0, 0);
	Rect m_EndTriRect = new Rect(0, 0, 0, 0);

	Material m_ColorMat=null;

	Rect m_RctTriB = new Rect(0, 0, 0, 0);
	Rect m_RctTriI = new Rect(0, 0, 0, 0);
	bool m_DrawBase=false;
	bool m_DrawNew = true;

	ActionSerie m_ActS = new ActionSerie();
	ActionDelegate m_ActionGoal = null;
	bool m_ActionGoalDone = false;
	public ActionTriMorphing(EltShapeTriBase _trifrom, EltShapeTriBase _triTo)
	{
		m_TriB = _trifrom;
		m_TriI = _triTo;

		ChangeTriBTex(m_TriB);
		ChangeTriITex(m_TriI);

        m_ColorMat = Resources.Load<Material>("Std/Shader/ColorShadMat");
        
        // The instantiated copy lets this action change color and _Alpha without altering the
        // loaded material asset.
        m_ColorMat = GameObject.Instantiate(m_ColorMat);
		m_ColorMat.color = Color.white;
		m_ColorMat.SetFloat("_Alpha", 0);
	}

	public void ChangeTriITex(EltShapeTriBase _tri)
	{

        
        
        
        // The type test is exact, so a subclass of either matched type leaves m_TexFin unchanged.
        if (_tri.GetType() == typeof(EltShapeTriIso))
			m_TexFin = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.TriIso, "Normal", 1));
        else if(_tri.GetType() == typeof(EltShapeTriEquil))
            m_TexFin = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.TriEquil, "Normal", 1));
		m_TriI = _tri;
	}
	public void ChangeTriBTex(EltShapeTriBase _tri)
	{

		// Only EltShapeTriIso and a plain EltShapeTriBase pick a texture; any other type keeps the
		// previous m_TexOri, which is null at construction.
		if (_tri.GetType() == typeof(EltShapeTriIso))
			m_TexOri = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.TriIso, "Normal", 1));
        else if(_tri.GetType() == typeof(EltShapeTriBase))
			m_TexOri = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(CbGoalMgr.CbType.Tri, "Normal", 1));
		m_TriB = _tri;
	}

	public override void StartAction()
	{
		m_Morphing = true;
		m_DrawBase = true;
		// The new texture stays hidden until the growth tween first updates.
		m_DrawNew = false;

		m_DoAction = true;
		m_StartTriRect = m_TriB.GetRctFace();
		m_EndTriRect = GeometryUtil.ZoomRect(m_StartTriRect, 0.1f);

		m_RctTriB = m_StartTriRect;
		m_RctTriI = m_EndTriRect;

        m_ActS = new ActionSerie();

		//on fait disparaitre le triangle pour que le nouveau apparaisse
		ActionInterpolate ActInte = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 1, 0.3f);
		ActInte.m_UpdateValue += delegate ()
		{
            
            m_ColorMat.SetFloat("_Alpha", ActInte.GetValue());
		};

		ActionDelegate ActD0 = new ActionDelegate();
		ActD0.StartActionEvent += delegate ()
		{
			m_TriB.m_DrawCharacter = false;
		};

		// on reduit le triangle pour faire place au nouveau

		ActionInterpolate ActInte2 = new ActionInterpolate(InterpolateFct.Equations.QuartEaseIn, 1, 0.5f, 0.45f);
		ActInte2.m_UpdateValue += delegate ()
		{
			// Scales about the face centre: at 0.5 a 100x80 face becomes 50x40 around the same
			// centre.
			m_RctTriB.width = m_StartTriRect.width * ActInte2.GetValue();
			m_RctTriB.height = m_StartTriRect.height * ActInte2.GetValue();

			m_RctTriB.x = m_StartTriRect.center.x - m_RctTriB.width / 2;
			m_RctTriB.y = m_StartTriRect.center.y - m_RctTriB.height / 2;
		};

		//on agrandit le nouveau triangle
		ActionInterpolate ActInte3 = new ActionInterpolate(InterpolateFct.Equations.QuartEaseInOut, 0.5f, 1, 0.45f);
		ActInte3.m_UpdateValue += delegate ()
		{
			m_DrawNew = true;

			// Sizes come from the old face, so the new triangle grows to the old triangle's size,
			// not its own.
			m_RctTriI.width = m_StartTriRect.width * ActInte3.GetValue();
			m_RctTriI.height = m_StartTriRect.height * ActInte3.GetValue();

			m_RctTriI.x = m_StartTriRect.center.x - m_RctTriI.width / 2;
			m_RctTriI.y = m_StartTriRect.center.y - m_RctTriI.height / 2;
		};

		ActionParallel ActP = new ActionParallel();
		ActP.AddAction(ActInte2);
		ActP.AddAction(ActInte3);

		ActionDelegate ActD = new ActionDelegate();
		ActD.StartActionEvent += delegate ()
		{
			
			//mise a jour du graphe mecanique
			LvInst.m_Inst.m_ELtGraphMgr.RemoveElt(m_TriB, false);
			LvInst.m_Inst.m_ELtGraphMgr.AddElt(m_TriI);

			//on fait en sorte que l'ancien ne s'affiche plus
			m_DrawBase = false;
			m_DrawNew = true;
		};

		//on fait réaparaitre le nouveau triangle
		ActionInterpolate ActInte4 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1, 0, 0.3f);
		ActInte4.m_UpdateValue += delegate ()
		{
			m_ColorMat.SetFloat("_Alpha", ActInte4.GetValue());
		};
		m_ActionGoal = new ActionDelegate();
		m_ActionGoalDone = false;
		// m_ActionGoalDone stops EndGoalIfNecessary from running the check a second time.
		m_ActionGoal.StartActionEvent += delegate ()
		{
			
			CbMgr.m_Inst.m_GoalMgr.CheckCompleteGoalAuto(m_TriI);


			m_DrawBase = false;

			m_ActionGoalDone = true;

		};
		m_ActS.AddAction(ActInte);
		m_ActS.AddAction(ActD0);
		m_ActS.AddAction(ActP);
		m_ActS.AddAction(ActD);
		m_ActS.AddAction(ActInte4);
		m_ActS.AddAction(m_ActionGoal);
		
        

		m_ActS.StartAction();

		// The old triangle's effect mesh is hidden as soon as the series starts.
		m_TriB.m_SkinBase.m_SkinFxMeshBehaviour.gameObject.SetActive(false);
		
		
    }

	public void EndGoalIfNecessary()
	{
		// Runs the goal step directly, outside the series, only when it was created and has not
		// run yet.
		if (m_ActionGoal != null && !m_ActionGoalDone)
		{
			m_ActionGoal.StartAction();
		}
	}

	public override bool Update_LL()
	{
		// The new triangle's character is suppressed on every frame of the animation, and
		// EndAction restores it.
		m_TriI.m_DrawCharacter = false;

		m_DoAction = m_ActS.Update_LL();

		if (m_DoAction == false)
		{
			EndAction();
			return false;
		}
		

		return true;
	}
	public override void EndAction()
	{

		m_Morphing = false;
		m_TriI.m_DrawCharacter = true;

		// The selection moves only when it holds exactly one element, that element is a shape, and
		// its area matches the new triangle.
		if (CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext.Count == 1 && CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0] is EltShapeBase)
		{
			EltShapeBase _shape = (EltShapeBase)CbMgr.m_Inst.m_ContextMgr.m_LEltCurrentContext[0];

			if (EltFunc.IsSameArea(_shape.m_LPnt, m_TriI.m_LPnt))
			{
				//le morphing a mené a une selection de meme aire:on change la selection

				CbMgr.m_Inst.m_ContextMgr.InitNewContext(m_TriI);
			}
		}

		
	}

	public override bool OnGUI()
	{




		m_TriI.m_DrawCharacter = false;
		// The new texture is drawn first, so the old one lies on top while both show.
		if (m_DrawNew)
			Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctTriI), m_TexFin,m_ColorMat);
		if (m_DrawBase)
		{
			Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctTriB), m_TexOri,m_ColorMat);
		}

		m_ActS.OnGUI();

		return true;
	}

}
