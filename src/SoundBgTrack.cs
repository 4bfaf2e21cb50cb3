/*
 * Plays the floor's background loop through GOMusicMgr, taking the name from AmbianceMgr and
 * scaling the volume for rain and for being inside a level. A change of name cross-fades, while
 * the first play after construction or Stop starts without a fade.
 */
using UnityEngine;

public class SoundBgTrack
{
    bool m_IsInsideLevel = false;
    float m_FadeDuration = 0.5f;

    string m_PrevSoundName = string.Empty;
    string m_CrtSoundName = string.Empty;

    float m_Volume = 1.0f;
    float m_CrtVolume = 1.0f;
    float m_RainVolume = 0.4f;
    float m_InsideVolumeRatio = 0.4f;

    public SoundBgTrack()
    {
    }

    public string GetCrtSoundName()
    {
        return m_CrtSoundName;
    }

    /// <summary>
    /// Rain replaces the manager volume with 0.4, and inside a level the result is multiplied by
    /// 0.4, so indoor rain plays at 0.16.
    /// </summary>
    float ComputeVolume()
    {
        float Volume = AmbianceMgr.Instance.GetCurrentSoundBgVolume();
        bool IsRain = (m_CrtSoundName == "atmo_rain");
        if (IsRain)
            Volume = m_RainVolume;
        if (m_IsInsideLevel)
            Volume *= m_InsideVolumeRatio;
        return Volume;
    }

    public void SetIsInsideLevel(bool _IsInside)
    {
        if (m_IsInsideLevel == _IsInside)
            return;
        m_IsInsideLevel = _IsInside;
        m_CrtVolume = ComputeVolume();
        GOMusicMgr.SetMusicVolume(m_CrtVolume);
    }

    public void StartCurrentFloorSoundBg()
    {
        m_PrevSoundName = m_CrtSoundName;
        m_CrtSoundName = AmbianceMgr.Instance.GetCurrentSoundBgName();
        m_CrtVolume = ComputeVolume();
        string CrtTrackPath = string.Empty;
        // When the name is unchanged nothing is played, and the recomputed volume is not applied.
        if (m_CrtSoundName != string.Empty && m_PrevSoundName != m_CrtSoundName)
            CrtTrackPath = "Sounds/Background/" + m_CrtSoundName;
        if (m_PrevSoundName != m_CrtSoundName)
        {
            if (m_PrevSoundName == string.Empty)
            {
                GOMusicMgr.PlayMusic(CrtTrackPath, m_CrtVolume);
            }
            else
            {
                GOMusicMgr.FadeToMusic(CrtTrackPath, m_CrtVolume, m_FadeDuration);
            }
        }
    }

    public void Stop()
    {
        if (m_CrtSoundName != string.Empty)
            GOMusicMgr.StopMusic();
        // Clearing both names makes the next start use PlayMusic rather than a fade.
        m_PrevSoundName = string.Empty;
        m_CrtSoundName = string.Empty;
    }

    public void Start()
    {
    }

    public void Update()
    {
    }
}
