/*
 * Fade variant that covers the standard screen area with one texture: its alpha rises from 0 to 1
 * over 0.5 s during fade-out, holds at 1 in the wait state, and falls back to 0 during fade-in.
 * The three draw overrides share DrawTexture, which tints with the current alpha.
 */
using UnityEngine;

internal class FadeLevelWithText : FadeLevelAnim
{
    float m_FadeDuration = 0.5f;
    Color m_ColTemp = Color.blue;
    Color m_FadeColor = Color.white;
    
    void Start()
    {
        // Loads the resource at m_DefaultTexPath only when no texture was assigned beforehand.
        if (m_Texture == null)
        {
            m_Texture = Resources.Load(m_DefaultTexPath) as Texture2D;
        }
    }
    
    public override void StartFadeLevel()
    {
        base.StartFadeLevel();
        m_FadeColor = Color.white;
        m_FadeColor.a = 0.0f;
    }

    protected override void DrawFadeOut()
    {
        DrawTexture();
	}

    protected override void DrawFadeWait()
    {
        DrawTexture();
    }

    protected override void DrawFadeIn()
    {
        DrawTexture();
    }
    
    void DrawTexture()
	{
		m_ColTemp = GUI.color;
        GUI.color = m_FadeColor;
	    GUI.DrawTexture(GUIUtil.AdaptRealToScreen(ScreenMgr.ScreenStandard), m_Texture);
        // Restores the previous GUI tint so the fade color does not carry into other draws.
        GUI.color = m_ColTemp;
	}

    protected override void FixedUpdate_LL()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
            {
                // Lerp clamps its factor, so alpha reaches exactly 1 once 0.5 s have elapsed since
                // m_StartTime and the state can advance; at 0.25 s it is 0.5.
                m_FadeColor.a = Mathf.Lerp(0.0f, 1.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);
                if (m_FadeColor.a == 1.0f)
                {
                    m_State = FadingState.FadeWait;
                }
                break;
            }
            case FadingState.FadeWait:
            {
                // This state is waiting for the level to be loaded.
                break;
            }
            case FadingState.FadeIn:
            {
                m_FadeColor.a = Mathf.Lerp(1.0f, 0.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);
                
                if (m_FadeColor.a == 0.0f)
                {
                    m_State = FadingState.Done;
                }
                break;
            }
            case FadingState.Done:
            {
                break;
            }
        }
    }   
}
