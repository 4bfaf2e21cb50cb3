/*
 * Each instance is one animated goal bubble: an outline texture that squashes and stretches, a
 * goal image repeated m_Count times orbiting inside it, and, in game, a rotated pointer aimed away
 * from a centre point. Constructors register the bubble in one of two static lists and number it
 * from the shared m_NbrBubble, and that count and m_Index drive the layout: preset screen spots
 * per count in Intro, a half circle around m_CenterPerso in InGame. StartAction loads textures and
 * sets the first position and scale, Update_LL reshapes every frame, and OnGUI draws.
 * DecreaseGoalType animates one goal away, and when none remain StopBubble shrinks the bubble,
 * unregisters it and lays out the others again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ActionBulleGoal : ActionBase {
    public enum BubbleState {
        InGame,
        Intro
    }

    /// <summary>
    /// Bubbles made by the first constructor; searched by type, renumbered and laid out again when
    /// one of them stops.
    /// </summary>
    public static List<ActionBulleGoal>   m_LGoalBubble = new List<ActionBulleGoal>();
    public static List<ActionBulleGoal>   m_LGoalBubblePolydex = new List<ActionBulleGoal>();
    /// <summary>
    /// Shared by both lists: each constructor increments it, and it is reset to m_LGoalBubble.Count
    /// when a bubble in that list stops; it divides the layout angle and the count scale.
    /// </summary>
    public static int                     m_NbrBubble = 0;

    /// <summary>
    /// Goal images still shown in the bubble; the delegate queued by ComputeActionDecrease
    /// decrements it after the shrink animation.
    /// </summary>
    int                                   m_Count;
    float                                 m_AnglePic;
    /// <summary>
    /// Once false, the next Update_LL unregisters the bubble and returns false; Abort and
    /// StopBubble clear it.
    /// </summary>
    bool                                  m_DoAction = true;
    Texture2D                             m_BubbleTex;
    Texture2D                             m_PicBubbleTex;
    float                                 m_StartTime;
    /// <summary>
    /// 1-based slot: picks the preset position in Intro and the angle on the half circle in InGame.
    /// </summary>
    public int                            m_Index;
    Texture2D                             m_TexType;
    float                                 m_Angle;
    /// <summary>
    /// Angle in radians between consecutive goal images, 2π divided by the count.
    /// </summary>
    float                                 m_GoalStep;
    /// <summary>
    /// Copied from the current player in the first constructor; mirrors both the default centre and
    /// the direction of the fan.
    /// </summary>
    bool                                  m_IsDroitier;
    /// <summary>
    /// Time.time when the current move or resize began; the lerps in ComputeBubbleEffect measure
    /// from it.
    /// </summary>
    float                                 m_TimeStamp;

    Rect                                  m_RctBubble = new Rect(0, 0, 0, 0);
    Rect                                  m_RctPicBubble = new Rect(0, 0, 0, 0);
    CbGoalMgr.CbType                      m_CbType = CbGoalMgr.CbType.Tri;

    public BubbleState                    m_State = BubbleState.Intro;

    Vector2                               m_TexSize = Vector2.zero;
    Vector2                               m_TexPosCenter = Vector2.zero;

    bool                                  m_DrawBubblePic = true;
    /// <summary>
    /// m_Scale depends on the bubble count and grows elastically at start; m_GlobalScale depends on
    /// the state and lerps from m_ScalePrec to m_NextScale.
    /// </summary>
    float                                 m_Scale = 1.0f;
    float                                 m_GlobalScale = 1.0f;
    float                                 m_ScalePrec = 1.0f;
    float                                 m_NextScale = 1.0f;

    /// <summary>
    /// Size factor and orbit radius of the goal images, set by ComputeInBubbleGoalSizepos and
    /// animated by ComputeActionDecrease.
    /// </summary>
    float                                 m_GoalScale = 1.0f;
    float                                 m_GoalDst = 1.0f;

    /// <summary>
    /// Point the bubbles fan around and the pointer aims away from; zero means ComputeCenterPerso
    /// fills in the default.
    /// </summary>
    Vector2                               m_CenterPerso = Vector2.zero;

    Vector2                               m_NextPos = Vector2.zero;
    Vector2                               m_PosPrec = Vector2.zero;

    Rect                                  m_SecondRect = new Rect(0, 0, 0, 0);
    Rect                                  m_DrawRect = new Rect(0, 0, 0, 0);

    /// <summary>
    /// The first bubble created gets index 1, because m_NbrBubble is incremented before it is
    /// copied.
    /// </summary>
    public ActionBulleGoal(CbGoalMgr.CbType _type, int _count, BubbleState _state = BubbleState.Intro) {
        m_CbType = _type;
        m_Count = _count;
        ++m_NbrBubble;
        m_Index = m_NbrBubble;
        m_LGoalBubble.Add(this);

        m_IsDroitier = PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded;
        m_State = _state;
    }

    /// <summary>
    /// Uses a given centre and right-handed false, so it fans with the non-mirrored angles.
    /// </summary>
    public ActionBulleGoal(CbGoalMgr.CbType _type, int _count, Vector2 _centerP, BubbleState _state = BubbleState.Intro) {
        m_CbType = _type;
        m_Count = _count;
        ++m_NbrBubble;
        m_Index = m_NbrBubble;
        m_LGoalBubblePolydex.Add(this);

        m_IsDroitier = false;
        m_CenterPerso = _centerP;
        m_State = _state;
    }

    /// <summary>
    /// Round trip of the bubble centre through GUIUtil's screen conversions.
    /// </summary>
    public Vector2 GetRealBubbleCenter() {
        return GUIUtil.AdaptScreenToReal(GUIUtil.AdaptToScreen(m_RctBubble.center, false));
    }

    /// <summary>
    /// Centre and scale come first because ComputePosFromIndex reads m_CenterPerso and m_TexSize,
    /// and ComputeBubblePic reads the m_RctBubble that ComputeBubbleEffect builds.
    /// </summary>
    override public void StartAction() {
        m_DoAction = true;
        m_BubbleTex = (Texture2D)Resources.Load("Images/Bulle");
        m_PicBubbleTex = (Texture2D)Resources.Load("Images/PicBulle");
        m_TexSize.x = m_BubbleTex.width;
        m_TexSize.y = m_BubbleTex.height;
        m_TexType = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(m_CbType, "inZeGame"));
        m_StartTime = Time.time;

        ComputeCenterPerso();

        ComputeScale();

        // Position final
        m_TexPosCenter = ComputePosFromIndex(m_Index);
        // Target equals current, so no move lerp runs until ChangeState or RecomputePosRct.
        m_NextPos = m_TexPosCenter;

        // Taille finale
        m_GlobalScale = ComputeGlobalScale();
        m_NextScale = m_GlobalScale;

        m_RctBubble = new Rect(m_TexPosCenter.x, m_TexPosCenter.y, m_TexSize.x, m_TexSize.y);

        ComputeBubbleEffect();
        ComputeBubblePic();

        // Grows m_Scale elastically from 0 to the value ComputeScale just set, over 1.5 s.
        ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseOut, 0.0f, m_Scale, 1.5f);
        ActI.m_UpdateValue += () => { m_Scale = ActI.GetValue(); };
        LvInst.m_Inst.m_ActMgr.Add(ActI);
        ComputeInBubbleGoalSizepos();
    }

    /// <summary>
    /// Default centre is at 80% of the standard screen size on both axes, with x at 20% for
    /// right-handed players; on 4:3, x is 16% or 84%. A nonzero centre given to the second
    /// constructor is kept, otherwise the default is stored.
    /// </summary>
    void ComputeCenterPerso() {
        Vector2 CenterPerso = ScreenMgr.ScreenStandard.GetSize() * 0.8f;
        if (m_IsDroitier) {
            CenterPerso.x = ScreenMgr.ScreenStandard.GetSize().x * 0.2f;
        }
        if (ScreenMgr.m_Ratio == ScreenMgr.RATIO.W4H3) {
            if (m_IsDroitier) {
                CenterPerso.x = ScreenMgr.ScreenStandard.GetSize().x * 0.16f;
            }
            else {
                CenterPerso.x = ScreenMgr.ScreenStandard.GetSize().x * 0.84f;
            }
        }

        if (m_CenterPerso != Vector2.zero) {
            CenterPerso = m_CenterPerso;
        }
        else {
            m_CenterPerso = CenterPerso;
        }
    }

    void ComputeScale() {
        // 1 bubble gives 2, capped to 0.8; 3 give 0.667; 4 give 0.5.
        m_Scale = (1.0f / (m_NbrBubble * 0.5f));

        // Limit de taille
        m_Scale = Mathf.Min(0.8f, m_Scale);
    }

    /// <summary>
    /// Starts a move and resize toward the new state's targets; the factor 2.5 in
    /// ComputeBubbleEffect finishes it 0.4 s after the time stamp. The pointer is hidden meanwhile.
    /// </summary>
    public void ChangeState(BubbleState _state) {
        m_TimeStamp = Time.time;
        m_PosPrec = m_TexPosCenter;
        m_State = _state;
        m_NextPos = ComputePosFromIndex(m_Index);

        // Taille
        m_ScalePrec = m_GlobalScale;
        m_NextScale = ComputeGlobalScale();

        m_DrawBubblePic = false;
    }

    /// <summary>
    /// Lays out again after the count changes: m_Scale jumps to its new value while the position
    /// lerps, and the state scale target is left as it is.
    /// </summary>
    public void RecomputePosRct() {
        m_TimeStamp = Time.time;
        m_PosPrec = m_TexPosCenter;
        ComputeScale();
        m_NextPos = ComputePosFromIndex(m_Index);
    }

    Vector2 ComputePosFromIndex(int _index) {
        Vector2 Position = Vector2.zero;
        // Positionnement de la bulle de but
        if (m_State == BubbleState.InGame) {
            // En jeu, les bulles sont disposées en cercle autour du principal (ici le joueur)
            Position = m_CenterPerso;
            // Step = π/N and radius = 0.9 × outline width. With N = 2, index 1 is at angle 3π/2 on
            // both sides, offset (0, -0.9w); index 2 is at 2π (+0.9w, 0) when not right-handed and
            // at π (-0.9w, 0) when right-handed, so the two sides mirror.
            float Step = Mathf.PI / m_NbrBubble;
            if (m_IsDroitier) {
                Position.x += Mathf.Cos(-Step * _index + Mathf.PI * 2) * (m_TexSize.x * 0.9f);
                Position.y += Mathf.Sin(-Step * _index + Mathf.PI * 2) * (m_TexSize.x * 0.9f);
            }
            else {
                Position.x += Mathf.Cos(Step * _index + Mathf.PI) * (m_TexSize.x * 0.9f);
                Position.y += Mathf.Sin(Step * _index + Mathf.PI) * (m_TexSize.x * 0.9f);
            }
        }
        else {
            // En intro ou en sortie de jeu, les bulles sont déjà préplacées sur le dessin, au bon endroit
            List<Vector2> LPos = GetLPosBubble(m_NbrBubble);
            // Counts above 5, or an index beyond the list, leave the position at zero.
            if (m_Index - 1 < LPos.Count) {
                Position = LPos[m_Index - 1];
            }
        }

        return Position;
    }

    float ComputeGlobalScale() {
        float GlobalScale = 1.0f;
        if (m_State != BubbleState.InGame) {
            // Intro scales by count: 1→4, 2 and 3→2, 4→3, 5→3.5, any other count 1.
            switch (m_NbrBubble) {
                case 1: GlobalScale = 4.0f; break;
                case 2: GlobalScale = 2.0f; break;
                case 3: GlobalScale = 2.0f; break;
                case 4: GlobalScale = 3.0f; break;
                case 5: GlobalScale = 3.5f; break;
            }
        }
        else {
            GlobalScale = 1.0f;
        }

        return GlobalScale;
    }

    /// <summary>
    /// Positions are fractions of the standard screen: dividing by 1.7 gives about 59%, by 2.3
    /// about 43%. A count outside 1–5 returns an empty list.
    /// </summary>
    List<Vector2> GetLPosBubble(int _count) {
        List<Vector2> LRes = new List<Vector2>();
        switch (_count) {
            case 1:
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2, ScreenMgr.ScreenStandard.height / 2));
                break;
            case 2:
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.7f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.3f, ScreenMgr.ScreenStandard.height / 2.3f));
                break;
            case 3:
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.7f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.3f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.0f, ScreenMgr.ScreenStandard.height / 2.3f));
                break;
            case 4:
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.7f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.3f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.3f, ScreenMgr.ScreenStandard.height / 2.3f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.6f, ScreenMgr.ScreenStandard.height / 2.3f));
                break;
            case 5:
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.7f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.3f, ScreenMgr.ScreenStandard.height / 1.7f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.95f, ScreenMgr.ScreenStandard.height / 2.3f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 2.75f, ScreenMgr.ScreenStandard.height / 2.3f));
                LRes.Add(new Vector2(ScreenMgr.ScreenStandard.width / 1.5f, ScreenMgr.ScreenStandard.height / 2.3f));
                break;
        }
        return LRes;
    }

    override public bool Update_LL() {
        if (!m_DoAction) {
            EndAction();
            return false;
        }

        ComputeBubbleEffect();
        if(m_DrawBubblePic)
            ComputeBubblePic();

        return true;
    }

    void ComputeBubbleEffect() {
        float XFactor = 1.0f;
        float YFactor = 1.0f;

        float Duration = 1.5f;

        // Time within a repeating 3 s cycle, which feeds QuadEaseOut so the outline's width and
        // height pulse periodically.
        float Exp = Mathf.Repeat(Time.time - m_StartTime, Duration * 2);

        if (Exp < Duration) {
            XFactor = InterpolateFct.QuadEaseOut(Exp, 1.3f, -0.1f, Duration);
            YFactor = InterpolateFct.QuadEaseOut(Exp, 1.1f, 0.2f, Duration);
        }
        else if (Exp < Duration * 2) {
            XFactor = InterpolateFct.QuadEaseOut(Exp, 1.3f, -0.1f, Duration);
            YFactor = InterpolateFct.QuadEaseOut(Exp, 1.1f, 0.2f, Duration);
        }

        Vector2 NewSize = new Vector2(m_TexSize.x * XFactor, m_TexSize.y * YFactor);
        m_RctBubble.width = NewSize.x;
        m_RctBubble.height = NewSize.y;
        // Centres the resized rect on m_TexPosCenter before it is zoomed by the product of both
        // scales.
        m_RctBubble.x = m_TexPosCenter.x - NewSize.x / 2;
        m_RctBubble.y = m_TexPosCenter.y - NewSize.y / 2;

        m_RctBubble = m_RctBubble.ZoomRect(m_Scale * m_GlobalScale);

        // Si la taille doit changer
        if(m_NextScale != m_GlobalScale) {
            // Mathf.Lerp clamps t, so after 0.4 s the value equals m_NextScale and this branch
            // stops running.
            m_GlobalScale = Mathf.Lerp(m_ScalePrec, m_NextScale, (Time.time - m_TimeStamp) * 2.5f);
        }

        // Si elle doit bouger on met à jour l'image de fond en même temps
        if (m_NextPos != m_TexPosCenter) {
            // Vector2.Lerp also clamps, so the centre lands exactly on m_NextPos and the move
            // ends; the orbit radius is recomputed each frame because the scales may be changing
            // too.
            m_TexPosCenter = Vector2.Lerp(m_PosPrec, m_NextPos, (Time.time - m_TimeStamp) * 2.5f);
            m_DrawBubblePic = false;

            ComputeInBubbleGoalSizepos();
        }
        else {
            m_DrawBubblePic = true;
        }
    }

    public void ComputeBubblePic() {
        // The pointer sits on the line from the centre point to the bubble centre, at 0.4 / (scale
        // product) of the way: 40% at product 1, 20% at product 2.
        Vector2 PicBubblePos = m_CenterPerso + (m_RctBubble.center - m_CenterPerso) * (0.4f / (m_Scale * m_GlobalScale));

        m_RctPicBubble.x = PicBubblePos.x - m_PicBubbleTex.width / 2;
        m_RctPicBubble.y = PicBubblePos.y - m_PicBubbleTex.height / 2;
        m_RctPicBubble.width = m_PicBubbleTex.width;
        m_RctPicBubble.height = m_PicBubbleTex.height;
        m_RctPicBubble = m_RctPicBubble.ZoomRect(m_Scale * m_GlobalScale);

        Vector2 Dir = (m_RctBubble.center - m_CenterPerso);
        // Atan2 gives the direction; adding 90° and converting to degrees sets the angle used by
        // RotateAroundPivot.
        m_AnglePic = Mathf.Atan2(Dir.y, Dir.x);
        m_AnglePic += Mathf.PI * 0.5f;
        m_AnglePic *= Mathf.Rad2Deg;
    }

    override public void EndAction() {
        // Removes from both lists; List.Remove does nothing when the bubble is absent.
        m_LGoalBubble.Remove(this);
        m_LGoalBubblePolydex.Remove(this);
    }

    void DrawGoalInBubble() {
        // Coeff a jouer
        m_Angle += 0.005f;

        for (int i = 0; i < m_Count; ++i) {
            float Angle = m_Angle + m_GoalStep * i;
            // Each image starts as an outline-sized rect on the bubble centre, is zoomed by the
            // goal scale and both bubble scales, then offset m_GoalDst along its own angle.
            Rect Rct = new Rect(m_TexPosCenter.x - m_TexSize.x / 2, m_TexPosCenter.y - m_TexSize.y / 2, m_TexSize.x, m_TexSize.y);
            Rct = Rct.ZoomRect(1.0f * m_GoalScale * (m_Scale * m_GlobalScale));
            Rct.x += Mathf.Cos(Angle) * m_GoalDst;
            Rct.y += Mathf.Sin(Angle) * m_GoalDst;

            GUI.DrawTexture(GUIUtil.AdaptToScreenR(Rct), m_TexType);
        }
    }

    override public bool OnGUI() {
        // L'outline de la bulle
        Rect Rct = GUIUtil.AdaptToScreenR(m_RctBubble);
        GUI.DrawTexture(Rct, m_BubbleTex);

        // L'image de la bulle
        Rect RctP = GUIUtil.AdaptToScreenR(m_RctPicBubble);
        // The pointer only shows in game and when the bubble is not moving.
        if (m_DrawBubblePic && m_State == BubbleState.InGame) {
            // RotateAroundPivot changes GUI.matrix; rotating back by the negative angle restores
            // it so the goal images are drawn unrotated.
            GUIUtility.RotateAroundPivot(m_AnglePic, RctP.center);
            GUI.DrawTexture(RctP, m_PicBubbleTex);
            GUIUtility.RotateAroundPivot(-m_AnglePic, RctP.center);
        }

        // Les dessins à l'intérieur des bulles
        DrawGoalInBubble();

        return true;
    }

    override public void Abort() {
        m_DoAction = false;

        base.Abort();
    }

    public void ComputeInBubbleGoalSizepos() {
        // With m_Count = 3: scale 2/4 = 0.5, step 2π/3, distance w/8 × 2 = w/4 before scaling.
        // With m_Count = 1 the distance is 0, so the single image sits in the centre.
        m_GoalScale = 1.0f / Mathf.Max(1, m_Count + 1);
        m_GoalScale *= 2.0f;
        m_GoalStep = (Mathf.PI * 2) / Mathf.Max(0, m_Count);
        m_GoalDst = ((m_TexSize.x * 1.0f) / (2 * (m_Count + 1))) * Mathf.Max(0, m_Count - 1);
        m_GoalDst *= m_Scale * m_GlobalScale;
    }

    /// <summary>
    /// Builds a series: 0.5 s parallel interpolations of goal scale, step and distance toward the
    /// layout for the new count, then a delegate that decrements m_Count. With refresh the count is
    /// unchanged and nothing is decremented.
    /// </summary>
    public void ComputeActionDecrease(bool refresh = false) {
        ActionSerie ActS = new ActionSerie();
        ActionParallel ActP = new ActionParallel();

        if (m_Count > 1 || refresh) {
            // Example: m_Count 3 → NewCount 2: scale 2/3, step π, distance w/6 × 1.
            int NewCount = refresh ? m_Count : m_Count - 1;
            // Sa taille
            float GoalScale = 1.0f / Mathf.Max(1, NewCount + 1);
            GoalScale *= 2.0f;

            // Le step
            float GoalStep = (Mathf.PI * 2) / Mathf.Max(0, NewCount);

            // La distance
            float GoalDst = ((m_TexSize.x * 1.0f) / (2 * (NewCount + 1))) * Mathf.Max(0, NewCount - 1);
            GoalDst *= m_Scale;

            ActionInterpolate ActInt0 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_GoalScale, GoalScale, 0.5f);
            ActInt0.m_UpdateValue += () => { m_GoalScale = ActInt0.GetValue(); };
            ActionInterpolate ActInt1 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_GoalStep, GoalStep, 0.5f);
            ActInt1.m_UpdateValue += () => { m_GoalStep = ActInt1.GetValue(); };
            ActionInterpolate ActInt2 = new ActionInterpolate(InterpolateFct.Equations.Linear, m_GoalDst, GoalDst, 0.5f);
            ActInt2.m_UpdateValue += () => { m_GoalDst = ActInt2.GetValue(); };

            ActP.AddAction(ActInt0);
            ActP.AddAction(ActInt1);
            ActP.AddAction(ActInt2);
            ActS.AddAction(ActP);
        }
        else {
            // The last goal shrinks elastically to zero over 0.3 s; the following delegate takes
            // the count to 0 and calls StopBubble.
            if (m_Count == 1) {
                ActionInterpolate ActInt = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseIn, m_GoalScale, 0.0f, 0.3f);
                ActInt.m_UpdateValue += () => { m_GoalScale = ActInt.GetValue(); };

                ActS.AddAction(ActInt);
            }
        }

        if (!refresh) {
            // The decrement runs only when the series reaches the delegate, after the animations
            // have finished.
            ActionDelegate ActD = new ActionDelegate();
            ActD.StartActionEvent += delegate () {
                --m_Count;
                if (m_Count <= 0) {
                    StopBubble();
                }
            };
            ActS.AddAction(ActD);
        }

        LvInst.m_Inst.m_ActMgr.Add(ActS);
    }

    public void StopBubble() {
        // Shrinks m_Scale elastically to zero over 0.5 s, then the delegate clears m_DoAction. A
        // bubble in the main list is removed, the count is reset, higher indices shift down and
        // every bubble is laid out again; a bubble in the polydex list is left for EndAction to
        // remove.
        ActionSerie ActS = new ActionSerie();

        ActionInterpolate ActI = new ActionInterpolate(InterpolateFct.Equations.ElasticEaseIn, m_Scale, 0f, 0.5f);
        ActI.m_UpdateValue += () => { m_Scale = ActI.GetValue(); };

        ActionDelegate ActD = new ActionDelegate();
        ActD.StartActionEvent += delegate () {
            m_DoAction = false;
            if (m_LGoalBubble.Contains(this)) {
                m_LGoalBubble.Remove(this);
                m_NbrBubble = m_LGoalBubble.Count;

                RefreshIndex(m_Index);

                RefreshBubbles();
            }
        };

        ActS.AddAction(ActI);
        ActS.AddAction(ActD);

        LvInst.m_Inst.m_ActMgr.Add(ActS);

        m_DrawBubblePic = false;
    }

    /// <summary>
    /// Returns the first bubble of that type in the main list, or null.
    /// </summary>
    static public ActionBulleGoal GetActGoalFromType(CbGoalMgr.CbType _type) {
        for (int i = 0; i < m_LGoalBubble.Count; ++i) {
            if (m_LGoalBubble[i].m_CbType == _type) {
                return m_LGoalBubble[i];
            }
        }
        return null;
    }

    static public ActionBulleGoal GetActPolydexGoalFromType(CbGoalMgr.CbType _type) {
        for (int i = 0; i < m_LGoalBubblePolydex.Count; ++i) {
            if (m_LGoalBubblePolydex[i].m_CbType == _type) {
                return m_LGoalBubblePolydex[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Decreases the matching bubble in each list, independently of each other.
    /// </summary>
    static public void DecreaseGoalType(CbGoalMgr.CbType _type) {
        ActionBulleGoal ActBG = GetActGoalFromType(_type);
        if (ActBG != null) {
            ActBG.ComputeActionDecrease();
        }

        ActBG = GetActPolydexGoalFromType(_type);
        if (ActBG != null) {
            ActBG.ComputeActionDecrease();
        }
    }

    static public void RefreshBubbles() {
        for (int i = 0; i < m_LGoalBubble.Count; ++i) {
            if (m_LGoalBubble[i] != null) {
                m_LGoalBubble[i].RecomputePosRct();
            }
        }
        for (int i = 0; i < m_LGoalBubblePolydex.Count; ++i) {
            if (m_LGoalBubblePolydex[i] != null) {
                m_LGoalBubblePolydex[i].RecomputePosRct();
            }
        }
    }
    /// <summary>
    /// Removing index 2 of 4 turns indices 3 and 4 into 2 and 3, which keeps the slots contiguous
    /// from 1.
    /// </summary>
    static public void RefreshIndex(int _i) {
        for (int i = 0; i < m_LGoalBubble.Count; ++i) {
            if (m_LGoalBubble[i].m_Index > _i) {
                m_LGoalBubble[i].m_Index--;
            }
        }
        for (int i = 0; i < m_LGoalBubblePolydex.Count; ++i) {
            if (m_LGoalBubblePolydex[i].m_Index > _i) {
                m_LGoalBubblePolydex[i].m_Index--;
            }
        }
    }
}
