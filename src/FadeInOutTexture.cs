/*
 * Draws a full-screen texture whose alpha changes over time, to fade the view in or out. FadeIn
 * moves alpha from 1 to 0 over 1 s (1/3 s when fast). FadeOut moves it from 0 to 1 over 0.5 s (1/6
 * s when fast). OnGUI recomputes alpha each call from the time elapsed since m_StartTime. Loading
 * a level starts a fade-in automatically. IsFadeCompleted turns true once the end alpha is
 * reached.
 */
using System;
using UnityEngine;

public class FadeInOutTexture : MonoBehaviour 
{
    public Texture2D m_Texture;

    /// <summary>
    /// Static, so every instance shares and overwrites the same colour.
    /// </summary>
    private static Color m_Color = new Color(1.0f, 1.0f, 1.0f);
    private float m_StartTime;
    private bool m_FadeIn;
    private bool m_FadeCompleted;
    private Boolean m_DoFastFading;
    
    private Logger m_Logger = LogManager.getLogger(typeof(FadeInOutTexture), LogLevel.Info);

    public FadeInOutTexture()
    {
    }
    
    void OnLevelWasLoaded()
    {
        FadeIn();
    }
    
    public void FadeIn()
    {
        m_FadeIn = true;
        ResetStartTime();
    }

    public void FadeOut()
    {
        m_FadeIn = false;
        ResetStartTime();
    }

    // To prolong the effect even when using DoNotDestryNode
    public void ResetStartTime()
    {
        m_Logger.Debug("FadeInOutTexture.ResetStartTime: Fade: " + ( m_FadeIn ? "IN" : "OUT" ));
        m_StartTime = Time.time;
        m_FadeCompleted = false;
    }

    public void SetFastFading( Boolean _FastFading )
    {
        m_DoFastFading = _FastFading;
    }

    public void SetTexture( Texture2D _Tex ) { m_Texture = _Tex; }
    public void SetDefaultTexture() { m_Texture = Resources.Load("Std/Tex/Simple/Black64") as Texture2D; }

    void Start()
    {
    }

    public Boolean IsFadeCompleted() { return m_FadeCompleted; }

    void OnGUI()
    {
        if (m_FadeIn)
        {
             Single speed = m_DoFastFading ? 3.0f : 1.0f;
            // Example: fast fade-in with 0.2 s elapsed gives t = 0.6 and alpha 0.4. Lerp clamps t
            // at 1, so alpha lands exactly on 0 and the equality test can succeed.
            m_Color.a = Mathf.Lerp(1.0f, 0.0f, (Time.time - m_StartTime)*speed );
            if (m_Color.a == 0.0f)
            {
                m_FadeCompleted = true;
            }

        }
        else
        {
            Single speed = m_DoFastFading ? 6.0f : 2.0f;
            m_Color.a = Mathf.Lerp(0.0f, 1.0f, (Time.time - m_StartTime)*speed );
            if (m_Color.a == 1.0f)
            {
                m_FadeCompleted = true;
            }
        }

        GUI.color = m_Color;
        // A lower GUI.depth draws on top of scripts that use a higher depth.
        GUI.depth = -10;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Texture);        
    }
}
