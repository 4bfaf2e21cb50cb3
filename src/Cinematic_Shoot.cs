/*
 * Base for intro cinematic shots: Init moves the shared cinematic camera to child Pos1 and sets
 * its orthographic size, and subclasses queue their steps on m_ActionSerie.
 */
using UnityEngine;

public class Cinematic_Shoot : MonoBehaviour {
	public ActionSerie m_ActionSerie = new ActionSerie();

	public float OrthoSize = 15f;

	private GameObject Fade;

	public float m_Duration;

	public virtual void Init() {
		Cinematic_Intro.Instance.m_Camera.transform.position = base.transform.Find("Pos1").transform.position;
		Fade = GameObject.Find("Fade");
		Cinematic_Intro.Instance.m_Camera.orthographicSize = OrthoSize;
	}

	public void addFadeIn() {
		Color from = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		Color to = new Color(0.5f, 0.5f, 0.5f, 0f);
		// Fade is only looked up in Init, so Init must run before this; alpha goes from 0.5 to 0
		// over 2 seconds.
		ActionInterpolateTintColor fadeIn = new ActionInterpolateTintColor(Cinematic_Intro.Instance.m_ActionMgr, Fade, from, to, 2f, InterpolateFct.Equations.Linear);
		m_ActionSerie.AddAction(fadeIn);
	}

	public Vector3 findPos(string Obj, int i) {
		return base.transform.Find(Obj + i).position;
	}
}
