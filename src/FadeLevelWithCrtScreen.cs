/*
 * Cross-fades from a screenshot of the current frame to m_Texture over 0.2 s, holds m_Texture
 * during the wait, then fades m_Texture out during fade-in. Start sets m_UseCrtScreenTex, so the
 * base StartFadeLevel captures the screen before fading. The override then resets both colours to
 * white.
 */
using UnityEngine;

class FadeLevelWithCrtScreen : FadeLevelAnim
{
    private float m_FadeDuration = 0.2f;
    private Color m_FadeOutColor = Color.white;
    private Color m_FadeInColor = Color.white;

    void Start()
    {
        // StartFadeLevel reads this flag, so the screen is captured only if Start has already run.
        m_UseCrtScreenTex = true;
    }

    public override void StartFadeLevel()
    {
        base.StartFadeLevel();

        // These alphas last only until the first FixedUpdate_LL in FadeOut. That call starts the
        // captured image at alpha 1 and m_Texture at alpha 0.
        m_FadeOutColor = m_FadeInColor = Color.white;
        m_FadeOutColor.a = 0.0f;
        m_FadeInColor.a = 1.0f; 
    }

    protected override void DrawFadeOut()
    {
        Color origColor = GUI.color;

        // m_Texture is drawn first, so the captured image is layered over it.
        GUI.color = m_FadeInColor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Texture);

        GUI.color = m_FadeOutColor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_CapturedTexture);

        GUI.color = origColor;
    }

    protected override void DrawFadeWait()
    {
        GUI.color = m_FadeInColor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Texture);
    }

    protected override void DrawFadeIn()
    {
        Color origColor = GUI.color;

        GUI.color = m_FadeInColor;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Texture);

        GUI.color = origColor;
    }

    protected override void FixedUpdate_LL()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
                // Lerp: start value, end value, time in seconds.
                m_FadeOutColor.a = Mathf.Lerp(1.0f, 0.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);
                // The two alphas always sum to 1. Example: 0.05 s into the 0.2 s fade gives the
                // captured image 0.75 and m_Texture 0.25.
                m_FadeInColor.a = 1.0f - m_FadeOutColor.a;

                if (m_FadeOutColor.a == 0.0f)
                {
                    m_State = FadingState.FadeWait;
                }
                break;
            case FadingState.FadeWait:
                break;
            case FadingState.FadeIn:
                // Reuses m_FadeInColor to fade m_Texture from 1 to 0, revealing whatever is drawn
                // beneath it.
                m_FadeInColor.a = Mathf.Lerp(1.0f, 0.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);

                if (m_FadeInColor.a == 0.0f)
                {
                    m_State = FadingState.Done;
                }
                break;
            case FadingState.Done:
                break;
        }
    }
}
