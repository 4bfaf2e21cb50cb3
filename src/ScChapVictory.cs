/*
 * Displays a victory screen: on start it sets the GUI zoom centre, loads a background and plays a
 * win sound, then draws that background across the standard screen.
 */
using UnityEngine;

public class ScChapVictory : MonoBehaviour
{
    private Texture2D m_TexBackGround;

    private void Start()
    {
        GUIUtil.m_ZoomPos = new Vector2(512f, 384f);
        this.m_TexBackGround = Resources.Load("Skin/Dragonbox/Background/Fond1") as Texture2D;
        GOMusicMgr.PlayClip2D("Sounds/Menu/win-big-win2", 1f, false);
    }

    private void Update()
    {
    }

    private void OnGUI()
    {
        if (this.m_TexBackGround != null)
        {
            GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard, false), this.m_TexBackGround);
        }
    }
}
