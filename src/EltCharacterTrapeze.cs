/*
 * Builds a trapeze character that also draws two textured markers, one at the midpoint of each of
 * the trapeze's two parallel sides, each joined to the face centre by a textured line. The
 * constructor computes the markers' rectangles, side angles and random tempos once. DrawBehind
 * then swings each marker back and forth along its side over time and draws the lines and markers.
 * DrawRect draws a texture rotated around the centre of its rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EltCharacterTrapeze : EltCharacterBase
{
    protected Texture2D m_TexMacaron;
    protected Texture2D m_TexQueue;

    protected Rect m_RMacaron1;
    protected Rect m_RMacaron2;

    protected float m_AlphaMacaron1;
    protected float m_AlphaMacaron2;

    protected Vector2 m_PntQueue1;
    protected Vector2 m_PntQueue2,m_PntQueue0;

    protected float RandomTempo11;
    protected float RandomTempo12;
    protected float RandomTempo21;
    protected float RandomTempo22;

    public EltCharacterTrapeze(EltShapeQuadBase _eltParall)
        : base(_eltParall)
    {
        m_EyeWidth = 8;
        m_AssetPath = "Skin/ShapesHead/inZeGame/Trapeze/";
        m_TexBody = Resources.Load<Texture2D>(m_AssetPath + "Body");
        m_TexEye = Resources.Load<Texture2D>(m_AssetPath + "Eye");
        m_TexPupil = Resources.Load<Texture2D>(m_AssetPath + "Pupil");

        if (m_TexBody == null) Debug.LogWarning("couldn't load body texture at " + m_AssetPath + "Body");
        if (m_TexEye == null) Debug.LogWarning("couldn't load eye texture at " + m_AssetPath + "Eye");
        if (m_TexPupil == null) Debug.LogWarning("couldn't load pupil texture at " + m_AssetPath + "Pupil");

        m_Behavior.AddState(CharBehavior.StateName.Sleeping, new CharBehavior_StateSleep());
        m_Behavior.AddState(CharBehavior.StateName.Idle, new CharBehavior_StateIdle());
        m_Behavior.AddState(CharBehavior.StateName.Interact, new CharBehavior_StateInteract());
        m_Behavior.AddState(CharBehavior.StateName.JumpToPos, new CharBehavior_StateJumpToPos());
        m_Behavior.AddState(CharBehavior.StateName.JumpWin, new CharBehavior_StateJumpWin());
        m_Behavior.GoToState(CharBehavior.StateName.Sleeping);

        m_TexMacaron = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/TrapezeAccroche");
        m_TexQueue = Resources.Load<Texture2D>("Skin/ShapesHead/Firefly/Queue");

        Rect r = _eltParall.GetRctFace();
        // The hard cast throws if the shape passed in is not an EltShapeQuadTrapeze, so this
        // character only works with trapeze shapes.
        EltShapeQuadTrapeze eltTrapeze = (EltShapeQuadTrapeze)_eltParall;
        Vector2 pnt1V1 = Vector2.zero;
        Vector2 pnt1V2 = Vector2.zero;
        eltTrapeze.GetFirstParallel(ref pnt1V1, ref pnt1V2);
        Vector2 pnt2V1 = Vector2.zero;
        Vector2 pnt2V2 = Vector2.zero;
        eltTrapeze.GetSecondParallel(ref pnt2V1, ref pnt2V2);

        Vector2 c1 = (pnt1V1 + pnt1V2) * 0.5f;
        Vector2 c2 = (pnt2V1 + pnt2V2) * 0.5f;


        float ratioSize = 0.125f;

        // Each marker's half-width is one eighth of the shorter parallel side. Sides of 80 and 40
        // give baseradius 5, so each marker is 10 wide.
        float baseradius = Mathf.Min(Vector2.Distance(pnt1V1, pnt1V2), Vector2.Distance(pnt2V1, pnt2V2))*ratioSize;

        // The half-height keeps the marker texture's aspect ratio: a 64×32 texture gives radius2 =
        // baseradius / 2. This reads m_TexMacaron, so that texture must have loaded.
        float radius2 = baseradius * m_TexMacaron.height / m_TexMacaron.width;

        // Each rectangle is centred on its side's midpoint, c1 or c2.
        m_RMacaron1.x = c1.x - baseradius;
        m_RMacaron1.y = c1.y - radius2;
        m_RMacaron1.width = 2 * baseradius;
        m_RMacaron1.height = 2 * radius2;

        m_RMacaron2.x = c2.x - baseradius;
        m_RMacaron2.y = c2.y - radius2;
        m_RMacaron2.width = 2 * baseradius;
        m_RMacaron2.height = 2 * radius2;


        // The angle of each parallel side, in degrees. It rotates the marker and also sets the
        // direction the marker swings in.
        m_AlphaMacaron1 = Mathf.Atan2(pnt1V2.y - pnt1V1.y, pnt1V2.x - pnt1V1.x) * Mathf.Rad2Deg;
        m_AlphaMacaron2 = Mathf.Atan2(pnt2V2.y - pnt2V1.y, pnt2V2.x - pnt2V1.x) * Mathf.Rad2Deg;

        // The face centre is the shared start point of both lines drawn in DrawBehind.
        m_PntQueue0 = r.center;
        m_PntQueue1 = m_RMacaron1.center;
        m_PntQueue2 = m_RMacaron2.center;

        // Per-instance offsets to the two cosine frequencies, so that separate characters swing
        // out of step. The slow term's offset is scaled to a quarter, which keeps it within
        // ±0.025.
        RandomTempo11 = UnityEngine.Random.Range(-0.1f, 0.1f);
        RandomTempo12 = UnityEngine.Random.Range(-0.1f, 0.1f)*0.25f;
        RandomTempo21 = UnityEngine.Random.Range(-0.1f, 0.1f);
        RandomTempo22 = UnityEngine.Random.Range(-0.1f, 0.1f) * 0.25f;
    }

    protected override void DrawBehind()
    {
        float ct = UnityEngine.Time.time;

        // A sum of two cosines divided by 5 stays within ±0.4, so the marker moves at most 0.4 of
        // its width away from its rest position along the side.
        float coef1 = (Mathf.Cos(ct * (1f + RandomTempo11)) + Mathf.Cos(ct * (0.33f + RandomTempo12))) / 5f;
        Rect rectMov1 = m_RMacaron1;
        // The stored angle is in degrees and is converted back to radians here for Cos and Sin.
        rectMov1.x += coef1 * m_RMacaron1.width * Mathf.Cos(m_AlphaMacaron1 * Mathf.PI / 180f);
        rectMov1.y += coef1 * m_RMacaron1.width * Mathf.Sin(m_AlphaMacaron1 * Mathf.PI / 180f);

        float coef2 = (Mathf.Cos(ct * (1f + RandomTempo21)) + Mathf.Cos(ct * (0.33f + RandomTempo22))) / 5f;
        Rect rectMov2 = m_RMacaron2;
        rectMov2.x += coef2 * m_RMacaron2.width * Mathf.Cos(m_AlphaMacaron2 * Mathf.PI / 180f);
        rectMov2.y += coef2 * m_RMacaron2.width * Mathf.Sin(m_AlphaMacaron2 * Mathf.PI / 180f);

        // Both lines use a width of one tenth of the first marker's resting distance from the face
        // centre; a distance of 50 gives width 5. The lines are drawn first so that the markers
        // cover their ends.
        float lenQ = Vector2.Distance(m_PntQueue0, m_RMacaron1.center);
        EltCharacterIso.DrawLine(m_PntQueue0, rectMov1.center, lenQ / 10, Color.white, m_TexQueue);
        EltCharacterIso.DrawLine(m_PntQueue0, rectMov2.center, lenQ / 10, Color.white, m_TexQueue);
        DrawRect(rectMov1, m_AlphaMacaron1, Color.white, m_TexMacaron);
        DrawRect(rectMov2, m_AlphaMacaron2, Color.white, m_TexMacaron);
    }

    /// <summary>
    /// Maps _P1 to screen space, rotates GUI drawing by _Ang degrees around the rectangle's centre
    /// and draws _Tex tinted with _col. The rotation and GUI.color are then undone so later GUI
    /// calls are unaffected. A zero angle skips the rotation.
    /// </summary>
    public static void DrawRect(Rect _P1, float _Ang, Color _col,  Texture2D _Tex)
    {        

        Rect r = GUIUtil.AdaptRealToScreen(_P1);

        Vector2 c = GUIUtil.AdaptRealToScreen(_P1.center);
        if (_Ang != 0)
        {
            GUIUtility.RotateAroundPivot(_Ang, c);
        }

        Color sav = GUI.color;
        GUI.color = _col;
        GUI.DrawTexture(r, _Tex);
        if (_Ang != 0)
        {
            GUIUtility.RotateAroundPivot(-_Ang, c);
        }
        GUI.color = sav;
    }
}
