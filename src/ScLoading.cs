/*
 * Loads the scene named in the static ToLoad asynchronously with activation held back. When Update
 * sees progress reach 0.9, it starts the loader's fade-out and allows activation, only once.
 * ShootBackground separately copies the current screen into a reusable static texture.
 */
using System.Collections;
using UnityEngine;

public class ScLoading : MonoBehaviour
{
    public static string ToLoad = string.Empty;

    static Texture2D m_Captured = null;

	static public void ShootBackground()
    {
        if (m_Captured == null)
        {
            m_Captured = new Texture2D(Screen.width, Screen.height);
        }

        m_Captured.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        m_Captured.Apply();
    }

    private AsyncOperation AO;

    public GameObject g;
    public GameObject m_FakeScreen;

    GOLoader m_Loader = null;
    bool m_Loaded = false;

    void Awake()
    {
        m_Loader = GameObject.Find("LoadAnim").GetComponent<GOLoader>();
    }

	void Start ()
    {
        StartCoroutine("LoadCoroutine");
	}

    IEnumerator LoadCoroutine()
    {
        AO = LoadLevelAsync(ToLoad);
        AO.allowSceneActivation = false;
        yield return AO;
    }

    protected AsyncOperation LoadLevelAsync(string _LevelStr)
    {
        return Application.LoadLevelAsync(_LevelStr);
    }

    void Update ()
    {
        // Unity stops load progress at 0.9 while allowSceneActivation is false, so this threshold
        // means loading is done.
        if (AO != null && m_Loaded == false && AO.progress >= 0.9f)
        {
            m_Loader.StartFadeOut();
            AO.allowSceneActivation = true;
            m_Loaded = true;
        }
	}
}
