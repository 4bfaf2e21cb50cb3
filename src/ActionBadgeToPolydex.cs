/*
 * Animates a badge from a stacked spawn position into the polydex button. The badge wobbles about
 * Y, holds still, flies to the button on an eased path, then hides while the button pulses in
 * scale. A private State enum sequences these phases in Update_LL, each timed from m_StartTime,
 * which is reset at every transition. The prefab and the button are cached in static fields shared
 * by all instances, the button taken from the current ScPlayLevel scene. Update_LL returns false
 * once the pulse ends, and Abort destroys the badge in any phase.
 */
using UnityEngine;

public class ActionBadgeToPolydex : ActionBase
{
    private enum State
    {
        Appear,
        Show,
        Move,
        EnterBook,
    }

    public bool m_IsPlaying;
    private State m_CrtState;
    private TutoBk.BadgeInfo m_BadgeInfo;
    private Vector2 m_StartPos = Vector2.zero;
    private Vector2 m_MoveDir = Vector2.zero;

    private Vector2 m_InitBadgePos = Vector2.zero;
    private Vector2 m_BadgePos = Vector2.zero;
    private static GameObject m_BadgePrefab = null;
    private GameObject m_BadgeGO;
    private static GameObject m_BookGO;

    private float m_StartTime;
    public float m_AppearDuration = 2.0f;
    public float m_ShowDuration = 0.3f;
    public float m_MoveDuration = 0.4f;
    public float m_EnterDuration = 0.5f;
    private float m_MoveSpeed;
    private float m_MoveMagnitude;

    private bool m_IsRotRight = true;
    private float m_BadgeRot = 0.0f;
    private float m_BadgeRotSpeed = 1000f;
    private int m_NbRotations = 10;
	
    private float m_BookScale = 1f;
    private Vector3 m_BookInitScale = Vector3.one;

    public ActionBadgeToPolydex(TutoBk.BadgeInfo _BadgeInfo, int _Index)
    {
        if (m_BadgePrefab == null)
            m_BadgePrefab = Resources.Load("Prefabs/Badge") as GameObject;

        if (m_BookGO == null)
            m_BookGO = (ScBase.m_ScBaseInst as ScPlayLevel).m_BtPolydex;

        m_BadgeInfo = _BadgeInfo;

        // Each index moves the spawn point 15 units down from y = 40, so index 0 spawns at 40 and
        // index 2 at 10.
        m_StartPos = new Vector2(0, 40 - _Index * 15);

        Vector2 BookPos = m_BookGO.transform.position;
        // The offset runs from the spawn point to the button's world position. Its length becomes
        // the distance travelled, and the normalized vector becomes the direction.
        Vector2 Offset = (BookPos - m_StartPos);
        m_MoveDir = new Vector2(Offset.x, Offset.y);
        m_MoveMagnitude = m_MoveDir.magnitude;
        m_MoveSpeed = m_MoveDir.magnitude / m_MoveDuration;
        m_MoveDir.Normalize();

        // This replaces the 2.0 initializer: 10 * 90 / 1000 = 0.9 s, which is ten 90-degree sweeps
        // at 1000 degrees per second.
        m_AppearDuration = (m_NbRotations * 90) / m_BadgeRotSpeed;
    }

    override public void StartAction()
    {
        m_StartTime = Time.time;
        m_IsPlaying = true;

        m_BadgeGO = GameObject.Instantiate(m_BadgePrefab) as GameObject;
        m_BadgeGO.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        m_BadgeGO.transform.position = m_StartPos;
        m_BadgePos = m_BadgeGO.transform.position;
        // This stored spawn position is the origin that every move offset is added to.
        m_InitBadgePos = m_BadgePos;

        Badge B = m_BadgeGO.GetComponent<Badge>();
        B.m_BadgeInfo = m_BadgeInfo;
        m_CrtState = State.Appear;
    }

