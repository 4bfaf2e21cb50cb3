/*
 * Loops a small hop: four 0.375-second position tweens, alternating ease-out and ease-in, go from
 * (0,0,0) through three points and back to (0,0,0), 1.5 seconds a cycle.
 */
using UnityEngine;

public class MiniShape : MonoBehaviour {

	public enum Effect {
		Generic,	
	}

	public Effect m;

	private ActionSerie s;

	private ActionMgr m_AMgr = new ActionMgr();

	private void Start() {
		Init();
	}

	public void Init() {
		if (m == Effect.Generic) {
			InitGeneric();
		}
	}

	public void InitGeneric() {
		s = new ActionSerie();
		s.AddAction(new ActionInterpolatePosition(m_AMgr, base.gameObject, new Vector3(0f, 0f, 0f), new Vector3(0.18f, 0.69f, 0f), 0.375f, InterpolateFct.Equations.QuadEaseOut, false));
		s.AddAction(new ActionInterpolatePosition(m_AMgr, base.gameObject, new Vector3(0.18f, 0.69f, 0f), new Vector3(0.5f, -0.11f, 0f), 0.375f, InterpolateFct.Equations.QuadEaseIn, false));
		s.AddAction(new ActionInterpolatePosition(m_AMgr, base.gameObject, new Vector3(0.5f, -0.11f, 0f), new Vector3(0.1f, 1.2f, 0f), 0.375f, InterpolateFct.Equations.QuadEaseOut, false));
		s.AddAction(new ActionInterpolatePosition(m_AMgr, base.gameObject, new Vector3(0.1f, 1.2f, 0f), new Vector3(0f, 0f, 0f), 0.375f, InterpolateFct.Equations.QuadEaseIn, false));
		m_AMgr.Add(s);
	}

	private void Update() {
		m_AMgr.Update();
		// A false Update_LL is taken as the end of the cycle; Init then queues a fresh series on
		// the same manager.
		if (!s.Update_LL()) {
			Init();
		}
	}
}
