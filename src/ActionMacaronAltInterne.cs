/*
 * Animates the two macarons that two lines share, while a parallelogram mesh spanning the two
 * lines' cargo lines is shown. Each macaron moves out to a point 100 units beyond its angle point,
 * on the side away from where it sits, and then back. StartAction does anything only when exactly
 * two such macarons are found; otherwise m_DoAction stays false and the first Update_LL ends the
 * action. Each macaron also gets its own highlight action on the level's action manager. Collision
 * drawing is turned off during the move, and EndAction turns it back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionMacaronAltInterne : ActionBase
{
	private bool	m_DoAction;
	
	private EltLineBase	m_Line1;
	private EltLineBase	m_Line2;
	
	private EltMacaron	m_Mac1;
	private EltMacaron	m_Mac2;
	
	private ActionSerie	m_ActS;
	
	private GameObject	m_MeshPara;
	
	private Vector2	m_PntAngle1	= Vector2.zero;
	private Vector2	m_PntAngle2	= Vector2.zero;
	
	private Vector2	m_StartPos1	= Vector2.zero;
	private Vector2	m_StartPos2 = Vector2.zero;
	
	private Vector2	m_EndPos1 = Vector2.zero;
	private Vector2	m_EndPos2 = Vector2.zero;

	private List<Vector2>	m_LPnt = new List<Vector2>();


	public ActionMacaronAltInterne(EltLineBase _line1, EltLineBase _line2, Vector2 _pnt1, Vector2 _pnt2)
	{
		m_Line1 = _line1;
		m_Line2 = _line2;

		m_PntAngle1 = _pnt1;
		m_PntAngle2 = _pnt2;
	}
	
	public override void StartAction()
	{
		List<EltMacaron> lMac = LvInst.m_Inst.m_ELtGraphMgr.m_EltMacMgr.GetSameMacFromLines(new EltLineBase[] {m_Line1, m_Line2});
		if (lMac != null && lMac.Count == 2)
		{
			m_DoAction = true;
			m_Mac1 = lMac[0];
			m_Mac2 = lMac[1];
			LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron(m_Mac1));
			LvInst.m_Inst.m_ActMgr.Add(new ActionHighlightMacaron(m_Mac2));
			
			m_StartPos1 = m_Mac1.m_Pnt;
			m_StartPos2 = m_Mac2.m_Pnt;
			// The normalized (macaron − angle) vector times −100 points from the macaron back
			// through the angle point. For example, with the angle point at (0,0) and the macaron
			// at (50,0), the end position is (-100,0).
			m_EndPos1 = m_PntAngle1 + (m_Mac1.m_Pnt - m_PntAngle1).normalized * -100f;
			m_EndPos2 = m_PntAngle2 + (m_Mac2.m_Pnt - m_PntAngle2).normalized * -100f;

			// Anim des 2 macarons
			ActionSerie	ActSMac1 = new ActionSerie();
			// Out and back each take 0.5 s with a cubic ease in-out, so each macaron is back where
			// it started after 1 s.
			ActionInterpolateVec	ActInt1 = new ActionInterpolateVec(InterpolateFct.Equations.CubicEaseInOut, m_StartPos1, m_EndPos1, 0.5f);
			ActInt1.m_UpdateValue += delegate() {
				m_Mac1.SetPos(ActInt1.GetValue());
			};
			ActionInterpolateVec	ActInt3 = new ActionInterpolateVec(InterpolateFct.Equations.CubicEaseInOut, m_EndPos1, m_StartPos1, 0.5f);
			ActInt3.m_UpdateValue += delegate() {
				m_Mac1.SetPos(ActInt3.GetValue());
			};
			ActSMac1.AddAction(ActInt1);
			ActSMac1.AddAction(ActInt3);
			
			
			
			ActionSerie	ActSMac2 = new ActionSerie();
			ActionInterpolateVec	ActInt2 = new ActionInterpolateVec(InterpolateFct.Equations.CubicEaseInOut, m_StartPos2, m_EndPos2, 0.5f);
			ActInt2.m_UpdateValue += delegate() {
				m_Mac2.SetPos(ActInt2.GetValue());
			};
			ActionInterpolateVec	ActInt4 = new ActionInterpolateVec(InterpolateFct.Equations.CubicEaseInOut, m_EndPos2, m_StartPos2, 0.5f);
			ActInt4.m_UpdateValue += delegate() {
				m_Mac2.SetPos(ActInt4.GetValue());
			};
			ActSMac2.AddAction(ActInt2);
			ActSMac2.AddAction(ActInt4);

			ActionParallel	ActP = new ActionParallel();
			ActP.AddAction(ActSMac1);
			ActP.AddAction(ActSMac2);

			// When a Shapes object exists, the mesh animation plays in parallel with the macaron
			// moves.
			ActionBase ActPara = ComputeMeshPara();
			if (ActPara != null)
			{
				ActP.AddAction(ActPara);
			}

			m_ActS = new ActionSerie();
			m_ActS.AddAction(ActP);
			
			m_ActS.StartAction();

			m_Mac1.m_DrawCollision = false;
			m_Mac2.m_DrawCollision = false;
		}
	}

	private ActionBase ComputeMeshPara()
	{
		EltCargoLine	cl1 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Line1.m_P1, m_Line1.GetDirection(m_Line1.m_P1));
		EltCargoLine	cl2 = LvInst.m_Inst.m_ELtGraphMgr.GetCargoLineFromPntDirection(m_Line2.m_P1, m_Line2.GetDirection(m_Line2.m_P2));

		// The two distances from cl1's first end decide the order of cl2's ends, so the four
		// corners go around the quad instead of crossing it. If cl2's first end is nearer, the
		// order is cl1 end 1, cl2 end 1, cl2 end 2, cl1 end 2.
		float	dist1 = Vector2.Distance(cl1.GetExtremPnt1(), cl2.GetExtremPnt1());
		float	dist2 = Vector2.Distance(cl1.GetExtremPnt1(), cl2.GetExtremPnt2());

		m_LPnt.Add(cl1.GetExtremPnt1());
		m_LPnt.Add((dist1 < dist2) ? cl2.GetExtremPnt1() : cl2.GetExtremPnt2());
		m_LPnt.Add((dist1 < dist2) ? cl2.GetExtremPnt2() : cl2.GetExtremPnt1());
		m_LPnt.Add(cl1.GetExtremPnt2());


		// The UVs follow the same corner order, so each quad corner maps to a corner of the
		// texture.
		List<Vector2>	LUvPara = new List<Vector2>();
		LUvPara.Add(new Vector2(0f, 0f));
		LUvPara.Add(new Vector2(0f, 1f));
		LUvPara.Add(new Vector2(1f, 1f));
		LUvPara.Add(new Vector2(1f, 0f));
		
		List<Vector3>	LPnt = new List<Vector3>();
		for (int i = 0; i < m_LPnt.Count; ++i)
		{
			LPnt.Add(m_LPnt[i].V2ToV3());
		}
		
		m_MeshPara = PolyMeshUtil.CreateMesh(LPnt, "MeshPara", LUvPara);
		m_MeshPara.layer = 11;
		
		GameObject	objMesh = GameObject.Find("Shapes");
		if (objMesh != null)
		{
			// Setting a parent keeps the mesh's world transform, so the parent's scale is set to 1
			// first to keep the child at unit scale. The zoom scale is then put back on the parent
			// and applies to both.
			objMesh.transform.localScale = new Vector3(1f, 1f, 1f);
			m_MeshPara.transform.parent = objMesh.transform;
			m_MeshPara.transform.localPosition = Vector3.zero;
			objMesh.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor, GUIUtil.m_ZoomFactor, 1f);
			
			Material mat = (Material)Resources.Load("Skin/Picmin/Fx/MatParallel");
			// A copy of the material is assigned, so the color set below affects only this mesh.
			m_MeshPara.GetComponent<Renderer>().material = (Material)MonoBehaviour.Instantiate(mat);
			
			HSV	tmpHSV = m_Mac1.m_HSV;
			// The color keeps the first macaron's hue and saturation, with value 0. The hue moves
			// 32 down when the saturation is negative and 32 up otherwise. The saturation s then
			// becomes (s + 100) × 3, so s = 20 becomes 360.
			HSV	hsv = new HSV(tmpHSV.h, tmpHSV.s, 0f);
			if (hsv.s < 0)
			{
				hsv.h -= 32;
			}
			else
			{
				hsv.h += 32;
			}
			hsv.s += 100f;
			hsv.s *= 3;
			Color col = hsv.ComputeRGB(.8f);

			m_MeshPara.GetComponent<Renderer>().material.SetColor("_Color", col);
			
			return new ActionParallelMacaron(m_MeshPara);
		}
		return null;
	}
	
	public override bool Update_LL()
	{
		if (!m_DoAction || m_ActS == null)
		{
			EndAction();
			return false;
		}
		
		m_DoAction = m_ActS.Update_LL();
		return true;
	}
	
	public override void EndAction()
	{
		// EndAction can run even when StartAction found no macarons; these null checks cover that
		// case, and the collision counter below is bumped either way.
		if (m_Mac1 != null) m_Mac1.m_DrawCollision = true;
		if (m_Mac2 != null) m_Mac2.m_DrawCollision = true;

		LvInst.m_Inst.m_ELtGraphMgr.m_CCmgr.m_ComputeCollision++;
	}
}
