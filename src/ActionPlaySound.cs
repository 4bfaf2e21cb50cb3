using UnityEngine;

/// <summary>
/// Plays a named 2D sound clip once, after an optional delay, and finishes when the clip's length
/// has elapsed. StartAction arms the delay. The first Update_LL after the delay asks GOMusicMgr for
/// an audio source and timestamps it, and later calls compare the elapsed time against the clip
/// length. EndAction destroys the source's game object.
/// </summary>
public class ActionPlaySound : ActionBase
{
    public readonly string m_SoundName;
    public readonly float m_WaitLength;
    public readonly float m_Volume;

    public bool m_DoAction = false;
    public AudioSource m_SoundSource = null;
    float m_StartTime = 0f;
    float m_StartTimeStamp;

    bool m_Started;

    public ActionPlaySound(string _SoundName, float _Volume = 1f, float _WaitLength = 0f)
    {
        m_SoundName = _SoundName;
        m_WaitLength = _WaitLength;
        m_Volume = _Volume;
    }
    public static ActionPlaySound CreatePlaySoundDefault(string _SoundName)
    {
        return new ActionPlaySound(_SoundName, 1f, 0f);
    }

    public override void StartAction()
    {
        // The delay is measured on fixedTime, while playback length is measured on Time.time from
        // the moment the clip starts.
        m_StartTime = Time.fixedTime;
        m_DoAction = true;
        m_Started = false;
    }

    /// <summary>
    /// Lets callers poll completion without driving Update_LL. Before the clip starts it returns
    /// false. After start, a null source counts as finished. Otherwise it compares the elapsed time
    /// against the clip length.
    /// </summary>
    public bool IsFinished()
    {
        if (m_SoundSource == null && !m_Started)
        {
            return false;
        }
        if (m_SoundSource == null && m_Started)
        {
            return true;
        }
        if ((Time.time - m_StartTimeStamp) >= m_SoundSource.clip.length)
        {
            return true;
        }
        return false;
    }

    public override bool Update_LL()
    {
        // m_Started prevents the clip from being requested again. Example: with _WaitLength 0.5
        // the clip starts on the first update after fixedTime passes start + 0.5.
        if (!m_Started && m_SoundSource == null && Time.fixedTime > (m_StartTime + m_WaitLength))
        {
            m_SoundSource = GOMusicMgr.PlayClip2D(m_SoundName, m_Volume, false);
            m_StartTimeStamp = Time.time;
            m_Started = true;
        }
        else if (m_SoundSource != null)
        {           
            if ((Time.time - m_StartTimeStamp) >= m_SoundSource.clip.length)
            {
                m_DoAction = false;
            }
        }

        if (m_DoAction == false)
        {
            // EndAction runs on every call that returns false, destroying the source's object
            // through Stop.
            EndAction();
        }

        return m_DoAction;
    }

    public void Stop()
    {
        if (m_SoundSource != null)
        {
            GameObject.Destroy(m_SoundSource.gameObject);
        }
    }

    public override void EndAction()
    {
        Stop();
    }

}
