/*
 * Eye shot of the intro cinematic. With the video feature on, Init first queues a step that runs
 * the base camera setup and plays the movie once its player reports ready; it then queues three
 * parallel timelines: after m_Duration Window is shown, the camera moves linearly from Pos1 to
 * Pos2 over m_Duration, and after the video length Window is shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shoot_Eye : Cinematic_Shoot {
	private float m_VideoDuration = 32f;

	public GameObject Eye;

	public GameObject Movie;

	public GameObject Window;

	public ActionInterpolatePosition aip;

	public ActionParallel ap;

	public override void Init() {
		if (PrefMgr.VideoFeatureEnabled()) {
			ActionDelegate a = new ActionDelegate();
			a.StartActionEvent += delegate {
				base.Init();
				Movie.GetComponent<MediaPlayerCtrl>().OnReady += delegate {
					Movie.GetComponent<MediaPlayerCtrl>().Play();
				};
			};
			m_ActionSerie.AddAction(a);
			GetComponent<AudioSource>().enabled = true;
			m_VideoDuration = 32f;
		} else {
			// With video off the wait is 0, so Window shows as soon as the parallel step starts.
			m_VideoDuration = 0f;
			Movie.SetActive(false);
			GetComponent<AudioSource>().enabled = false;
		}
		// ShowWindow reads m_VideoDuration while building, so it must be set above first.
		ap = new ActionParallel();
		ap.AddAction(this.EyeTimeLine());
		ap.AddAction(this.CameraTimeLine());
		ap.AddAction(this.ShowWindow());
		m_ActionSerie.AddAction(ap);
	}

	private ActionSerie ShowWindow() {
		ActionSerie actionSerie = new ActionSerie();
		actionSerie.AddAction(new ActionWait(m_VideoDuration));
		ActionDelegate a = new ActionDelegate();
		a.StartActionEvent += delegate {
			Window.SetActive(true);
		};
		actionSerie.AddAction(a);
		return actionSerie;
	}

	private ActionSerie EyeTimeLine() {
		ActionSerie actionSerie = new ActionSerie();
		actionSerie.AddAction(new ActionWait(m_Duration));
		ActionDelegate a = new ActionDelegate();
		a.StartActionEvent += delegate {
			Window.SetActive(true);
		};
		actionSerie.AddAction(a);
		return actionSerie;
	}

	private ActionSerie CameraTimeLine() {
		ActionSerie actionSerie = new ActionSerie();
		aip = new ActionInterpolatePosition(Cinematic_Intro.Instance.m_ActionMgr, Cinematic_Intro.Instance.m_Camera.gameObject, findPos("Pos", 1), findPos("Pos", 2), m_Duration, InterpolateFct.Equations.Linear, true);
		actionSerie.AddAction(aip);
		return actionSerie;
	}
}
