/*
 * Plays the music that AmbianceMgr currently names, after a random delay. Update must be called
 * regularly. When no wait-then-play sequence is pending and no source is held, it queues an
 * ActionSerie on AmbianceMgr's action manager that waits and then starts that music as a 2D clip.
 * StopMusic and Reset tear down both the audio source and the pending sequence, and Reset also
 * makes the next wait use the start-delay range.
 */
using UnityEngine;

public class SoundMusicTrack
{
    public string GetCrtMusicName() { return m_CrtMusicName; }


    public void Start()
    {
    }

    /// <summary>
    /// On a change, Reset stops the old track with a fade, and a later Update queues the new one
    /// after the start delay.
    /// </summary>
    public void ResetIfMusicChanged()
    {
        if (m_CrtMusicName != MonoSingleton<AmbianceMgr>.Instance.GetCurrentMusicName())
        {
            Reset();
        }
    }

    public void Reset()
    {
        m_IsFirstLaunch = true;
        StopMusic(true);
    }

    public void StopMusic(bool _DoFade = true)
    {
        if (m_CrtSrc != null)
        {
            if (_DoFade)
                GOMusicMgr.FadeOutClip(m_CrtSrc, m_FadeDuration);
            else
                GOMusicMgr.StopClip(m_CrtSrc);
            m_CrtSrc = null;
        }
        // A GetCurrentAction() of -1 is treated as a finished sequence. A sequence that is still
        // running is removed from the manager so its delegate never starts any music.
        if (m_ASMusic != null && m_ASMusic.GetCurrentAction() != -1)
        {
            MonoSingleton<AmbianceMgr>.Instance.GetActionMgr().Remove(m_ASMusic);
            m_ASMusic = null;
        }
        // With the name cleared, ResetIfMusicChanged sees a change on its next call unless
        // AmbianceMgr's name is also empty.
        m_CrtMusicName = string.Empty;
    }

    public void Update()
    {
        // A new sequence is built only after the previous one has finished, no source is held, and
        // AmbianceMgr names some music.
        if (m_ASMusic == null || m_ASMusic.GetCurrentAction() == -1)
        {
            if (m_CrtSrc == null
             && MonoSingleton<AmbianceMgr>.Instance.GetCurrentMusicName() != string.Empty)
            {
                m_ASMusic = new ActionSerie();

                float _MinWaitTime = m_MinPauseDuration;
                float _MaxWaitTime = m_MaxPauseDuration;

                // With the default values, the first sequence after construction or Reset waits
                // between 3 and 5, and later ones wait between 5 and 8.
                if (m_IsFirstLaunch)
                {
                    _MinWaitTime = m_MinStartDelay;
                    _MaxWaitTime = m_MaxStartDelay;
                    m_IsFirstLaunch = false;
                }
                ActionWait ActionWait = new ActionWait(Random.Range(_MinWaitTime, _MaxWaitTime));
                
                ActionDelegate ActionDelegate = new ActionDelegate();
                ActionDelegate.StartActionEvent += delegate()
                {
                    // The name is read again when the wait ends, so a change made during the wait
                    // takes effect. If the name is empty at that point, nothing is played.
                    m_PrevMusicName = m_CrtMusicName;
                    m_CrtMusicName = MonoSingleton<AmbianceMgr>.Instance.GetCurrentMusicName();
                    if (m_CrtMusicName != string.Empty)
                    {
                        string MusicPath = "Music/" + m_CrtMusicName;
                      
                        {
                            // Stops any source started in the meantime so it is not left playing
                            // alongside the new one.
                            if (m_CrtSrc != null)
                            {
                               GOMusicMgr.StopClip(m_CrtSrc);
                            }
                          
                            m_CrtSrc = GOMusicMgr.PlayClip2D(MusicPath, 1, true);
                        }
                    }
                };
                m_ASMusic.AddAction(ActionWait);
                m_ASMusic.AddAction(ActionDelegate);

                MonoSingleton<AmbianceMgr>.Instance.GetActionMgr().Add(m_ASMusic);
            }
        }
    }
    ActionSerie m_ASMusic = null;
    AudioSource m_CrtSrc = null;
    bool m_IsFirstLaunch = true;
    /// <summary>
    /// Fade length passed to GOMusicMgr.FadeOutClip when StopMusic fades.
    /// </summary>
    float m_FadeDuration = 1.0f;
    /// <summary>
    /// Wait bounds for the first sequence after construction or Reset; the pause bounds below are
    /// used for later sequences.
    /// </summary>
    float m_MinStartDelay = 3.0f;
    float m_MaxStartDelay = 5.0f;
    float m_MinPauseDuration = 5.0f;
    float m_MaxPauseDuration = 8.0f;
    string m_PrevMusicName = string.Empty;
    string m_CrtMusicName = string.Empty;
}
