/*
 * Draws a full-screen texture tinted with m_FadeColor. During fade-out the alpha rises from 0 to 1
 * over m_FadeDuration, during the wait it stays at 1, and during fade-in it falls back to 0. The
 * default texture is white, so the tint colour sets what is seen.
 */
using UnityEngine;

class FadeLevelFadeToColor : FadeLevelAnim
{
    public float m_FadeDuration = 0.5f;
    /// <summary>
    /// Black by default. Its alpha is overwritten by FixedUpdate_LL, so the starting alpha matters
    /// only before the first fixed step.
    /// </summary>
    public Color m_FadeColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

    void Start()
    {
        if (m_Texture == null)
        {
            m_Texture = Resources.Load(m_DefaultTexPath) as Texture2D;
        }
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

    private void DrawTexture()
    {
        GUI.color = m_FadeColor;
        GUI.depth = -10;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Texture);
    }

    protected override void FixedUpdate_LL()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
                // Lerp: start value, end value, time in seconds.
                m_FadeColor.a = Mathf.Lerp(0.0f, 1.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);

                if (m_FadeColor.a == 1.0f)
                {
                    m_State = FadingState.FadeWait;
                }
                break;
            case FadingState.FadeWait:
                break;
            case FadingState.FadeIn:
                // Lerp: start value, end value, time in seconds.
                m_FadeColor.a = Mathf.Lerp(1.0f, 0.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);

                if (m_FadeColor.a == 0.0f)
                {
                    m_State = FadingState.Done;
                }
                break;
            case FadingState.Done:
                break;
        }
    }
}
