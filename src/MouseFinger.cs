using UnityEngine;

/**
 * Some function to create an easy alternative to the input user.
 * Handle multi touch.
 */
public class MouseFinger {

    // Static member
    public static bool					m_IsMultiTouch = false;	// You have to set it up when you init your game.

    #region Define input name
    /*********************************************************************************************/
    public static bool IsTouchingSomething() {
        // Only touches that began this frame count, so a finger held from an earlier frame does
        // not report a new press.
        if(m_IsMultiTouch) {
            foreach(Touch curTouch in Input.touches) {
                if(curTouch.phase == TouchPhase.Began) {
                    return true;
                }
            }
        }
        // Reached also in multi-touch mode when no touch began, so a mouse or emulated "Fire1"
        // press still counts.
        return Input.GetButtonDown("Fire1");
    }
    /*********************************************************************************************/
    #endregion

    /*********************************************************************************************/
    /** Just return true if the _btnGao is currently touching a finger, and if it hase been touch 
        for the first time*/
    public static bool TestButtonDown(GameObject _btnGao) {
        // A null or inactive object is never pressed; this also avoids reading a component from a
        // missing object.
        if(_btnGao == null || !_btnGao.activeSelf) { return false; }
        return TestButtonDown(_btnGao.GetComponent<GUITexture>());
    }
    /*********************************************************************************************/
    /** Just return true if the _btnGao is currently touching a finger, and if it hase been release 
        for the first time*/
    public static bool TestButtonUp(GameObject _btnGao) {
        if(_btnGao == null || !_btnGao.activeSelf) { return false; }
        return TestButtonUp(_btnGao.GetComponent<GUITexture>(), true);
    }

    #region Test button Finger 
    /*********************************************************************************************/
    /** Just return true if the _gt is currently touching a finger, and if it hase been touch for 
        the first time*/
    public static bool TestButtonDown(GUIElement _gt) {
        if(m_IsMultiTouch) {
            foreach(Touch curTouch in Input.touches) {
                if(curTouch.phase == TouchPhase.Began) {
                    // Only the first touch that began this frame is tested; if it misses the
                    // element, later new touches are not checked.
                    return HitTest(_gt, curTouch.position);
                }
            }
        }
        else if(Input.GetButtonDown("Fire1")) {
            return HitTest(_gt, Input.mousePosition);
        }
        return false;
    }
    /*********************************************************************************************/
    /** Just return true if the touch is just ended, and this ended touch touched the Element 
        _gt(GUIElement)*/
    public static bool TestButtonUp(GUIElement _gt, bool _avoidDragEnd = true) {
        // A release that closes a drag is not treated as a button release, so dragging across a
        // button and lifting does not fire it.
        if(_avoidDragEnd && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd) {
            return false;
        }
        if(m_IsMultiTouch) {
            foreach(Touch curTouch in Input.touches) {
                if(curTouch.phase == TouchPhase.Ended) {
                    // As with presses, only the first touch that ended this frame is hit-tested.
                    return HitTest(_gt, curTouch.position);
                }
            }
        }
        else if(Input.GetButtonUp("Fire1")) {
            return HitTest(_gt, Input.mousePosition);
        }
        return false;
    }

    // may be replaced with a function who can test other occlusion, like a tag, name etc...
    private static bool HitTest(GUIElement _gt, Vector2 pos) {
        // The screen position gets z = 0 because the element hit test takes a three-component
        // point.
        return _gt.HitTest(new Vector3(pos.x, pos.y, 0));
    }

    #endregion

    #region Rect
    /*********************************************************************************************/
    /** Just return true if the _Where rect is currently touching a finger, and if it hase been 
        touch for the first time*/
    public static bool TestButtonDown(Rect _Where) {
        if(m_IsMultiTouch) {
            Vector2 posToTest;
            foreach(Touch curTouch in Input.touches) {
                posToTest = curTouch.position;
                if(curTouch.phase == TouchPhase.Began) {
                    // Touch and mouse positions have y growing upward from the bottom; Rect values
                    // here use y growing downward, so y is flipped. With a screen 800 high, y =
                    // 100 becomes 700.
                    posToTest.y = Screen.height - posToTest.y;
                    // Unlike the element overload, every touch that began this frame is tested, so
                    // any new finger inside the rect counts.
                    if(_Where.Contains(posToTest)) {
                        return true;
                    }
                }
            }
        }
        else if(Input.GetButtonDown("Fire1")) {
            Vector2 posToTest = Input.mousePosition;
            posToTest.y = Screen.height - posToTest.y;
            return _Where.Contains(posToTest);
        }
        return false;
    }

    /*********************************************************************************************/
    /** Just return true if the _Where rect is currently touching a finger, and if it hase been 
        released for the first time*/
    public static bool TestButtonUp(Rect _Where, bool _avoidDragEnd = true) {
        if(_avoidDragEnd && MouseUtil.Inst.m_CurrentEvt.m_Type == MouseUtil.Type.DragEnd) {
            return false;
        }
        if(m_IsMultiTouch) {
            Vector2 posToTest;
            foreach(Touch curTouch in Input.touches) {
                posToTest = curTouch.position;
                if(curTouch.phase == TouchPhase.Ended) {
                    posToTest.y = Screen.height - posToTest.y;
                    if(_Where.Contains(posToTest)) {
                        return true;
                    }
                }
            }
        }
        else {
            return TestButtonUpNoMultiTouch(_Where);
        }
        return false;
    }

    /// <summary>
    /// Mouse-only release test, also used as the single-touch branch of the release test above.
    /// </summary>
    public static bool TestButtonUpNoMultiTouch(Rect _Where) {
        if(Input.GetButtonUp("Fire1")) {
            Vector2 posToTest = Input.mousePosition;
            posToTest.y = Screen.height - posToTest.y;
            return _Where.Contains(posToTest);
        }

        return false;
    }

    public static bool TestRect(Rect _Where) {
        if(m_IsMultiTouch) {
            // With multi-touch there is no hover position, so this always reports false.
            return false;
        }
        Vector2 posToTest = Input.mousePosition;
        posToTest.y = Screen.height - posToTest.y;
        return _Where.Contains(posToTest);
    }

    /*********************************************************************************************/
    /** Just return true while the _Where rect is currently touching a finger*/
    public static bool TestButton(Rect _Where) {
        if(m_IsMultiTouch) {
            Vector2 posToTest;
            foreach(Touch curTouch in Input.touches) {
                posToTest = curTouch.position;
                // Every touch that is not cancelled counts, including ones that began or ended
                // this frame, so a held finger keeps this true.
                if(curTouch.phase != TouchPhase.Canceled) {
                    posToTest.y = Screen.height - posToTest.y;
                    if(_Where.Contains(posToTest)) {
                        return true;
                    }
                }
            }
        }
        else {
            return TestButtonNoMultiTouch(_Where);
        }
        return false;
    }

    public static bool TestButtonNoMultiTouch(Rect _Where) {
        if(Input.GetButton("Fire1")) {
            Vector2 posToTest = Input.mousePosition;
            posToTest.y = Screen.height - posToTest.y;
            return _Where.Contains(posToTest);
        }
        return false;
    }
    /*********************************************************************************************/
    #endregion
}
