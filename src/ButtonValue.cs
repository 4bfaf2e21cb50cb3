/*
 * A Button that shows and edits a single value of type T. The constructor picks the editing
 * behaviour from T's type name: a bool flips on release; an int or float, when _option is set,
 * changes while dragged sideways; an enum cycles to its next value on release. All writes go
 * through Encode, which converts back to T. Draw shows a texture registered for the current value
 * when there is one; otherwise, or also when m_DrawBoth is set, it shows an IMGUI text field or
 * button suited to the type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonValue<T> : Button
{
    private T m_Value;
    /// <summary>
    /// Enum value names, in the order Enum.GetValues returns them. The enum branch cycles through
    /// them.
    /// </summary>
    private List<String> m_EnumValue;
    /// <summary>
    /// Float accumulator used while dragging. Small steps add up here before the value is rounded
    /// and written back.
    /// </summary>
    private float m_Increment;
    private Boolean m_drag;
    private Dictionary<T, Texture2D> m_DTex;
    public bool m_DrawBoth;
    /// <summary>
    /// T's full type name, for example "System.Int32", or "Enum" for enum types. Both the
    /// constructor and Draw switch on this string.
    /// </summary>
    private String m_VType = String.Empty;
    private float m_speed = 1.0f;
    /// <summary>
    /// Change applied per BTUpdate when the mouse is a full button width away from the centre. It
    /// is scaled down by m_speed.
    /// </summary>
    private float m_step = 0.25f;
    public bool m_WriteEnabled = true;

    /// <summary>
    /// Converts the rect's pixel position to a screen percentage. The size is passed on
    /// unconverted.
    /// </summary>
    public ButtonValue(T _default, String _name, Rect _R, Boolean _writeEnabled = true, Boolean _option = false) :
        this(_default, _name, ScreenMgr.m_Inst.PixelToPctgScreen(GeometryUtil.GetPosFromRect(_R)), GeometryUtil.GetSizeFromRect(_R), _writeEnabled, _option)
    {

    }

    public ButtonValue(T _default, String _name, Vector2 _pos, Vector2 _size, Boolean _writeEnabled = true, Boolean _option = false)
        : base(_name, _pos, _size)
    {
        m_WriteEnabled = _writeEnabled;
        this.m_Value = _default;

        this.m_VType = typeof(T).ToString();
        // Enum detection uses the runtime type of _default.
        if (m_Value.GetType().IsEnum)
        {
            m_VType = "Enum";
            this.m_EnumValue = new List<String>();
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                this.m_EnumValue.Add(value.ToString());
            }
        }

        if (m_WriteEnabled && m_VType == "System.Boolean")
        {
            this.InputUp += delegate()
            {
                // T is generic, so the value is compared through its text.
                if (m_Value.ToString() == "True")
                {
                    m_Value = Encode(false);
                }
                else
                {
                    m_Value = Encode(true);
                }
            };
        }
        else if (m_WriteEnabled && _option && m_VType.Contains("Int"))
        {
            this.InputDown += delegate()
            {
                m_Increment = (int)(int.Parse(this.m_Value.ToString()));
            };

            this.Input += delegate()
            {
                m_drag = true;
            };

            this.BTUpdate += delegate()
            {
                if (m_drag)
                {
                    // Speed is the mouse's horizontal distance from the button centre divided by
                    // the button width. Example: width 200 with centre at x=500 and mouse at x=600
                    // gives speed 0.5, so each update adds 0.25 × 0.5 = 0.125. From 10, five
                    // updates reach 10.625, which "F0" rounds to 11.
                    m_speed = Mathf.Abs(UnityEngine.Input.mousePosition.x - (m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)) / m_GRct.ScreenRect.width;
                    if (UnityEngine.Input.mousePosition.x < m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)
                    {
                        m_Increment -= m_step * m_speed;
                        m_Value = Encode((int)int.Parse(m_Increment.ToString("F0")));

                    }
                    else if (UnityEngine.Input.mousePosition.x > m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)
                    {
                        m_Increment += m_step * m_speed;
                        m_Value = Encode((int)int.Parse(m_Increment.ToString("F0")));
                    }

                    // The drag also ends when the mouse is released anywhere in the standard
                    // screen rect, not only on this button.
                    if (MouseFinger.TestButtonUp(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard)))
                    {
                        m_drag = false;
                    }
                }

            };
            this.InputUp += delegate()
            {
                m_drag = false;
            };
        }
        else if (m_WriteEnabled && _option && (m_VType == "System.Double" || m_VType == "System.Float" || m_VType == "System.Single"))
        {
            this.InputDown += delegate()
            {
                // float.Parse also converts a double value's text; Encode converts the result to T.
                m_Increment = float.Parse(this.m_Value.ToString());
            };

            this.Input += delegate()
            {
                m_drag = true;
            };

            this.BTUpdate += delegate()
            {
                if (m_drag)
                {
                    m_speed = Mathf.Abs(UnityEngine.Input.mousePosition.x - (m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)) / m_GRct.ScreenRect.width;
                    if (UnityEngine.Input.mousePosition.x < m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)
                    {
                        m_Increment -= m_step * m_speed;
                        // "N3" rounds the accumulator to three decimals before the value is
                        // written, so 1.23456 becomes 1.235.
                        m_Value = Encode((float)float.Parse(m_Increment.ToString("N3")));

                    }
                    else if (UnityEngine.Input.mousePosition.x > m_GRct.ScreenRect.x + m_GRct.ScreenRect.width / 2)
                    {
                        m_Increment += m_step * m_speed;
                        m_Value = Encode((float)float.Parse(m_Increment.ToString("N3")));
                    }

                    if (MouseFinger.TestButtonUp(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard)))
                    {
                        m_drag = false;
                    }
                }

            };

            this.InputUp += delegate()
            {
                m_drag = false;
            };
        }
        else if (m_WriteEnabled && m_VType == "Enum")
        {
            // Moves to the next name in m_EnumValue. The last value, or a value not found in the
            // list, wraps to the first. Example with enum {A, B, C}: A becomes B, B becomes C, C
            // becomes A. The chosen name is then matched back to an enum value.
            this.InputUp += delegate()
            {
                Boolean isend = false;
                String findvalue = String.Empty;
                for (int i = 0; i < m_EnumValue.Count - 1; i++)
                {
                    if (m_Value.ToString() == m_EnumValue[i])
                    {
                        findvalue = m_EnumValue[i + 1];
                        isend = true;
                        break;
                    }
                }
                if (!isend && m_EnumValue.Count > 0)
                {
                    findvalue = m_EnumValue[0];
                }
                foreach (T value in Enum.GetValues(typeof(T)))
                {
                    if (value.ToString().Equals(findvalue))
                    {
                        m_Value = Encode(value);
                        break;
                    }
                }
            };
        }
    }

    public T GetValue()
    {
        return m_Value;
    }

    /// <summary>
    /// Assigns directly, without going through Encode.
    /// </summary>
    public void SetValue(T _value)
    {
        m_Value = _value;
    }

    /// <summary>
    /// Registering a value again replaces its texture.
    /// </summary>
    public void AddTex(T _value, Texture2D _tex)
    {
        if (m_DTex == null)
        {
            m_DTex = new Dictionary<T, Texture2D>();
        }
        if (m_DTex.ContainsKey(_value))
        {
            m_DTex[_value] = _tex;
        }
        else
        {
            m_DTex.Add(_value, _tex);
        }
    }

    public void AddTex(Dictionary<T, Texture2D> _dtex)
    {
        if (_dtex != null)
        {
            foreach (T value in _dtex.Keys)
            {
                AddTex(value, _dtex[value]);
            }
        }
    }

    /// <summary>
    /// Keeps the caller's dictionary itself, so later AddTex or RemoveTex calls change that same
    /// dictionary.
    /// </summary>
    public void SetDTex(Dictionary<T, Texture2D> _dtex)
    {
        m_DTex = _dtex;
    }

    public void RemoveTex(T _value)
    {
        if (m_DTex != null && m_DTex.ContainsKey(_value))
        {
            m_DTex.Remove(_value);
        }
    }

    /// <summary>
    /// Returns true only when a non-null texture is registered for the current value.
    /// </summary>
    public bool DrawDico()
    {
        if (m_DTex != null && m_DTex.ContainsKey(m_Value) && m_DTex[m_Value] != null)
        {
            GUI.DrawTexture(m_GRct.ScreenRect, m_DTex[m_Value]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// In the text-field cases, an empty field counts as "0". Input that fails to parse leaves the
    /// value unchanged. The Int64 case also parses through int, so values beyond Int32 range are
    /// not accepted. The Boolean and Enum cases ignore GUI.Button's result, because their changes
    /// come from the InputUp handlers set up in the constructor.
    /// </summary>
    public override void Draw()
    {
        if (!DrawDico() || m_DrawBoth)
        {
            String strValue = String.Empty;
            switch (m_VType)
            {
                case ("System.String"):
                    strValue = GUI.TextField(m_GRct.ScreenRect, m_Value.ToString());
                    if (m_WriteEnabled)
                    {
                        // The string is written back on every GUI call while the button is
                        // writable.
                        m_Value = Encode(strValue);
                    }
                    break;
                case ("System.Int16"):
                case ("System.Int32"):
                case ("System.Int64"):
                    strValue = GUI.TextField(m_GRct.ScreenRect, m_Value.ToString());
                    int iresult = 0;
                    if (strValue == String.Empty)
                    {
                        strValue = "0";
                    }
                    if (m_WriteEnabled && int.TryParse(strValue, out iresult))
                    {
                        m_Value = Encode(iresult);
                    }
                    break;
                case ("System.Boolean"):
                    GUI.Button(m_GRct.ScreenRect, m_Value.ToString());
                    break;
                case ("System.Double"):
                case ("System.Float"):
                case ("System.Single"):

                    strValue = GUI.TextField(m_GRct.ScreenRect, m_Value.ToString());
                    float iresult2 = 0;
                    if (strValue == String.Empty)
                    {
                        strValue = "0";
                    }
                    if (m_WriteEnabled && Single.TryParse(strValue, out iresult2))
                    {
                        m_Value = Encode(iresult2);
                    }
                    break;
                case ("Enum"):
                    GUI.Button(m_GRct.ScreenRect, m_Value.ToString());
                    break;
                default:
                    GUI.Button(m_GRct.ScreenRect, m_Value.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Converts the value to T, so an int can become a long or a float a double.
    /// </summary>
    private T Encode(System.Object _obj)
    {
        return (T)Convert.ChangeType(_obj, typeof(T));
    }
}
