/*
 * Fade variant with no visible fade-out: it moves to the wait state on the first fixed step, draws
 * a captured screen texture fully opaque while waiting, then lerps that texture's alpha from 1 to
 * 0 during fade-in. Both draw methods do nothing while no texture has been captured.
 */
using UnityEngine;

internal class FadeLevelWithCrtScreenSimple : FadeLevelAnim
{
    Rect m_ScreenRect;
    float m_FadeDuration = 0.2f;

    Color m_FadeOutColor = Color.white;
    Color m_FadeInColor = Color.white;
    
    void Start()
    {
        m_UseCrtScreenTex = true;
    }
    
    public override void StartFadeLevel()
    {
        base.StartFadeLevel();
        m_FadeOutColor = m_FadeInColor = Color.white;
        m_FadeOutColor.a = 0.0f;
        m_FadeInColor.a = 1.0f;
    }

    protected override void DrawFadeWait()
    {
        if (m_CapturedTexture == null)
        {
            return;
        }
        m_ScreenRect = new Rect(0, 0, Screen.width, Screen.height);
        GUI.color = m_FadeInColor;
        GUI.DrawTexture(m_ScreenRect, m_CapturedTexture);
    }
    
    protected override void DrawFadeIn()
    {
        if (m_CapturedTexture == null)
        {
            return;
        }
        m_ScreenRect = new Rect(0, 0, Screen.width, Screen.height);

        Color ColTemp = GUI.color;
        GUI.color = m_FadeInColor;
        GUI.DrawTexture(m_ScreenRect, m_CapturedTexture);
        // Restores the previous GUI tint so later OnGUI draws are not faded.
        GUI.color = ColTemp;
    }
    
    protected override void FixedUpdate_LL()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
            {
                // The fade-out has no duration here; the state advances on the first fixed step it
                // is seen.
                m_State = FadingState.FadeWait;
                break;
            }
            case FadingState.FadeWait:
            {
                // This state is waiting for the end of the fake FadeOut state.
                break;
            }
            case FadingState.FadeIn:
            {
                // Mathf.Lerp clamps its factor, so alpha reaches exactly 0 once 0.2 s have passed
                // since m_StartTime and the Done check below can succeed; at 0.1 s alpha is 0.5.
                m_FadeInColor.a = Mathf.Lerp(1.0f, 0.0f, (Time.fixedTime - m_StartTime) / m_FadeDuration);
                if (m_FadeInColor.a == 0.0f)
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
