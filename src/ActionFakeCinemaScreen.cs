/*
 * Draws black letterbox bars at the top and bottom of the screen that slide in over
 * m_ApparitionLength seconds, stay while Visible, and slide out after StartDisappearing is called.
 * Update_LL sets the bar height according to the state and rebuilds both rectangles through
 * ComputeRect. OnGUI draws them by tinting a white texture black.
 */
using UnityEngine;

public class ActionFakeCinemaScreen : ActionBase
{
    public enum State
    {
        Invisible,
        Appearing,
        Visible,
        Disappearing
    }


    public State m_State;
    public float m_StartTime;

    public float m_ApparitionLength = 1.0f; // Length in seconds

    public float m_BlackRectHeight;
    public float m_BlackRectHeightFinal;

    public Rect m_RectTop;
    public Rect m_RectBottom;

    public Texture2D m_Tex;


    public ActionFakeCinemaScreen()
    {
        m_Tex = Resources.Load("Images/Fx/white64") as Texture2D;
    }

    public override void StartAction()
    {
        m_StartTime = Time.fixedTime;
        m_State = State.Appearing;
        m_BlackRectHeight = 0;
        // Screen.height is an int, so this is integer division: 1080 gives 135 and 1000 gives 125.
        m_BlackRectHeightFinal = Screen.height / 8;
        ComputeRect();
    }

    public void StartDisappearing()
    {
        m_StartTime = Time.fixedTime;
        m_State = State.Disappearing;
    }

    public override bool Update_LL()
    {
        switch (m_State)
        {
            case State.Appearing:
                // Linear growth from zero: with a final height of 135 and a length of 1, half a
                // second in gives 67.5.
                m_BlackRectHeight = (Time.fixedTime - m_StartTime) * m_BlackRectHeightFinal / m_ApparitionLength;
                if (Time.fixedTime > m_StartTime + m_ApparitionLength)
                {
                    m_State = State.Visible;
                    m_BlackRectHeight = m_BlackRectHeightFinal;
                }
                break;

            case State.Disappearing:
                // Mirror of the appearing ramp, shrinking from the final height to zero; the
                // action ends when it reaches Invisible.
                m_BlackRectHeight = m_BlackRectHeightFinal - (Time.fixedTime - m_StartTime) * m_BlackRectHeightFinal / m_ApparitionLength;
                if (Time.fixedTime > m_StartTime + m_ApparitionLength)
                {
                    m_State = State.Invisible;
                    m_BlackRectHeight = 0;
                    ComputeRect();
                    return false;
                }
                break;
        }

        ComputeRect();

        return true;
    }

    public void ComputeRect()
    {
        m_RectTop.x = 0;
        m_RectTop.y = 0;
        m_RectTop.width = Screen.width;
        m_RectTop.height = m_BlackRectHeight;

        m_RectBottom.x = 0;
        // The bottom bar starts its own height above the screen bottom.
        m_RectBottom.y = Screen.height - m_BlackRectHeight;
        m_RectBottom.width = Screen.width;
        m_RectBottom.height = m_BlackRectHeight;
    }

    public override bool OnGUI()
    {
        if (m_State != State.Invisible )
        {
            Color c = GUI.color;
            GUI.color = Color.black;
            GUI.DrawTexture(m_RectTop, m_Tex);
            GUI.DrawTexture(m_RectBottom, m_Tex);
            // Restores the previous tint so later GUI drawing is unaffected.
            GUI.color = c;
            return true;
        }

        return false;
    }
}
