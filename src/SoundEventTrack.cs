/*
 * Schedules random event sounds. When no serie is pending and no clip source is held, Update
 * builds a wait-then-play ActionSerie from AmbianceMgr's current SfxParams and adds it to the
 * manager's action list. Being inside a level switches to the Ins pool and ranges.
 */
using System.Collections.Generic;
using UnityEngine;

class SoundEventTrack
{
    AudioSource m_CrtSrc = null;
    ActionSerie m_ASSfx = null;

    bool m_IsInsideLevel = false;
	float m_FadeDuration = 0.5f;
    
    public SoundEventTrack()
    {
    }

    /// <summary>
    /// Fades out the running sound and aborts the pending wait, so the next Update draws from the
    /// pool for the new location.
    /// </summary>
    public void SetIsInsideLevel(bool _IsInside)
    {
        m_IsInsideLevel = _IsInside;
        StopCrtSfx(true);
    }

	public void Start()
	{
	}

    public void Update()
    {
        // A new serie is built only while m_CrtSrc compares equal to null; Unity's overloaded
        // equality also reports a destroyed AudioSource as null.
        if ((m_ASSfx == null) || (m_ASSfx.GetCurrentAction() == -1))
        {
            if (m_CrtSrc == null)
            {
                FloorAmbParams.SfxParams Params = AmbianceMgr.Instance.GetCurrentSfxParams();
                if (Params == null)
                    return;
                List<string> SfxList = m_IsInsideLevel ? Params.m_LSfxIns : Params.m_LSfx;
                if (SfxList.Count == 0)
                    return;
				// The int overload excludes its upper bound, so any index from 0 to Count - 1 can
				// be chosen.
				string SfxName = SfxList[Random.Range(0, SfxList.Count)];
                float DurationMin = m_IsInsideLevel ? Params.m_MinSfxDelayIns : Params.m_MinSfxDelay;
                float DurationMax = m_IsInsideLevel ? Params.m_MaxSfxDelayIns : Params.m_MaxSfxDelay;
                float VolumeMin = m_IsInsideLevel ? Params.m_MinSfxVolumeIns : Params.m_MinSfxVolume;
                float VolumeMax = m_IsInsideLevel ? Params.m_MaxSfxVolumeIns : Params.m_MaxSfxVolume;
                float Duration = Random.Range(DurationMin, DurationMax);
                float Volume = Random.Range(VolumeMin, VolumeMax);

                m_ASSfx = new ActionSerie();
                // 1. wait
                ActionWait acWait = new ActionWait(Duration);
                // 2. play sfx
                ActionDelegate acDel = new ActionDelegate();
                // SfxName and Volume are captured here, so the sound played after the wait uses
                // the values drawn when the serie was scheduled.
                acDel.StartActionEvent += delegate() {
                    m_CrtSrc = GOMusicMgr.PlayClip2D("Sounds/Event/" + SfxName, Volume, true);
                    };
                m_ASSfx.AddAction(acWait);
                m_ASSfx.AddAction(acDel);
                AmbianceMgr.Instance.GetActionMgr().Add(m_ASSfx);
            }
        }
    }

    public void StopCrtSfx(bool _DoFade = true)
    {
        if (m_CrtSrc != null)
        {
            if (_DoFade)
                GOMusicMgr.FadeOutClip(m_CrtSrc, m_FadeDuration);
            else
                GOMusicMgr.StopClip(m_CrtSrc);
        }

        if (m_ASSfx != null)
        {
            m_ASSfx.Abort();
            m_ASSfx = null;
        }
    }

    public string GetCrtSfxName()
    {
        if (m_CrtSrc != null)
            return m_CrtSrc.GetComponent<AudioSource>().clip.name;
        return (string.Empty);
    }
}
