/*
 * A Button holding a boolean that flips on each InputDown while the button is activated. It shows
 * a tick or a cross texture for the current state. Draw places the texture as a square at the left
 * of the button's rect and the button's name as a label in the remaining space. A static counter
 * gives each instance a distinct name.
 */
using System;
using UnityEngine;

public class ButtonToogle : Button
{
    /// <summary>
    /// Loaded from Resources in Init. If the tick or cross texture is missing, m_Texture is null
    /// and Size is left unchanged.
    /// </summary>
    private Texture2D m_txtTick;
    private Texture2D m_txtCross;
    public Boolean m_Toggle;
    /// <summary>
    /// Stored by the constructor but not used by Draw, which labels the button with m_BtName.
    /// </summary>
    public String m_Info = "Info";

    public ButtonToogle(String _info, Boolean _value = false)
    {
        m_Info = _info;
        Init(_value);
    }

    private void Init(Boolean _value)
    {
        m_txtTick = Resources.Load("Std/Tex/Dialog/tick") as Texture2D;
        m_txtCross = Resources.Load("Std/Tex/Dialog/cross") as Texture2D;
        m_Toggle = _value;
        m_Texture = _value ? m_txtTick : m_txtCross;

        if (m_Texture != null)
        {
            this.Size = new Vector2(m_Texture.width, m_Texture.height);
        }
        // The counter rises with every instance, so the first toggle is "BtToggle0", the next
        // "BtToggle1", and so on. This keeps ButtonMgr's name-based checks from treating two
        // toggles as the same button.
        this.m_BtName = "BtToggle" + m_NbrBtToggle++;
        
        this.InputDown += Clicked;
        this.IsGreyed = false;
    }

    /// <summary>
    /// Does nothing while the button is not activated.
    /// </summary>
    public void Clicked()
    {
        if (this.m_Activated)
        {
            m_Toggle = !m_Toggle;
            if (m_Toggle)
            {
                m_Texture = m_txtTick;
            }
            else
            {
                m_Texture = m_txtCross;
            }
        }
    }

    public override void Draw()
    {
        // Example: a 200×40 rect gets a 40×40 icon at its left. The label area is then 160 wide,
        // placed at xMax - 160, which is x + 40, and shrunk by ZoomRect to 0.8.
        Rect myRct = GetRect();
        float size = Mathf.Min(myRct.width, myRct.height);

        myRct.height = size;
        myRct.width = size;
        myRct.x = GetRect().x;
        GUI.DrawTexture(GUIUtil.AdaptToScreenR(myRct), m_Texture);

        myRct.width = GetRect().width - myRct.width;
        myRct.x = GetRect().xMax - myRct.width;
        FontMgr.GUILabel(GUIUtil.AdaptToScreenR(GeometryUtil.ZoomRect(myRct, 0.8f)), m_BtName, 2, TextAnchor.MiddleCenter, false, true);
    }

    /// <summary>
    /// Shared by all toggles and never reset.
    /// </summary>
    static Int32 m_NbrBtToggle = 0;
}
