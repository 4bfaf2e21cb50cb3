/*
 * Slides a full-screen tinted texture in from one screen edge during fade-out, holds it in place
 * during the wait, and slides it back out during fade-in. Start works out the offscreen starting
 * offset from m_Direction and the screen size at that moment. FixedUpdate_LL moves the offset over
 * m_FadeDuration and advances the state itself when each slide ends.
 */
using UnityEngine;

class FadeLevelAnimScroll : FadeLevelAnim
{
    public enum Direction
    {
        LeftToRight,
        RightToLeft,
        UpToDown,
        DownToUp
    }

    public Direction m_Direction;
    /// <summary>
    /// Length in seconds of each slide.
    /// </summary>
    public float m_FadeDuration = 0.5f;
    public Color m_Color = Color.white;

    private float m_ScrollValue = 0.0f;
    private float m_ScrollValueStart = 0.0f;
    private float m_ScrollValueEnd = 0.0f;

    void Start()
    {
        if (m_Texture == null)
        {
            m_Texture = Resources.Load(m_DefaultTexPath) as Texture2D;
        }

        switch (m_Direction )
        {
            case Direction.LeftToRight:
                // Example: LeftToRight on a 1280-wide screen starts at -1280 and ends at 0.
                // Halfway through the duration the offset is -640.
                m_ScrollValueStart = m_ScrollValue = -Screen.width;
                m_ScrollValueEnd = 0.0f;
                break;
            case Direction.RightToLeft:
                m_ScrollValueStart = m_ScrollValue = Screen.width;
                m_ScrollValueEnd = 0.0f;
                break;
            case Direction.UpToDown:
                m_ScrollValueStart = m_ScrollValue = -Screen.height;
                m_ScrollValueEnd = 0.0f;
                break;
            case Direction.DownToUp:
                m_ScrollValueStart = m_ScrollValue = Screen.height;
                m_ScrollValueEnd = 0.0f;
                break;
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
        GUI.color = m_Color;
        GUI.depth = -10;

        switch (m_Direction)
        {
            case Direction.LeftToRight:
            case Direction.RightToLeft:
                GUI.DrawTexture(new Rect(m_ScrollValue, 0, Screen.width, Screen.height), m_Texture);
                break;
            case Direction.UpToDown:
            case Direction.DownToUp:
                GUI.DrawTexture(new Rect(0, m_ScrollValue, Screen.width, Screen.height), m_Texture);
                break;
        }
    }

    protected override void FixedUpdate_LL()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
                // Lerp: start value, end value, time in seconds.
                m_ScrollValue = Mathf.Lerp(m_ScrollValueStart, m_ScrollValueEnd, (Time.fixedTime - m_StartTime) / m_FadeDuration);

                if (m_ScrollValue == m_ScrollValueEnd)
                {
                    // Reaching the end moves to FadeWait here, so this subclass does not need
                    // StartWait to be called.
                    m_State = FadingState.FadeWait;
                }
                break;
            case FadingState.FadeWait:
                break;
            case FadingState.FadeIn:
                // Lerp: start value, end value, time in seconds.
                m_ScrollValue = Mathf.Lerp(m_ScrollValueEnd, m_ScrollValueStart, (Time.fixedTime - m_StartTime) / m_FadeDuration);

                if (m_ScrollValue == m_ScrollValueStart)
                {
                    m_State = FadingState.Done;
                }
                break;
            case FadingState.Done:
                break;
        }
    }
}
