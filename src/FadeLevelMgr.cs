/*
 * Drives a level transition on one object that persists across scene loads: StartFadeLevel records
 * a loader callback and level name and starts the attached FadeLevelAnim, Update polls the
 * animation and, once it reports waiting for loading, invokes the callback a single time, and
 * OnLevelWasLoaded starts the fade-in. StartFadeLevel must be called before the animation reaches
 * its wait state, since Update invokes the stored callback.
 */
using UnityEngine;

/// <summary>
/// Simple class to manage fading levels
/// </summary>
public class FadeLevelMgr : MonoSingleton<FadeLevelMgr>
{
    #region LoadLevelFunction
    // Delegates
    public delegate void LoadLvlFunc(string _LevelName);

    private event LoadLvlFunc m_LoadLvlFunc;
    #endregion

    FadeLevelAnim m_FadeLevelAnim;

    bool m_LoadLevelStarted;
    string m_LevelName = string.Empty;

    public bool m_StartFadeIn;


    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_FadeLevelAnim = GetComponent<FadeLevelAnim>();
    }
    
    void Update()
    {
        if (m_FadeLevelAnim.IsWaitingForLoading() &&
           m_LoadLevelStarted == false)
        {
            m_LoadLvlFunc(m_LevelName);
            MonoSingleton<ButtonMgr>.Instance.ClearAllBt(true, false);
            m_FadeLevelAnim.StartWait();
            // Guards the block above so the loader call and button clearing run once per
            // transition; StartFadeLevel resets it to false.
            m_LoadLevelStarted = true;
        }
    }
    
    void OnLevelWasLoaded()
    {
        if (m_StartFadeIn == true)
        {
            m_FadeLevelAnim.StartFadeIn();
            m_StartFadeIn = false;
        }
    }
    
    public void StartFadeLevel(LoadLvlFunc _Func, string _LevelName)
    {
        m_LevelName = _LevelName;
        m_LoadLvlFunc = _Func;
        m_LoadLevelStarted = false;
        m_StartFadeIn = true;

        m_FadeLevelAnim.StartFadeLevel();
    }

    public bool IsFadeLevelCompleted()
    {
        return m_FadeLevelAnim.IsFadeLevelCompleted();
    }
    
    public void SetTexture(Texture2D _Tex)
    {
        m_FadeLevelAnim.SetTexture(_Tex);
    }

    public bool IsReadyForFade()
    {
        return m_FadeLevelAnim.IsReadyForFade();
    }
}
