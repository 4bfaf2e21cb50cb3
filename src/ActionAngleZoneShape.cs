/*
 * Builds a one-triangle mesh from a center point and two other points, tints it from a shifted
 * copy of the given HSV, and animates the material's "_Treshold" float. The float goes from 0 to 1
 * over a third of the duration, then from 1 to 0.4 over the remaining two thirds. StartAction must
 * run first, and everything after mesh creation happens only when a "Shapes" object exists.
 * Update_LL drives the two-step series and destroys the mesh once m_DoAction is false.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionAngleZoneShape : ActionBase {
	public bool m_DoAction;
	private  Vector2 m_PntCenter = Vector2.zero;
	private Vector2 m_Pnt1 = Vector2.zero;
	private Vector2 m_Pnt2 = Vector2.zero;
	private HSV		m_HSV;
	private float	m_Duration = 1;
	
	private GameObject m_GoZone;
	
	ActionSerie m_ActS;
	ActionInterpolate m_ActInte1;
	ActionInterpolate m_ActInte2;
	
	private bool m_ActionSerieUp;

	public ActionAngleZoneShape(Vector2 _center, Vector2 _pnt1, Vector2 _pnt2, HSV _hsv, float _duration = 1) {
		m_PntCenter = _center;
		m_Pnt1 = _pnt1;
		m_Pnt2 = _pnt2;
		m_HSV = _hsv;
		m_Duration = _duration;
	}
	
	override public void StartAction() {
		GameObject GoShapes = GameObject.Find("Shapes");
		List<Vector2> lp = new List<Vector2>();
		List<Vector3> lv = new List<Vector3>();
		
		lp.Add(new Vector2(0,0));
		lp.Add(new Vector2(1,0));
		lp.Add(new Vector2(0,1));
		
		lv.Add(GUIUtil.V2ToV3(m_PntCenter));
		lv.Add(GUIUtil.V2ToV3(m_Pnt1));
		lv.Add(GUIUtil.V2ToV3(m_Pnt2));
		// The UVs pair with the vertices by index: the center maps to the UV origin and each edge
		// point to one UV axis.
		m_GoZone = PolyMeshUtil.CreateMesh(lv, "MeshZoneAngle", lp);
		m_GoZone.layer = 11;
		if (GoShapes != null) {
			// The parent's scale is set to 1 while the zone is attached and positioned, then the
			// zoom factor is reapplied, so the zone scales with the other shapes.
			GoShapes.transform.localScale = new Vector3(1,1,1);
			m_GoZone.transform.parent = GoShapes.transform;
			m_GoZone.transform.localPosition = Vector3.zero + new Vector3(0,0,25);
			GoShapes.transform.localScale = new Vector3(GUIUtil.m_ZoomFactor,GUIUtil.m_ZoomFactor ,1);
			Material ThisMaterial = (Material)Resources.Load("Skin/Picmin/Fx/MaterialSablier");
			m_GoZone.GetComponent<Renderer>().material = Object.Instantiate(ThisMaterial) as Material;
			
			// Value is forced to 0, and hue moves 32 away in the direction of the saturation's
			// sign. Saturation is offset by 100 and tripled, so s = -20 gives h - 32 and s = 240.
			HSV hsv = new HSV(m_HSV.h, m_HSV.s, 0f);
			if (hsv.s < 0f)
				hsv.h -= 32f;
			else
				hsv.h += 32f;
			
			hsv.s += 100f;
			hsv.s *= 3.0f;
			
			Color ColorINput = hsv.ComputeRGB(0.8f);
			m_GoZone.GetComponent<Renderer>().material.SetColor("_Color", ColorINput);
			
			m_ActS = new ActionSerie();
			// With the default duration of 1, the phases last about 0.33 s and 0.67 s.
			m_ActInte1 = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 1, m_Duration / 3);
			m_ActInte2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1, 0.4f, m_Duration / 3 * 2);
			
			m_ActInte1.m_UpdateValue +=()=>
			{
				if (m_GoZone != null) {
					m_GoZone.GetComponent<Renderer>().material.SetFloat("_Treshold", m_ActInte1.GetValue());
				}
			};

			m_ActInte2.m_UpdateValue +=()=>
			{
				if (m_GoZone != null) {
					m_GoZone.GetComponent<Renderer>().material.SetFloat("_Treshold", m_ActInte2.GetValue());
				}
			};

			m_ActS.AddAction(m_ActInte1);
			m_ActS.AddAction(m_ActInte2);
			
			m_ActS.StartAction();
			m_ActionSerieUp = true;
			
			m_DoAction = true;
		}
	}
		
	override public bool Update_LL () {
		// When no "Shapes" object was found, m_ActS stays null, so the first update destroys the
		// mesh and ends the action.
		if (m_DoAction == false || m_ActS == null) {
			EndAction();
			return false;
		}
		// After the series reports it is done, it is not updated again, but the zone stays at a
		// threshold of 0.4 while m_DoAction is still true.
		if (m_ActionSerieUp == true && m_ActS != null)
			m_ActionSerieUp = m_ActS.Update_LL();
		return true;
	}
	
	override public void Abort() {
		if (m_ActS != null) {
			m_ActS.Abort();
			m_ActionSerieUp = false;
			// Abort does not destroy the mesh itself; the mesh is only removed when EndAction
			// runs.
			m_DoAction = false;
		}
		base.Abort ();
	}

	override public void EndAction() {
		if (m_GoZone != null) {
			GameObject.Destroy(m_GoZone);
			m_GoZone = null;
		}
	}
}