    override public bool Update_LL()
    {
        if (m_IsPlaying)
        {
            float ElapsedTime = Time.time - m_StartTime;
            switch (m_CrtState)
            {
                case State.Appear:
                {
                    if (ElapsedTime < m_AppearDuration)
                    {
                        // The angle ping-pongs between 0 and 90 degrees. The clamps keep a large
                        // deltaTime step from overshooting either end.
                        if (m_IsRotRight)
                        {
                            m_BadgeRot += m_BadgeRotSpeed * Time.deltaTime;
                            if (m_BadgeRot >= 90)
                            {
                                m_IsRotRight = false;
                                m_BadgeRot = 90;
                            }
                        }
                        else
                        {
                            m_BadgeRot -= m_BadgeRotSpeed * Time.deltaTime;
                            if (m_BadgeRot <= 0)
                            {
                                m_IsRotRight = true;
                                m_BadgeRot = 0;
                            }
                        }
                        m_BadgeGO.transform.rotation = Quaternion.Euler(0, m_BadgeRot, 0);
                    }
                    else
                    {
                        // The badge is set flat again before the hold, however far the last sweep
                        // had turned it.
                        m_BadgeGO.transform.rotation = Quaternion.Euler(0, 0, 0);
                        m_CrtState = State.Show;
                        m_StartTime = Time.time;
                    }
                    break;
                }
                case State.Show:
                {
                    if (ElapsedTime >= m_ShowDuration)
                    {
                        m_CrtState = State.Move;
                        m_StartTime = Time.time;
                    }
                    break;
                }
                case State.Move:
                {
                    if (ElapsedTime < m_MoveDuration)
                    {
                        // The x and y components use different easing curves over the same
                        // 0..m_MoveMagnitude range, so the badge follows a curved path instead of
                        // a straight line.
                        float x = InterpolateFct.Interpol(InterpolateFct.Equations.SineEaseOut, ElapsedTime, 0f, m_MoveMagnitude, m_MoveDuration);
                        float y = InterpolateFct.Interpol(InterpolateFct.Equations.SineEaseIn, ElapsedTime, 0f, m_MoveMagnitude, m_MoveDuration);

                        Vector2 Offset = new Vector2(m_MoveDir.x * x, m_MoveDir.y * y);
                        m_BadgePos = m_InitBadgePos + Offset;

                        m_BadgeGO.transform.position = m_BadgePos;
                    }
                    else
                    {
                        // The badge is hidden rather than destroyed here, and is destroyed only
                        // when the book pulse ends.
                        m_BadgeGO.SetActive(false);
                        m_CrtState = State.EnterBook;
                        m_StartTime = Time.time;
                        // The button's current scale is captured as the base that the pulse
                        // multiplies.
                        m_BookInitScale = m_BookGO.transform.localScale;
                    }
                    break;
                }
                case State.EnterBook:
                {
                    if (ElapsedTime < m_EnterDuration)
                    {
                        if (m_BadgeGO.activeSelf)
                            m_BadgeGO.SetActive(false);

                        // Folding the time makes the factor rise, then fall back symmetrically. At
                        // half of m_EnterDuration the input peaks at 0.5; for example, 0.375 s of
                        // 0.5 s gives 0.75, which folds to 0.25.
                        float TimeNormalized = ElapsedTime / m_EnterDuration;
                        if (TimeNormalized > 0.5f)
                            TimeNormalized = 1 - TimeNormalized;

                        m_BookScale = InterpolateFct.QuadEaseInOut(TimeNormalized, 1f, 0.6f, 1.0f);
                        Vector3 NewScale = m_BookInitScale * m_BookScale;
                        m_BookGO.transform.localScale = NewScale;
                    }
                    else
                    {
                        GameObject.Destroy(m_BadgeGO);
                        m_BadgeGO = null;
                        // Clearing m_IsPlaying makes this and every later Update_LL return false.
                        m_IsPlaying = false;
                    }
                    break;
                }
            }
        }
        return m_IsPlaying;
    }

    override public void Abort()
    {
        base.Abort();
        m_IsPlaying = false;
        // Abort destroys the badge whichever phase is active.
        if (m_BadgeGO != null)
        {
            GameObject.Destroy(m_BadgeGO);
            m_BadgeGO = null;
        }
    }

    override public void EndAction()
    {
    }
}
