/*
 * Tutorial hand animations built on TutoShowTexture. TutoFadePointingAnim shows one hand texture
 * that holds for m_WaitBeforeFadeDuration and then fades between two alphas. A small state machine
 * in its Update_LL switches to an empty action set once that time has passed. TutoMoveHandAnim
 * moves a hand texture over three timed phases, either in a line or along a circle. It can also
 * move a translucent card in step and drive a swipe trail that follows the hand each frame. Both
 * choose the hand texture from HandState, add texture descriptions, and let the base class turn
 * them into running actions.
 */
using UnityEngine;

public class TutoFadePointingAnim : TutoShowTexture{

    private enum State {
        ShowPointingHand,
        StartFadePointingHand,
        StopFadePointingHand,
    }

    private State       m_State;
    private float       m_StateStartTime;
    public float        m_WaitBeforeFadeDuration;
    public float        m_EndAlpha;
    public HandState    m_HandState;
    private float       m_TotalDuration;
    public Vector2      m_StartPos          = Vector2.zero;
    public float        m_FadeDuration      = 0.5f;
    public float        m_StartAlpha        = 1.0f;
    
    /// <summary>
    /// With _FadeOut true the hand goes from fully opaque to invisible over 0.5 s. With false it
    /// fades in from 0 to 1 over a quicker 0.15 s.
    /// </summary>
    public TutoFadePointingAnim(bool _FadeOut = true){
        if (_FadeOut) {
            m_StartAlpha    = 1.0f;
            m_EndAlpha      = 0.0f;
        }
        else {
            m_StartAlpha = 0f;
            m_EndAlpha = 1.0f;
            m_FadeDuration = 0.15f;
        }
    }
    
     public override void StartAction()
    {
        // The base StartAction runs PrepareAction on the just-cleared lists. PrepareFadeHand then
        // clears again, adds the hand and restarts the base, so the fade is what actually plays.
        Clear();
        base.StartAction();

        PrepareFadeHand();
    }

    public void PrepareFadeHand(){
        Clear();

        // Prepare hand state
        string TexHand_ = "Std/Tex/Tuto/HandPoint";
        // HandState.Drag has no case here, so it keeps the HandPoint default.
        switch (m_HandState) {
            case HandState.Point:           { TexHand_ = "Std/Tex/Tuto/HandPoint"; }    break;
            case HandState.Click:           { TexHand_ = "Std/Tex/Tuto/HandClick"; }    break;
            case HandState.PinchIn:         { TexHand_ = "Std/Tex/Tuto/PinchIn"; }      break;
            case HandState.PinchOut:        { TexHand_ = "Std/Tex/Tuto/PinchOut"; }     break;
            case HandState.TranslateStart:  { TexHand_ = "Std/Tex/Tuto/Translate"; }    break;
            case HandState.TranslateMove:   { TexHand_ = "Std/Tex/Tuto/Translate2"; }   break;
        }

        Texture2D TexHand       = (Texture2D)Resources.Load(TexHand_);
        // The hand is placed at m_StartPos shifted by m_TutoHandOffset, at the texture's pixel
        // size. The resource must exist: a failed load yields null and TexHand.width would throw.
        Rect TutoRectBubble     = new Rect(m_StartPos.x + m_TutoHandOffset.x, m_StartPos.y + m_TutoHandOffset.y, TexHand.width, TexHand.height);

        // Arguments are delay 0, phase-1 idle m_WaitBeforeFadeDuration and phase-3 idle 0. The
        // hand holds at m_StartAlpha for the wait, then fades over m_FadeDuration. Its start and
        // end positions match, so the base takes its alpha-only branch.
        AddTexture(TutoRectBubble, m_StartAlpha, m_EndAlpha, m_FadeDuration, TexHand, 0, m_WaitBeforeFadeDuration, 0);
        // For example, a 1.0 s wait and a 0.5 s fade give 1.5 s, after which Update_LL calls
        // StopFade.
        m_TotalDuration = m_FadeDuration + m_WaitBeforeFadeDuration;

        // Restarting also resets m_StartTime, so the base m_TimeEnd timeout counts from here. A
        // total longer than m_TimeEnd is cut off by that timeout first.
        base.StartAction();

        m_State = State.StartFadePointingHand;
        m_StateStartTime = Time.time;
    }

    public void StopFade() {
        // Restarting with empty lists takes the hand off screen. The state change below keeps
        // Update_LL from calling this again.
        Clear();
        base.StartAction();

        m_State = State.StopFadePointingHand;
        m_StateStartTime = Time.time;
    }

    public override bool Update_LL() {
        switch(m_State){
            case State.StartFadePointingHand: {
                // The comparison is strict, so the stop happens on the first frame after the total
                // time.
                if (Time.time > (m_StateStartTime + m_TotalDuration)) {
                    StopFade();
                }
            } break;
            case State.StopFadePointingHand: {
            } break;
        }

        return base.Update_LL();
    }
};

/// <summary>
/// The hand idles for m_IdlePhase1Duration, moves over m_MvtPhase2Duration, then idles for
/// m_IdlePhase3Duration.
/// </summary>
public class TutoMoveHandAnim : TutoShowTexture {
    
    public HandState    m_HandState     = HandState.Point;
    public Vector2      m_StartPos      = Vector2.zero;

