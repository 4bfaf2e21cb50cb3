/*
 * Base state machine for a level transition. StartFadeLevel enters FadeOut; a subclass or
 * StartWait moves to FadeWait; StartFadeIn enters FadeIn; a subclass moves to Done. OnGUI calls
 * the draw hook for the current state, and Update and FixedUpdate forward to the _LL hooks, which
 * subclasses use to animate and advance the state. When m_UseCrtScreenTex is set, the screen is
 * captured first, and FadeOut begins only once the capture finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class FadeLevelAnim : MonoBehaviour
{
    public enum FadingState
    {
        FadeOut,
        FadeWait,
        FadeIn,
        Done
    }

    protected const string m_DefaultTexPath = "Std/Tex/Simple/White64";

    public Texture2D m_Texture;
    public Texture2D m_CapturedTexture;
    /// <summary>
    /// Starts at Done, so nothing is drawn until StartFadeLevel is called.
    /// </summary>
    protected FadingState m_State = FadingState.Done;
    protected float m_StartTime = 0.0f;
    protected bool m_UseCrtScreenTex = false;
    /// <summary>
    /// False while a screen capture is pending. Callers can poll IsReadyForFade.
    /// </summary>
    protected bool m_IsReadyForFade = true;

    public bool IsFadeLevelCompleted()
    {
        return (m_State == FadingState.Done);
    }

    public bool IsWaitingForLoading()
    {
        return (m_State == FadingState.FadeWait);
    }

    public bool IsReadyForFade()
    {
        return (m_IsReadyForFade);
    }

    public virtual void StartFadeLevel()
    {
        // m_StartTime is set before the capture, and CaptureScreen does not reset it. The
        // fade-out's elapsed time therefore includes the wait for the end of the frame.
        m_StartTime = Time.time;

        if (m_UseCrtScreenTex)
        {
            m_IsReadyForFade = false;
            StartCoroutine(CaptureScreen());
        }
        else
        {
            m_IsReadyForFade = true;
            m_State = FadingState.FadeOut;
        }
    }

    /// <summary>
    /// Call after target animation finish.
    /// </summary>
    public void StartWait()
    {
        m_State = FadingState.FadeWait;
    }

    /// <summary>
    /// Call when loading finished to start fading in.
    /// </summary>
    public void StartFadeIn()
    {
        m_StartTime = Time.time;
        m_State = FadingState.FadeIn;
    }

    public void OnGUI()
    {
        switch (m_State)
        {
            case FadingState.FadeOut:
                DrawFadeOut();
                break;
            case FadingState.FadeWait:
                DrawFadeWait();
                break;
            case FadingState.FadeIn:
                DrawFadeIn();
                break;
            case FadingState.Done:
                break;
        }
    }

    protected virtual void DrawFadeOut()
    {

    }

    protected virtual void DrawFadeWait()
    {
    }

    protected virtual void DrawFadeIn()
    {

    }

    protected IEnumerator CaptureScreen()
    {
        // Waiting for the end of the frame lets rendering finish before ReadPixels copies the
        // screen. Apply then uploads the pixels to the texture.
        yield return new WaitForEndOfFrame();

        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        texture.Apply();

        m_CapturedTexture = texture;
        m_IsReadyForFade = true;
        m_State = FadingState.FadeOut;
    }

    /// <summary>
    /// Not virtual. Subclasses hook in through Update_LL and FixedUpdate_LL.
    /// </summary>
    public void Update()
    {
        Update_LL();
    }

    public void FixedUpdate()
    {
        FixedUpdate_LL();
    }

    protected virtual void Update_LL()
    {
    }

    protected virtual void FixedUpdate_LL()
    {
    }

    public virtual void SetTexture(Texture2D _Tex)
    {
        m_Texture = _Tex;
    }
}
