/*
 * Moves a gold powder particle effect along a polyline so that it takes a set duration at a
 * constant speed. StartAction converts the points, measures the total path length and computes the
 * time at which each point is reached. It then creates the effect at the first point. Each
 * Update_LL finds the segment for the elapsed time, interpolates within it and places the effect.
 * Callers can read the current and previous positions in the converted space or in screen space.
 */
using UnityEngine;
using System.Collections.Generic;

/* - Pour la poudre Magique de Mario
 */

public class ActionParticlesMagic : ActionBase
{
    /// <summary>
    /// The constructor stores this list by reference, and StartAction converts its points in place,
    /// so the caller's list is changed too.
    /// </summary>
    List<Vector2> m_LPoint; // les points/angles qu'il faut parcourir
    List<float> m_LTime; // les temps auxquels il faut les emprunter
    float m_Duration = 1f; // set duration,
    float m_Speed = 1f; // ou speed/longueur => duration

    int m_Index;
    bool m_DoAction;
    GameObject m_PM;
    float m_Timer;
    float Length;

    bool m_DrawParticle = true;

    float m_StartTime;

    Vector2 m_RealPos = Vector2.zero;
    Vector2 m_RealPosPrec = Vector2.zero;

    /// <summary>
    /// The list must hold at least two points: StartAction instantiates at m_LPoint[0], and
    /// Update_LL reads m_LTime[1].
    /// </summary>
    public ActionParticlesMagic( List<Vector2> _lPoint, float _duration)
    {
        m_Duration = _duration;
        m_LPoint = _lPoint;

        if (m_LPoint.Count > 0)
        {
            m_RealPos = m_LPoint[0];
            m_RealPosPrec = m_LPoint[0];
        }

        m_LTime = new List<float>();
    }

    public override void StartAction()
    {
        m_StartTime = Time.time;
        
        // En coordonÃ©es Ã©cran TxO
        for( int i=0;i<m_LPoint.Count;++i)
        {
            m_LPoint[i] = GUIUtil.AdaptScreenToReal(m_LPoint[i]);
        }

        // Calcule vitesse
        for (int i = 0; i < m_LPoint.Count - 1; i++)
        {
            // Length starts at 0 from the field default, so after this loop it holds the total
            // path length.
            Length += Vector2.Distance(m_LPoint[i], m_LPoint[i + 1]);
        }

        m_Speed = Length / m_Duration;

        // Calcule les temps
        Length = 0;
        for (int i = 0; i < m_LPoint.Count - 1; i++)
        {
            // m_LTime[i] is the time at which point i is reached. Example: segment lengths 2 and 6
            // with a duration of 4 give a speed of 2 and times [0, 1, 4].
            m_LTime.Add(Length / m_Speed);
            Length += Vector2.Distance(m_LPoint[i], m_LPoint[i + 1]);
        }
        m_LTime.Add(Length / m_Speed);

        m_PM = (GameObject)Object.Instantiate(Resources.Load("Skin/Mario/TexturePoudre/PoudredOr"), new Vector3(m_LPoint[0].x, m_LPoint[0].y), Quaternion.identity);
        // Puts the instantiated effect on layer 10.
        m_PM.layer = 10;

        if (m_LPoint.Count > 0)
        {
            m_RealPos = m_LPoint[0];
            m_RealPosPrec = m_LPoint[0];
        }

        m_Index = 0;
        m_DoAction = true;
    }

    public override bool Update_LL()
    {
        if (m_DoAction == false)
        {
            EndAction();
            return false;
        }

        m_Timer = Time.time - m_StartTime;
        // Skips every segment whose end time has passed, so one late frame can jump several
        // points. Reaching the last point stops the motion without moving.
        while (m_Timer >= m_LTime[m_Index + 1])
        {
            m_Index++;
            if (m_Index + 1 >= m_LPoint.Count)
            {
                m_DoAction = false;
                // Finishing takes two calls: this one returns true, and the next one sees
                // m_DoAction false, calls EndAction and returns false.
                return true; // il sera false la prochaine fois
            }
        }

        m_RealPosPrec = m_RealPos;

        // Using the times from the earlier example, a timer of 2.5 picks segment 1 with t = (2.5 -
        // 1) / (4 - 1) = 0.5, which is halfway along the second segment.
        m_RealPos = Vector2.Lerp(m_LPoint[m_Index], m_LPoint[m_Index + 1], (m_Timer - m_LTime[m_Index]) / (m_LTime[m_Index + 1] - m_LTime[m_Index]));
        Vector2 po = GUIUtil.AdaptRealToScreen(m_RealPos);

        m_PM.transform.position = GUIUtil.V2ScreenToV3Cam(po);

        // The flag is applied again on every frame, so a SetParticle call made before StartAction
        // still takes effect.
        m_PM.SetActive(m_DrawParticle);

        return true;

    }

    public override void EndAction()
    {
        m_PM.GetComponent<ParticleSystem>().enableEmission = false;
    }

    public Vector2 GetRealPos()
    {
        return m_RealPos;
    }

    public Vector2 GetRealPosPrec()
    {
        return m_RealPosPrec;
    }

    public Vector2 GetScreenPos()
    {
        Vector2 Real = GetRealPos();
        Vector2 Screen = GUIUtil.AdaptRealToScreen(Real);
        return Screen;
    }

    public void SetParticle( bool _b)
    {
        m_DrawParticle = _b;
        if (m_PM != null)
        {
            m_PM.SetActive(_b);
        }
    }
}