    public Vector2      m_EndPos        = Vector2.zero;
    public Vector2      m_CenterPos     = Vector2.zero;
    /// <summary>
    /// A nonzero radius switches to circular motion around m_CenterPos; zero means a straight line.
    /// </summary>
    public float        m_CircleRadius  = 0.0f;
    public float        m_CircleAngle   = Mathf.PI;
    public float        m_StartAngle    = 0f;

    public float        m_IdlePhase1Duration = 0.0f;
    public Vector2      m_TexOffsetPos = Vector2.zero;
    public float        m_MvtPhase2Duration = 1.0f;
    public float        m_IdlePhase3Duration = 0.0f;
    
    public Texture2D    m_TexCard;
    public bool         m_HasSwipeTrail             = false;
    public bool         m_KeepCreatedSwipeTrail     = false;
    public SwipeTrail   m_SwipeTrail                = null;

    /// <summary>
    /// The trail point sits 32 px right of and below the hand texture's position.
    /// </summary>
    Vector2             m_SwipeTrailOffset          = new Vector2(32, 32);
    
    public TutoMoveHandAnim()
    {
        
    }

    public override void PrepareAction()
    {
        // Prepare hand state
        string TexHand_ = "Std/Tex/Tuto/HandPoint";
        switch (m_HandState) {
            case HandState.Point:           { TexHand_ = "Std/Tex/Tuto/HandPoint"; }    break;
            case HandState.Drag:            { TexHand_ = "Std/Tex/Tuto/HandDrag"; }    break;
            case HandState.Click:           { TexHand_ = "Std/Tex/Tuto/HandClick"; }    break;
            case HandState.PinchIn:         { TexHand_ = "Std/Tex/Tuto/PinchIn"; }      break;
            case HandState.PinchOut:        { TexHand_ = "Std/Tex/Tuto/PinchOut"; }     break;
            case HandState.TranslateStart:  { TexHand_ = "Std/Tex/Tuto/Translate"; }    break;
            case HandState.TranslateMove:   { TexHand_ = "Std/Tex/Tuto/Translate2"; }   break;
        }
        Texture2D TexHand       = (Texture2D)Resources.Load(TexHand_);

        Clear();

        // Show card
        if (m_TexCard != null) {
            // The card follows the hand's path and timing, offset by m_TexOffsetPos instead of the
            // hand offset. It is added first, so the hand ends up last in the list.
            AddTexture(m_StartPos + m_TexOffsetPos, m_EndPos + m_TexOffsetPos, m_MvtPhase2Duration, m_TexCard, 0f, m_IdlePhase1Duration, m_IdlePhase3Duration);
            ShowTexture ShowTex = m_LTexture[m_LTexture.Count - 1];
            // This edits the last list entry directly. For a card whose start and end match,
            // differing alphas make the base take its alpha branch; equal ones would send it to
            // the static branch, which ignores alpha.
            ShowTex.m_StartAlpha = 0.3f;
            ShowTex.m_EndAlpha = 0.31f;
        }

        // Show hand
        if (m_CircleRadius != 0.0f) {
            // AddTextureMoveCircle sets m_IsCircleMotion, and Clear does not reset it. From then
            // on the card and any later textures of this object are also built as circle actions.
            AddTextureMoveCircle(m_StartPos + m_TutoHandOffset, m_EndPos + m_TutoHandOffset, m_CenterPos + m_TutoHandOffset, m_CircleRadius, m_CircleAngle, m_StartAngle, m_MvtPhase2Duration, TexHand, 0, m_IdlePhase1Duration, m_IdlePhase3Duration);
        }
        else {
            AddTexture(m_StartPos + m_TutoHandOffset, m_EndPos + m_TutoHandOffset, m_MvtPhase2Duration, TexHand, 0, m_IdlePhase1Duration, m_IdlePhase3Duration);
        }

        // Make them move
        base.PrepareAction();

        // Swipe trail
        if (m_HasSwipeTrail) {
            // base.PrepareAction has already run, so m_CurrentActionShowTexture is the hand's
            // action, the last one built.
            Vector2 SwipeTrailPos = m_CurrentActionShowTexture.m_Pos + m_SwipeTrailOffset;

            // A kept trail is reused across restarts. Otherwise a new one starts at the hand's
            // screen position.
            if (m_SwipeTrail == null || !m_KeepCreatedSwipeTrail) {
                m_SwipeTrail = new SwipeTrail(12);
                m_SwipeTrail.DragStart(GUIUtil.AdaptToScreen(SwipeTrailPos), false);
            }
        }
    }

    public override bool Update_LL()
    {
        if (m_HasSwipeTrail) {
            if (m_SwipeTrail != null) {
                // This feeds the trail the hand's current position every frame, converted with
                // GUIUtil.AdaptToScreen like the start point.
                m_SwipeTrail.DragUpdate(null, GUIUtil.AdaptToScreen(m_CurrentActionShowTexture.m_Pos + m_SwipeTrailOffset));
            }
        }

        return base.Update_LL();
    }

    public override void EndAction()
    {
        // A kept trail is not ended here, so it carries over to the next PrepareAction.
        if (m_SwipeTrail != null && m_KeepCreatedSwipeTrail == false) {
            m_SwipeTrail.DragEnd();
        }

        base.EndAction();
    }

    public void DestroyTrail()
    {
        if (m_SwipeTrail != null && m_KeepCreatedSwipeTrail == false) {
            m_SwipeTrail.DestroyTrail();
        }
    }
};
