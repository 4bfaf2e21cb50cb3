/*
 * A ButtonMenu with no initial buttons and no box. Its toggle runs once at construction and is
 * then unhooked from clicks, so only SetOpenValue changes whether Draw shows its buttons.
 */
using UnityEngine;

public class ButtonContainer : ButtonMenu {

    public ButtonContainer(string _name, Vector2 _pos, Vector2 _size, bool _ForcePos = true)
        : base(_name, _pos, _size, new Button[0]) {

        m_ForcePos = _ForcePos;
        ClickBtMenu();
        InputUp -= new BtEvent(ClickBtMenu);

        m_DrawBox = false;
    }

    public override void Draw() {       
        
            if (m_IsOpen) {
                DrawBtMenu();
            }

    }

    public void SetOpenValue(bool _v) {
        if (_v && !m_IsOpen || !_v && m_IsOpen) {
            ClickBtMenu();
        }
    }
}
