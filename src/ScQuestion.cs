using UnityEngine;

/// <summary>
/// Modal yes/no popup driven by the caller's Update and OnGUI; the caller polls m_Answered, then
/// reads m_AnswerYes or m_AnswerNo, and may reuse the instance after Start again.
/// </summary>
public class ScQuestion
{
    private Texture2D m_TexFond;
    private Texture2D m_TexNo;
    private Texture2D m_TexYes;
    private Rect m_RFond = new Rect();
    private Rect m_RText = new Rect();
    private Rect m_RNo = new Rect();
    private Rect m_RYes = new Rect();
    private string m_Text = string.Empty;
    private float m_StartTime;
    // Permet de désactiver le "Non" comme après un Gameover où l'on ne peut pas revenir en arrière avec le niveau
    public bool m_ShowNo = true;
    // Contient les réponses
    public bool m_Answered;
    public bool m_AnswerYes;
    public bool m_AnswerNo;

    public void Start( string _Text )
    {
        m_TexFond = (Texture2D)Resources.Load("Images/SplashScreen/clavierV2/PopupConfirm");
        m_TexNo = (Texture2D)Resources.Load("Images/SplashScreen/clavierV2/Picto_No");
        m_TexYes = (Texture2D)Resources.Load("Images/SplashScreen/clavierV2/Picto_Ok");
        m_Text = TextMgr.Get(_Text);

        // Définition du fond en Réel X3 Y2
        m_RFond.width = m_TexFond.width * 3;
        m_RFond.height = m_TexFond.height * 2;
        m_RFond.x = GUIUtil.IpadScreen.x / 2 - m_RFond.width / 2;
        m_RFond.y = GUIUtil.IpadScreen.y / 2 - m_RFond.height / 2;

        m_StartTime = Time.time;


        float divider = 2;

        m_RNo.width = m_TexNo.width;
        m_RNo.height = m_TexNo.height;
        // With divider 2, No sits one button width in from the left edge and Yes one width in from
        // the right; both sit one button height above the bottom.
        m_RNo.x = m_RFond.x + (divider - 1) * m_RNo.width;
        m_RNo.y = m_RFond.y + m_RFond.height - divider * m_RNo.height;

        m_RYes.width = m_TexYes.width;
        m_RYes.height = m_TexYes.height;
        m_RYes.x = m_RFond.x + m_RFond.width - divider * m_RYes.width;
        m_RYes.y = m_RFond.y + m_RFond.height - divider * m_RYes.height;

        // Button positions are computed in reference coordinates from the unadapted background, so
        // the background must be adapted only after them.
        m_RFond = GUIUtil.AdaptToScreenR(m_RFond);
        m_RText = m_RFond;
        // Text area keeps the middle two thirds of the background; for a 600x400 background it is
        // 400x266 offset by 100 and 67.
        float ratio = 0.666f;
        float x = m_RText.width * ratio;
        float y = m_RText.height * ratio;
        m_RText.x += (m_RText.width - x) / 2;
        m_RText.y += (m_RText.height - y) / 2;
        m_RText.width = x;
        m_RText.height = y;

        m_RNo = GUIUtil.AdaptToScreenR(m_RNo);
        m_RYes = GUIUtil.AdaptToScreenR(m_RYes);
        // réinitialise les réponses pour cette utilisation
        ClearAnswers();
    }

    // Réinitialise / initialise les réponses afin de pouvoir se servir du ScQuestion plusieurs fois
    public void ClearAnswers()
    {
        m_Answered = false;
        m_AnswerYes = false;
        m_AnswerNo = false;
    }

    public void Update()
    {
        // On attend 0,2 seconde avant de recevoir des réponses ... sinon elles tombent a côté AVANT que l'Onguis Soit render !!!
        if (Time.time < m_StartTime + .2f)
            return;

        // Escape counts as No only while No is shown, so a popup without No can only be answered
        // with Yes or Return.
        if (Input.GetKeyDown(KeyCode.Escape) && m_ShowNo)
            m_Answered = m_AnswerNo = true;

        if (MouseFinger.TestButtonUp(m_RNo) && m_ShowNo)
            m_Answered = m_AnswerNo = true;
        // Yes is tested last, so if Yes and No land in the same frame both flags end up true.
        if (MouseFinger.TestButtonUp(m_RYes) || Input.GetKeyDown(KeyCode.Return))
            m_Answered = m_AnswerYes = true;
    }

    public void OnGUI()
    {
        // Once answered the popup stops drawing, even before the caller reacts.
        if (m_Answered)
            return;

        Color OldColor = GUI.color;

        // gestion de l'Alpha avant 0.5 s
        float alpha = 1;
        // Fades in linearly over 0.5 s: alpha 0 at start, 0.5 after 0.25 s, then 1.
        if (Time.time < m_StartTime + 0.5f)
            alpha = (Time.time - m_StartTime) / 0.5f;


        GUI.color = new Color(1f, 1f, 1f, alpha);

        GUI.DrawTexture(m_RFond, m_TexFond);

        if (m_ShowNo)
            GUI.DrawTexture(m_RNo, m_TexNo);
        GUI.DrawTexture(m_RYes, m_TexYes);

        Rect rText = GeometryUtil.ZoomRect(m_RText, 0.8f);
        FontMgr.GUILabel(rText, m_Text, GUI.color, 3, TextAnchor.MiddleCenter);

        GUI.color = OldColor;
    }
}
