/*
 * Steps through a fixed weather cycle measured against Time.time and tells AmbianceMgr each time
 * the state advances. Start should be called before Update so that the start time is taken at the
 * right moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeteoTimeLine
{
    public enum MeteoState
    {
        Morning = 0,
        Midday,
        Rain,
        Evening,
        Night,
        NbMax,
    }

    MeteoState m_CurrentState = MeteoState.Morning;
    Dictionary<MeteoState, float> m_DStateDuration = new Dictionary<MeteoState, float>();
    /// <summary>
    /// Cumulative end time of each state, measured from m_StartTime. With entries visited in
    /// insertion order this gives Morning 30, Midday 60, Rain 90, Evening 120 and Night 180
    /// seconds.
    /// </summary>
    Dictionary<MeteoState, float> m_DStateTimeLine = new Dictionary<MeteoState, float>();
    float m_StartTime = 0.0f;
    float m_TotalTime = 0.0f;
    float m_IntroRainDuration = 8.0f;

    public bool m_StartAfterCinematic = false;

    public MeteoTimeLine()
    {
        m_DStateDuration.Add(MeteoState.Morning, 30.0f);
        m_DStateDuration.Add(MeteoState.Midday, 30.0f);
        m_DStateDuration.Add(MeteoState.Rain, 30.0f);
        m_DStateDuration.Add(MeteoState.Evening, 30.0f);
        m_DStateDuration.Add(MeteoState.Night, 60.0f);

        foreach (KeyValuePair<MeteoState, float> Elt in m_DStateDuration)
        {
			m_TotalTime += Elt.Value;
			m_DStateTimeLine.Add(Elt.Key, m_TotalTime);
        }
    }

    public MeteoState GetCurrentState()
    {
        return m_CurrentState;
    }

    public void SetCurrentState(MeteoState _State)
    {
        m_CurrentState = _State;
    }

    public void Start()
    {
        if (m_StartAfterCinematic)
            m_CurrentState = MeteoState.Rain;
        else
            m_CurrentState = MeteoState.Morning;
        m_StartTime = Time.time;
    }

    float GetNextTimeChange()
    {
        if (m_StartAfterCinematic)
            return m_IntroRainDuration;
        else
            return m_DStateTimeLine[m_CurrentState];
    }

    public void Update()
    {
        float TimeDuration = Time.time - m_StartTime;
        float NextTimeChange = GetNextTimeChange();
        // Advances at most one state per call. Wrapping past Night restarts the clock, but leaving
        // the intro rain does not; so after an 8-second intro rain, Evening lasts until 120
        // seconds after Start.
        if (TimeDuration >= NextTimeChange)
        {
            int CrtAsInt = (int)m_CurrentState;
            ++CrtAsInt;
            if (CrtAsInt == ((int)MeteoState.NbMax))
            {
                CrtAsInt = 0;
                m_StartTime = Time.time;
            }
            if (m_StartAfterCinematic)
                m_StartAfterCinematic = false;
            m_CurrentState = (MeteoState)CrtAsInt;
            AmbianceMgr.Instance.OnMeteoStateChanged();
        }
    }
}
