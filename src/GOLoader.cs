/*
 * Runs a scene change behind a fade. LoadLevel stores the target in ScLoading.ToLoad and plays the
 * fade-in animation, and Update waits for that animation to stop before switching to the ScLoading
 * scene. StartFadeOut plays the closing animation while Update fades the shield's tint. The static
 * m_IsLoading flag is set at fade-in and cleared only when the fade-out animation ends, and
 * LoadLevel ignores calls in between.
 */
using UnityEngine;

public class GOLoader : MonoBehaviour {

	public Camera m_Cam;
	public bool m_IsFadingIn;
	public bool m_IsFadingOut;
	public bool m_FadeFinish;
	public GameObject m_Bouclier;
	public static bool m_IsLoading = false;
	private float m_ScStartV;
	string m_LevelToLoad = string.Empty;

	void Awake(){
		// The object survives scene loads, so the same instance can run the fade-out in the next
		// scene.
		DontDestroyOnLoad (this);
		m_Bouclier.GetComponent<Renderer> ().enabled = false;
		m_Bouclier.transform.localScale = Vector3.zero;
	}

	// Use this for initialization
	void Start () {
	
	}
	// Update is called once per frame
	void Update () {
		if (m_IsFadingIn && !GetComponent<Animation> ().isPlaying) {
			m_FadeFinish = true;
			m_IsFadingIn = false;
			LoadLevelLL ();
		}

		if (m_IsFadingOut) {
			// Alpha falls as the shield grows: it is 0.25 at the starting scale and 0.125 at twice
			// that scale.
			float l_Alpha = (m_ScStartV / (m_Bouclier.transform.localScale.y * 2f)) * 0.5f;
			m_Bouclier.GetComponent<Renderer> ().material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, l_Alpha));
			if (!GetComponent<Animation> ().isPlaying) {
				m_FadeFinish = true;
				m_IsFadingOut = false;
				m_Bouclier.GetComponent<Renderer> ().enabled = false;
				m_IsLoading = false;
			}
		}
	}

	public void StartFadeIn () {
		GetComponent<Animation> ().Play ("LoadAnimFI");
		m_IsFadingIn = true;
		m_FadeFinish = false;
		m_IsLoading = true;
		m_Bouclier.GetComponent<Renderer> ().enabled = true;
		m_Bouclier.GetComponent<Renderer> ().material.SetColor ("_TintColor", new Color (0.5f, 0.5f, 0.5f, 0.5f));
	}

	public void StartFadeOut () {
		GetComponent<Animation> ().Play ("LoadFO");
		m_IsFadingOut = true;
		m_FadeFinish = false;
		m_ScStartV = m_Bouclier.transform.localScale.y;

	}

	public void LoadLevel(string _LevelName){
		if (m_IsLoading)
			return;
		if (m_IsFadingIn)
			return;
		m_LevelToLoad = _LevelName;
		ScLoading.ToLoad = m_LevelToLoad;
		StartFadeIn ();
	}
	private void LoadLevelLL(){
		ScBase.m_ScBaseInst.m_StartLeavingScene = true;
		ButtonMgr.Instance.ClearAllBt ();
		ButtonMgr.Instance.ClearCache ();
		Application.LoadLevel ("ScLoading");
	}

}
