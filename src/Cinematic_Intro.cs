/*
 * Runs the intro cinematic. Start publishes the instance. Init resets the camera, hides the
 * shepherd, queues the shot's action series and stops the ambiance, and Update steps the action
 * manager each frame. Stop clears the static play flags, moves the main camera to the first
 * chapter target and has the weather timeline start after the cinematic.
 */
using UnityEngine;
 
public class Cinematic_Intro : MonoBehaviour
{
	public Cinematic_Shoot m_CamSettings;
	public Camera m_Camera;
	public static Cinematic_Intro Instance;
	public ActionMgr m_ActionMgr = new ActionMgr(); 

	private GameObject World;
	private GameObject Tower;
	private GameObject Shepherd;
	/// <summary>
	/// AutoPlay and Force are static, so values set by other buttons before a scene load are still
	/// there afterward.
	/// </summary>
	public static bool AutoPlay = true;
	public static bool Force;

	public bool IsPlaying;

	void Start()
	{
		Instance = this;
	}

	public void Stop()
	{
		AutoPlay = false;
		Force = false;
		IsPlaying = false;
		Camera.main.transform.position = ((ScWorldMap)ScBase.m_ScBaseInst).m_ChapterSelect.LTarget[0].transform.position;

		MonoSingleton<AmbianceMgr>.Instance.GetMeteoTimeLine.m_StartAfterCinematic = true;

	}

	public void Init()
	{
		m_Camera.transform.position = new Vector3(0f,0f,0f);
		World = GameObject.Find("World");
		Tower = GameObject.Find("Tower");
		Shepherd = GameObject.Find("Shepherd");
		Shepherd.SetActive(false);
		Create();

		IsPlaying = true;
		MonoSingleton<AmbianceMgr>.Instance.ForceStop();
	}

	void Create()
	{
		ActionSerie s = new ActionSerie();
		m_CamSettings.Init();
		m_ActionMgr.Add(m_CamSettings.m_ActionSerie);
	}

	void Update()
	{
		m_ActionMgr.Update();
	}
}
