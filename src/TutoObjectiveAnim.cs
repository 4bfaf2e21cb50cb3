/*
 * Shows a tutorial objective: a bubble texture fades from alpha 0 to 1 over 0.5 s, then holds for
 * 4 s, with the objective string laid out centred inside it. The constructor sets the string and
 * what fraction of the bubble's width and height the text box takes.
 */
using UnityEngine;

public class TutoObjectiveAnim : TutoShowTexture{

    private enum State {
        ShowObjective,
        StartFadeObjective,
        StopFadeObjective,
    }

    
    public float        m_StartAlpha        = 0.0f;
    public float        m_DisplayDuration   = 4.0f;
    public float        m_FadeDuration      = 0.5f;
    public float        m_EndAlpha          = 1.0f;
    public string       m_ObjectiveStr      = string.Empty;
    public Vector2      m_TextWidthRatio    = new Vector2(0.5f, 0.5f);

    public Vector2      m_StartPos          = Vector2.zero;


    public TutoObjectiveAnim(string _Obj, float _WRatio = 0.5f, float _HRatio = 0.5f){
        m_ObjectiveStr = _Obj;
        m_TextWidthRatio.x = _WRatio;
        m_TextWidthRatio.y = _HRatio;
    }
    
     public override void StartAction()
    {
        Clear();
        base.StartAction();

        PrepareFadeTexture();
    }

    public void PrepareFadeTexture() {
        Clear();

        Texture2D Tex       = (Texture2D)Resources.Load("Images/Tutorial/TutoBubble");
        Rect TutoRectBubble = new Rect(m_StartPos.x, m_StartPos.y, Tex.width, Tex.height);

        // A phase-3 idle of m_DisplayDuration holds the bubble at m_EndAlpha after the fade.
        AddTexture(TutoRectBubble, m_StartAlpha, m_EndAlpha, m_FadeDuration, Tex, 0, 0, m_DisplayDuration);

        // For a 400 px wide bubble with ratio 0.5, the x offset is 400*0.5*0.5 = 100 and the text
        // box is 200 px wide, leaving 100 px on each side.
        Vector2 TextPos     = m_StartPos + new Vector2(Tex.width * 0.5f * (1.0f - m_TextWidthRatio.x), Tex.height * 0.5f * (1.0f - m_TextWidthRatio.y));
        AddText(m_ObjectiveStr, new Rect(TextPos.x, TextPos.y, Tex.width * m_TextWidthRatio.x, Tex.height * m_TextWidthRatio.y), -6, FontMgr.Type.Title, 1);

        base.StartAction();
    }

    public void StopFade() {
        Clear();
        base.StartAction();
    }

    public override bool Update_LL(){
        // The base update is never called, so m_ActionMgr.Update, the timeout and the finish
        // checks don't run from here.
        return false;
    }
}
