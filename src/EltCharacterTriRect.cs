/*
 * Builds the right-triangle character. It loads its textures, registers five behaviour states
 * starting in Sleeping, and places a small blinking sprite between the point returned by
 * GetPntRect and the face rectangle. The sprite is joined to the face centre by a textured line.
 * DrawBehind draws the line and the sprite each frame, alternating between two sprite textures.
 * DrawLine draws a textured line rotated around its start point.
 */
using System.Collections.Generic;
using UnityEngine;

public class EltCharacterTriRect : EltCharacterBase
{
    protected Texture2D m_TexFirefly1;
    protected Texture2D m_TexFirefly2;
    protected Texture2D m_TexQueue;

    protected Rect m_RFirefly;

    protected Vector2 m_PntQueue1;
    protected Vector2 m_PntQueue2;

    public EltCharacterTriRect(EltShapeTriRect _eltTriRect)
        : base(_eltTriRect)
    {
        m_EyeWidth = 8;
        m_AssetPath = "Skin/ShapesHead/inZeGame/TriangleRectangle/";
        m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
        m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
        m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");

        m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
        m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
        m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
        m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
        m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
        m_Behavior.GoToState(CharBehavior.StateName.Sleeping);

        m_TexFirefly1 = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Luciole1");
        m_TexFirefly2 = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Luciole2");
        m_TexQueue = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Queue");

        Vector2 pntTri = _eltTriRect.GetPntRect();
        Rect rFace = _eltTriRect.GetRctFace();

        float coef = 0.33f;

        // The sprite's corner lies a third of the way from that point toward the face rectangle's
        // corner, and its size is a third of the face's size. For example, a point at (0,0) and a
        // face at (30,60) sized 90×60 give a sprite at (9.9,19.8) sized 29.7×19.8.
        m_RFirefly.x = pntTri.x + (rFace.x - pntTri.x) * coef;
        m_RFirefly.y = pntTri.y + (rFace.y - pntTri.y) * coef;
        m_RFirefly.width = rFace.width * coef;
        m_RFirefly.height = rFace.height * coef;

        m_PntQueue1 = rFace.center;
        m_PntQueue2 = m_RFirefly.center;
    }

    protected override void DrawBehind()
    {
        // The line's width is one tenth of its length.
        float dist = Vector2.Distance(m_PntQueue1, m_PntQueue2);
        DrawLine(m_PntQueue1, m_PntQueue2, dist / 10, Color.white, m_TexQueue);

        // Truncating (Time.time*10) % 2 alternates between 0 and 1 every tenth of a second. At
        // 0.25 s it is 0.5, which gives 0 and the first texture; at 0.35 s it is 1.5, which gives
        // 1 and the second.
        if ((int)((Time.time * 10) % 2) == 0)
        {
            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RFirefly), m_TexFirefly1);
        }
        else
        {
            Graphics.DrawTexture(GUIUtil.AdaptRealToScreen(m_RFirefly), m_TexFirefly2);
        }
    }

    /// <summary>
    /// Draws _Tex as a band as long as the distance from _P1 to _P2 and _Width tall, centred
    /// vertically on _P1. It then rotates the band around _P1 toward _P2. For example, (0,0) to
    /// (0,10) gives a band 10 long rotated 90 degrees. The rotation and GUI.color are restored
    /// afterwards.
    /// </summary>
    public static void DrawLine(Vector2 _P1, Vector2 _P2, float _Width, Color _col,  Texture2D _Tex)
    {
        float w = Vector2.Distance(_P1,_P2);
        float ang = Mathf.Atan2(_P2.y-_P1.y, _P2.x - _P1.x) * Mathf.Rad2Deg;

        Rect r = new Rect(_P1.x, _P1.y - (_Width / 2f), w, _Width );
        r = GUIUtil.AdaptRealToScreen(r);

        Vector2 c = GUIUtil.AdaptRealToScreen(_P1);
        if (ang != 0)
        {
            GUIUtility.RotateAroundPivot(ang, c);
        }

        Color sav = GUI.color;
        GUI.color = _col;
        GUI.DrawTexture(r, _Tex);
        if (ang != 0)
        {
            GUIUtility.RotateAroundPivot(-ang, c);
        }
        GUI.color = sav;
    }
}
