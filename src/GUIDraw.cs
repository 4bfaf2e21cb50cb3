/*
 * Immediate-mode drawing helpers that tint one lazily loaded white texture: points and rectangles
 * are drawn directly, lines as a rotated rectangle, and circles as a chain of lines. Every drawing
 * call restores GUI.color after it draws.
 */
using UnityEngine;

public class GUIDraw
{
    static Texture2D m_TexWhite;

    private static void InitTex()
    {
        m_TexWhite = (Texture2D)Resources.Load("Std/Tex/Simple/White64");
    }

    public static void DrawPnt(Vector2 _Where, float _Width, Color _col)
    {
        if (m_TexWhite == null)
        {
            InitTex();
        }

        // A square of side _Width centered on _Where.
        Rect r = new Rect(_Where.x - (_Width / 2.0f), _Where.y - (_Width / 2.0f), _Width, _Width);
       Color tempCol=  GUI.color;
        GUI.color = _col;
        GUI.DrawTexture(r, m_TexWhite);
        GUI.color = tempCol;
    }

    public static void DrawRect(Rect _R, Color _col)
    {
        if (m_TexWhite == null)
        {
            InitTex();
        }

        Color tempCol = GUI.color;
        GUI.color = _col;
        GUI.DrawTexture(_R, m_TexWhite);
        GUI.color = tempCol;
    }

    public static void DrawLine(Vector2 _P1, Vector2 _P2, float _Width, Color _col)
    {
        if (m_TexWhite == null)
        {
            InitTex();
        }

        float dist = Vector2.Distance(_P1, _P2);
        // Converted to degrees because GUIUtility.RotateAroundPivot takes degrees.
        float angl = Mathf.Atan2(_P2.y - _P1.y, _P2.x - _P1.x) * (180 / Mathf.PI);

        // The rect starts half a width before _P1 and is dist plus one width long, so once rotated
        // about _P1 the line overhangs each end by half its width and stays centered on the
        // segment.
        Rect r = new Rect(_P1.x - (_Width / 2.0f), _P1.y - (_Width / 2.0f), dist + _Width, _Width);

        if (angl != 0)
        {
            GUIUtility.RotateAroundPivot(angl, _P1);
        }

        Color tempCol = GUI.color;
        GUI.color = _col;
        GUI.DrawTexture(r, m_TexWhite);

        if (angl != 0)
        {
            // Undoes the rotation so later GUI draws are not rotated.
            GUIUtility.RotateAroundPivot(-angl, _P1);
        }
        GUI.color = tempCol;
    }
    
    /// <summary>
    /// DrawCircle _Center in screenspace
    /// </summary>
    /// <param name="_Center"></param>
    /// <param name="_Radius"></param>
    /// <param name="_Width"></param>
    /// <param name="_Color"></param>
    public static void DrawCircle(Vector2 _Center, float _Radius, float _Width, Color _Color)
    {
        // One segment per unit of radius, rounded up: a radius of 10 gives 10 segments between 11
        // points, and the last point equals the first so the loop closes.
        int _nbSubdiv = Mathf.CeilToInt(_Radius);
        Vector2 _StartCircle = new Vector2();
        Vector2 _EndCircle;
        for (int _i = 0; _i < _nbSubdiv + 1; _i++)
        {
            float _cos = Mathf.Cos(_i * Mathf.PI * 2.0f / (float)_nbSubdiv);
            float _sin = Mathf.Sin(_i * Mathf.PI * 2.0f / (float)_nbSubdiv);
            _EndCircle.x = _Center.x + _cos * _Radius;
            _EndCircle.y = _Center.y + _sin * _Radius;
            if (_i > 0)
            {
                GUIDraw.DrawLine(_StartCircle, _EndCircle, _Width, _Color);
            }

            _StartCircle = _EndCircle;
        }
    }
}
