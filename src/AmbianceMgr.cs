/*
 * Runs a sound and weather ambiance as a singleton. It holds a weather timeline, a list of
 * per-floor parameters, three sound tracks (background, music, event effects) and an action
 * manager, and Update advances them only while the manager is active. SetActive(true) stops other
 * music, starts the timeline and tracks, hides the "Rain" object and then applies the current
 * weather state. Weather and floor changes both restart the floor's background sound, reset the
 * music if it changed and stop the current effect. The GetCurrent* lookups resolve the floor entry
 * through GetCurrentFloorParams and the state through the timeline.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbianceMgr : MonoSingleton<AmbianceMgr>
{
    private bool m_IsActive = false;
    private int m_CurrentFloor = 0;
    private bool m_IsInsideLevel = false;
    private GameObject m_RainGao = null;
    private MeteoTimeLine m_MeteoTimeLine = new MeteoTimeLine();
    private List<FloorAmbParams> m_LFloorParams = new List<FloorAmbParams>();
    private SoundBgTrack m_SoundBgTrack = new SoundBgTrack();
    private SoundMusicTrack m_SoundMusicTrack = new SoundMusicTrack();
    private SoundEventTrack m_SoundEventTrack = new SoundEventTrack();
    private ActionMgr m_ActionMgr = new ActionMgr();

    public AmbianceMgr()
    {
        // The list is passed by ref, so InitParams may fill it or replace it; every floor lookup
        // below indexes whatever it leaves.
        FloorAmbParams.InitParams(ref m_LFloorParams);
    }

    public MeteoTimeLine GetMeteoTimeLine
    {
        get { return m_MeteoTimeLine; }
    }

    public void SetCurrentFloor(int _Floor)
    {
        m_CurrentFloor = _Floor;
    }

    public int GetCurrentFloor()
    {
        return m_CurrentFloor;
    }

    public void SetIsInsideLevel(bool _IsInside)
    {
        // The background and event tracks get the same flag; the music track is not told.
        m_IsInsideLevel = _IsInside;
        m_SoundBgTrack.SetIsInsideLevel(m_IsInsideLevel);
        m_SoundEventTrack.SetIsInsideLevel(m_IsInsideLevel);
    }

    public ActionMgr GetActionMgr()
    {
        return m_ActionMgr;
    }

    public void Start()
    {
    }

    public void SetActive(bool _IsActive)
    {
        // A repeated call with the current value returns here, so a second SetActive(true) does
        // not restart the timeline or the tracks.
        if (m_IsActive == _IsActive)
        {
            return;
        }
        m_IsActive = _IsActive;
        if (m_IsActive)
        {
            GOMusicMgr.StopMusic();
            m_MeteoTimeLine.Start();
            m_SoundBgTrack.Start();
            m_SoundMusicTrack.Start();
            m_SoundEventTrack.Start();
            // The rain object is looked up by name on each activation and hidden;
            // OnMeteoStateChanged then shows it if the state is Rain. If nothing is named "Rain",
            // rain toggling is skipped.
            m_RainGao = GameObject.Find("Rain");
            if (m_RainGao != null)
            {
                m_RainGao.SetActive(false);
            }
            OnMeteoStateChanged();
        }
        else
        {
            m_SoundBgTrack.Stop();
            // These stop calls pass true here, while ForceStop passes false to the same calls.
            m_SoundMusicTrack.StopMusic(true);
            m_SoundEventTrack.StopCrtSfx(true);
        }
    }

    public void ForceStop()
    {
        // Acts only while active and clears the flag directly instead of going through
        // SetActive(false).
        if (m_IsActive == true)
        {
            m_IsActive = false;
            m_SoundBgTrack.Stop();
            m_SoundMusicTrack.StopMusic(false);
            m_SoundEventTrack.StopCrtSfx(false);
        }
    }

    public void DeActivate()
    {
        // Clears the flag without stopping any track, so sounds already playing are left alone;
        // Update and OnGUI just stop forwarding.
        m_IsActive = false;
    }

    public void Update()
    {
        if (m_IsActive == false)
        {
            return;
        }
        m_MeteoTimeLine.Update();
        m_SoundBgTrack.Update();
        m_SoundMusicTrack.Update();
        m_SoundEventTrack.Update();
        m_ActionMgr.Update();
    }

    public void OnGUI()
    {
        if (m_IsActive == false)
        {
            return;
        }
        m_ActionMgr.OnGUI();
    }

    public FloorAmbParams GetCurrentFloorParams()
    {
        int CrtFloor = GetCurrentFloor();
        // The last entry is reachable only through the finished-game case. Example with 5 entries:
        // floors 0 to 3 return their own entry, floor 3 returns entry 4 once the game is finished,
        // and floor 4 or above gives null.
        if (CrtFloor < m_LFloorParams.Count - 1)
        {
            if (CrtFloor == m_LFloorParams.Count - 2 && PlPlayerMgr.m_CurrentPlayer.m_IsGameFinished == true)
            {
                return m_LFloorParams[CrtFloor + 1];
            }
            return m_LFloorParams[CrtFloor];
        }
        return null;
    }

    public FloorAmbParams.SfxParams GetCurrentSfxParams()
    {
        FloorAmbParams FloorParams = GetCurrentFloorParams();
        if (FloorParams != null)
        {
            // The current weather state selects the effect set for the floor.
            return FloorParams.m_DMeteoSfxList[m_MeteoTimeLine.GetCurrentState()];
        }
        return null;
    }

    public string GetCurrentMusicName()
    {
        FloorAmbParams FloorParams = GetCurrentFloorParams();
        // A missing floor entry or no name for the current state gives an empty string rather than
        // null.
        if (FloorParams != null && FloorParams.m_DMeteoMusic.ContainsKey(m_MeteoTimeLine.GetCurrentState()) == true)
        {
            return FloorParams.m_DMeteoMusic[m_MeteoTimeLine.GetCurrentState()];
        }
        return string.Empty;
    }

    public string GetCurrentSoundBgName()
    {
        FloorAmbParams FloorParams = GetCurrentFloorParams();
        if (FloorParams != null && FloorParams.m_DMeteoSoundBg.ContainsKey(m_MeteoTimeLine.GetCurrentState()) == true)
        {
            return FloorParams.m_DMeteoSoundBg[m_MeteoTimeLine.GetCurrentState()];
        }
        return string.Empty;
    }

    public float GetCurrentSoundBgVolume()
    {
        FloorAmbParams FloorParams = GetCurrentFloorParams();
        if (FloorParams != null)
        {
            return FloorParams.m_SoundBgVolume;
        }
        // Full volume is the fallback when no floor entry applies.
        return 1.0f;
    }

    public void OnStartTower(int _CrtFloor)
    {
        SetIsInsideLevel(false);
        SetActive(true);
        // The floor-change path runs only when the tower's floor differs from the stored one.
        if (m_CurrentFloor != _CrtFloor)
        {
            OnFloorChanged(_CrtFloor);
        }
    }

    public void OnMeteoStateChanged()
    {
        m_SoundBgTrack.StartCurrentFloorSoundBg();
        m_SoundMusicTrack.ResetIfMusicChanged();
        m_SoundEventTrack.StopCrtSfx(true);
        // Rain visibility follows the state only if the rain object was found during activation.
        if (m_RainGao != null)
        {
            if (m_MeteoTimeLine.GetCurrentState() == MeteoTimeLine.MeteoState.Rain)
            {
                m_RainGao.SetActive(true);
            }
            else
            {
                m_RainGao.SetActive(false);
            }
        }
    }

    public void OnFloorChanged(int _NewFloor)
    {
        // Same refresh as OnMeteoStateChanged, without touching the rain object.
        SetCurrentFloor(_NewFloor);
        m_SoundBgTrack.StartCurrentFloorSoundBg();
        m_SoundMusicTrack.ResetIfMusicChanged();
        m_SoundEventTrack.StopCrtSfx(true);
    }
}
