/*
 * Highlights a list of elements for context and keeps the highlight looping until the action is
 * ended or aborted. DefineActionFromElt turns each shape, circle, line or cargo line into a
 * highlight action and spawns particle effects. It also registers extra actions with the level's
 * action manager. The per-element actions run in parallel inside a one-step series. Update_LL
 * rebuilds and restarts the series each time it finishes. EndAction and Abort both remove the
 * particles and fade the circle mesh, but only EndAction restores the marked segments.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionContext : ActionBase {
	public bool m_DoAction;

	private ActionSerie m_ActS;
	public List<EltBase>	m_LElt;
	private GameObject m_CircleMesh;
	private GameObject m_ParticleCircle;
	public static GameObject PrefabCircle = null;
		
	private List<EltBase> m_LEltFeeCloclo;
	private List<GameObject> m_ParticleLine;
	public static GameObject PrefabLine;

	public ActionContext(List<EltBase> _LElt) {
		m_LEltFeeCloclo = new List<EltBase>();
		m_LElt = _LElt; 
		Init();
	}

	/// <summary>
	/// Init returns false and aborts this action when no element produces an action. The
	/// constructor calls it, and Update_LL calls it again after each pass.
	/// </summary>
	public bool Init() {
		m_ActS = new ActionSerie();
		ActionBase ActB = DefineActionFromElt(m_LElt); 
		if (ActB != null) {
			m_DoAction = true;
			m_ActS.AddAction(ActB);
			m_ActS.StartAction();
		} else {
			m_DoAction = false;
			Abort();
			return false;
		}
		return true;
	}

	override public void StartAction() {
		if (m_DoAction == true && m_ActS != null)
			m_ActS.StartAction();
	}
			
	public void SetParticleOnCircle(EltCircle circle) {
		if (PrefabCircle == null) {
			PrefabCircle = Resources.Load<GameObject>("Skin/ShapesHead/SelectionCercle");
		}
		m_ParticleCircle = GameObject.Instantiate(PrefabCircle) as GameObject;
		m_ParticleCircle.GetComponent<ParticleSystem>().startSpeed *= GUIUtil.m_ZoomFactor;
		m_ParticleCircle.GetComponent<ParticleSystem>().startSize *= GUIUtil.m_ZoomFactor;
		m_ParticleCircle.transform.position = GUIUtil.V2RealToV3Cam (circle.m_Center);
		float averagescale;
		averagescale = circle.m_Radius * GUIUtil.m_ZoomFactor;
		// The radius in screen units is divided by 40, then scaled by the aspect ratio times 0.75.
		// A radius of 40 at zoom 1 on a 16:9 screen gives about 1.33.
		averagescale /= (40); // size of pic
		averagescale *= ((float)Screen.width/(float)Screen.height) * 0.75f;
		m_ParticleCircle.transform.localScale = new Vector3(averagescale, averagescale, averagescale);
		m_ParticleCircle.transform.parent = GameObject.Find("Shapes").transform;
	}

	public void SetParticlesOnShapes(EltShapeBase _Shape) {
		if (PrefabLine == null) {
			PrefabLine = Resources.Load<GameObject>("Skin/ShapesHead/SelectionLigne");
		}
		List<Vector2> pLpnt = _Shape.GetPntShape();
		if (m_ParticleLine == null)
			m_ParticleLine = new List<GameObject>();
		// With fewer than two points there are no edges, so no line particles are made.
		if(pLpnt.Count < 2) 
			return;
		for (int i = 0; i < pLpnt.Count; i++) {
			// The wrapped index joins the last point to the first, closing the outline. Three
			// points give edges 0-1, 1-2 and 2-0, each with one particle at its midpoint.
			Vector2 Offset =pLpnt[i] - pLpnt[(i + 1) % pLpnt.Count];
			Vector2 Position = (pLpnt[i] + pLpnt[(i + 1) % pLpnt.Count]) / 2;
			// The Y difference is negated before Atan2, so the Z rotation is the edge angle with Y
			// flipped.
			float rotation = Mathf.Atan2(-Offset.y, Offset.x) * Mathf.Rad2Deg;
			m_ParticleLine.Add(GameObject.Instantiate(PrefabLine) as GameObject);
			m_ParticleLine[m_ParticleLine.Count - 1].transform.position = GUIUtil.V2RealToV3Cam(Position);
			float averagescale;
			// The scale is proportional to edge length, so an 80-unit edge at zoom 1 gets scale 2.
			averagescale = Offset.magnitude * GUIUtil.m_ZoomFactor;
			averagescale /= (40); // size of pic
			Vector3 vectorrotation = new Vector3(0, 0, rotation);
			m_ParticleLine[m_ParticleLine.Count - 1].transform.localScale = new Vector3(averagescale, averagescale, averagescale);
			m_ParticleLine[m_ParticleLine.Count - 1].transform.localRotation = Quaternion.Euler(vectorrotation);
			m_ParticleLine[m_ParticleLine.Count - 1].transform.parent = GameObject.Find ("Shapes").transform;
		}
	}
				
	ActionBase DefineActionFromElt(List<EltBase> _LElt) {
		int IdActuel = 0;
		ActionParallel ActPara = new ActionParallel();
            		
		for (int i = 0; i < _LElt.Count; i++) {
			ActionBase ActB = null; 
			// A shape bounces and is highlighted at the same time. Its segments are marked
			// Contextible and widened, and they are remembered so EndAction can reset them.
			if (_LElt[i] is EltShapeBase) {
				EltCharacterMgr.Inst.ShowCharacterOnTop(_LElt[i]);
				ActionParallel ActaPara = new ActionParallel();
				ActaPara.AddAction(new ActionShapeBoing(_LElt[i] as EltShapeBase));
				ActaPara.AddAction(new ActionHighLightElt2(_LElt[i] as EltShapeBase));
				ActB = ActaPara;
				List<EltLineSegment> lp = (_LElt[i] as EltShapeBase).GetListSegment();
				for (int j = 0; j < lp.Count; j++) {
					lp[j].SetState (EltBase.State.Contextible, true);
					lp[j].m_SkinBase.SetWidth(ActionHighLightElt2.m_WidthContextible);
					m_LEltFeeCloclo.Add(lp[j]);
				}
				SetParticlesOnShapes (_LElt[i] as EltShapeBase);
			} else if (_LElt[i] is EltCircle || _LElt[i] is EltLineBase || _LElt[i] is EltCargoLine) {
				ActB = new ActionHighLightElt2(_LElt[i]); 
				if (_LElt[i] is EltCircle) {
					// Only the first circle gets a mesh, particles and the eye and particle
					// actions. Because m_CircleMesh stays set, later passes of Init do not
					// recreate them.
					if (m_CircleMesh == null) {
						m_CircleMesh = CbInputCircleSnake.CreateCircleMesh((Vector3)(_LElt[i] as EltCircle).m_Center, (_LElt[i] as EltCircle).m_Radius, _LElt[i].m_HSV);
						SetParticleOnCircle(_LElt[i] as EltCircle);
						LvInst.m_Inst.m_ActMgr.Add(new ActionEyesCircle(_LElt[i] as EltCircle));
						LvInst.m_Inst.m_ActMgr.Add(new ActionParticleAroundCircle(_LElt[i] as EltCircle));
					}
				}
				if (_LElt[i] is EltCargoLine) {
					// A cargo line gets its particle action only when it is the sole element in
					// the list.
					if (_LElt.Count == 1) {
						LvInst.m_Inst.m_ActMgr.Add(new ActionParticleOnLine(_LElt[i] as EltCargoLine));
					}
				}
			}
			if (ActB != null) {
				ActPara.AddAction(ActB);
				IdActuel++;
			}
		}
		// Null is returned when no element matched any of the handled types.
		return (IdActuel > 0) ? ActPara : null;
	}
            
	override public bool Update_LL() {
		// When the series finishes, the line particles are destroyed and Init builds them anew,
		// which restarts the highlight.
		m_DoAction = m_ActS.Update_LL();
		if (!m_DoAction) {
			if (m_ParticleLine != null) {
				for (int i = 0; i < m_ParticleLine.Count; i++) {
					Object.Destroy (m_ParticleLine[i]);
				}
				m_ParticleLine.Clear();
			}
			if (Init ()) {
				StartAction ();
			} else {
				return false;
			}
		}
		return true;
	}

	override public void EndAction() {
		if (m_CircleMesh != null) {
			LvInst.m_Inst.m_ActMgr.Add (new ActionHSVAlphaFadeOut(m_CircleMesh));
			Object.Destroy (m_ParticleCircle);
		}
		if (m_ParticleLine != null) {
			for (int i = 0; i < m_ParticleLine.Count; i++) {
				Object.Destroy (m_ParticleLine[i]);
			}
			m_ParticleLine.Clear();
			m_ParticleLine = null;
		}
		if (m_LEltFeeCloclo != null) {

			for(int i =0;i< m_LEltFeeCloclo.Count;i++) {
				m_LEltFeeCloclo[i].SetState(EltBase.State.Constructed, true);
				// Width is 10 divided by the zoom factor, with zoom values below 1 treated as 1.
				// Zoom 2 gives 5 and zoom 0.5 gives 10.
				m_LEltFeeCloclo[i].m_SkinBase.SetWidth(10.0f / Mathf.Max(1.0f, GUIUtil.m_ZoomFactor));
				m_LEltFeeCloclo[i].m_SkinBase.SetColorA (0.25f);
			}
		}
	}

	override public void Abort() {
		if (m_CircleMesh != null) {
			LvInst.m_Inst.m_ActMgr.Add (new ActionHSVAlphaFadeOut(m_CircleMesh));
			Object.Destroy (m_ParticleCircle);
		}
		if (m_ParticleLine != null) {
			for (int i = 0; i < m_ParticleLine.Count; i++) {
				Object.Destroy (m_ParticleLine[i]);
			}
			m_ParticleLine.Clear();
			m_ParticleLine = null;
		}
		m_ActS.Abort();
		base.Abort ();
	}
}
