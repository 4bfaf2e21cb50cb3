/*
 * Collects descriptions of textures, texts and an optional sound through the Add calls, then turns
 * them into actions when StartAction runs the virtual PrepareAction. Each texture or text becomes
 * an ActionSerie of an optional wait followed by a show action, and all series plus the sound go
 * into one ActionParallel. That parallel is handed to a private ActionMgr. Update_LL advances the
 * manager and reports finished when no actions remain or after m_TimeEnd seconds. Descriptions
 * must be added before StartAction, since the lists are read only during PrepareAction.
 */
using UnityEngine;
using System.Collections.Generic;

// class TutoShowTexture, ActionShowTexture

public class TutoShowTexture : ActionBase {

    /// <summary>
    /// This is the default phase-2 duration of a texture and the display duration of every text, in
    /// seconds.
    /// </summary>
    protected static readonly float FOREVER = 3000.0f;

    /// <summary>
    /// Subclasses add this to hand positions, shifting the hand texture 37 px left and 35 px up.
    /// </summary>
    public Vector2      m_TutoHandOffset = new Vector2(-37,-35);

    public ActionParallel m_ActionParallel        = null;
    ActionMgr m_ActionMgr = null;

    /// <summary>
    /// The timeout in Update_LL, measured from m_StartTime, which each StartAction resets.
    /// </summary>
    public float m_TimeEnd = 5.0f;
    public float m_TimeLength = 15.0f;
    public bool m_IsFinished;
    public float m_StartTime;
    public float m_StartStepTime;

    /// <summary>
    /// Added to any positive delay of a texture or text; a delay of 1.0 gives a 1.7 s wait. Zero
    /// delays get no wait at all.
    /// </summary>
    internal float          m_WaitBeforeText = 0.7f;
    internal List<Text>     m_LText     = new List<Text>();
    internal List<ShowTexture> m_LTexture  = new List<ShowTexture>();
    internal string         m_SoundName = string.Empty;

    Texture2D m_GauffreTex;

    /// <summary>
    /// Set by AddTextureMoveCircle for a nonzero radius and never cleared in this class. While set,
    /// PrepareActionTexture builds every texture as a circle action.
    /// </summary>
    internal bool m_IsCircleMotion;
    /// <summary>
    /// Holds the action built for the last texture in PrepareActionTexture. Subclasses read its
    /// position after preparing.
    /// </summary>
    public ActionShowTexture    m_CurrentActionShowTexture = null;

    public enum HandState {
        Point,
        Drag,
        Click,
        PinchIn,        // Zoom out
        PinchOut,        // Zoom in
        TranslateStart,
        TranslateMove,
    }

    internal class Text {
        public string m_Texte;
        public Color m_TextColor;
        public float m_Delay;
        public Rect m_TexteRect = new Rect(0, 0, 600, 200);
        public float m_TexteAlpha = -3f;
        public FontMgr.Type m_SkinType = FontMgr.Type.Tuto;
        public int m_SkinSize = 3;
        public bool m_LetterByLetter = true;
        public Text() {
        }
    }

    /// <summary>
    /// Describes one texture. Its timeline is an optional wait, a phase-1 idle at the start
    /// position, a phase-2 move or fade, and a phase-3 idle at the end position.
    /// </summary>
    internal class ShowTexture {
        internal readonly Rect m_Where;
        internal Texture2D m_Tex;
        internal float m_DelayBeforeAction = 0;
        internal float m_Phase1IdleDuration = 0.0f;
        internal float m_Phase3IdleDuration = 0.0f;

        internal bool   m_IsPingPong        = false;

        internal Vector2 m_Zoom = Vector2.one;
        internal Vector2 m_StartPos = Vector2.zero;
        internal Vector2 m_EndPos   = Vector2.zero;
        internal Vector2 m_CenterPos = Vector2.zero;
        
        internal float m_StartAlpha = 1.0f;
        internal float m_EndAlpha = 1.0f;

        internal float m_Phase2MvtDuration = FOREVER;
        internal float m_CircleRadius = 0.0f;
        internal float m_CircleAngle = Mathf.PI;

        internal float m_StartAngle;

        internal ShowTexture(Rect _Where, Texture2D _Tex, float _Delay) {
            m_Where = _Where;
            m_Tex = _Tex;
            m_DelayBeforeAction = _Delay;
        }
        internal ShowTexture(Vector2 _StartPos, Vector2 _EndPos, float _Phase2MvtDuration, Texture2D _Tex, float _DelayBeforeAction, float _Phase1IdleDuration = 0, float _Phase3IdleDuration = 0, bool _IsPingPong = false) {
            // The rectangle takes its size from the texture, so _Tex must not be null.
            m_Where = new Rect(_StartPos.x, _StartPos.y, _Tex.width, _Tex.height);
            m_Tex = _Tex;
            m_DelayBeforeAction = _DelayBeforeAction;
            m_StartPos = _StartPos;
            m_EndPos = _EndPos;
            m_Phase1IdleDuration = _Phase1IdleDuration;
            m_Phase2MvtDuration = _Phase2MvtDuration;
            m_Phase3IdleDuration = _Phase3IdleDuration;
            m_IsPingPong = _IsPingPong;
        }
        internal ShowTexture(Vector2 _StartPos, Vector2 _EndPos, Vector2 _CenterPos, float _Phase2MvtDuration, Texture2D _Tex, float _DelayBeforeAction, float _Phase1IdleDuration = 0, float _Phase3IdleDuration = 0, float _CircleRadius = 0, float _CircleAngle = Mathf.PI, float _StartAngle = 0f, bool _IsPingPong = false)
        {
            m_Where = new Rect(_StartPos.x, _StartPos.y, _Tex.width, _Tex.height);
            m_Tex = _Tex;
            m_DelayBeforeAction = _DelayBeforeAction;
            m_StartPos = _StartPos;
            m_EndPos = _EndPos;
            m_CenterPos = _CenterPos;
            m_Phase1IdleDuration = _Phase1IdleDuration;
            m_Phase2MvtDuration = _Phase2MvtDuration;
            m_Phase3IdleDuration = _Phase3IdleDuration;
            m_CircleRadius = _CircleRadius;
            m_CircleAngle = _CircleAngle;
            m_StartAngle = _StartAngle;
            m_IsPingPong = _IsPingPong;
        }

        internal ShowTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _Phase2MvtDuration, Texture2D _Tex, float _DelayBeforeAction, float _Phase1IdleDuration = 0, float _Phase3IdleDuration = 0, bool _IsPingPong = false)
        {
            m_Where = _Where;
            m_Tex = _Tex;
            m_DelayBeforeAction = _DelayBeforeAction;
            m_StartAlpha = _StartAlpha;
            m_EndAlpha = _EndAlpha;
            m_Phase2MvtDuration = _Phase2MvtDuration;
            // Start and end positions are both the rectangle's corner, so the texture stays in
            // place and only its alpha changes.
            m_StartPos = new Vector2(_Where.x, _Where.y);
            m_EndPos = new Vector2(_Where.x, _Where.y);
            m_Phase1IdleDuration = _Phase1IdleDuration;
            m_Phase3IdleDuration = _Phase3IdleDuration;
            m_IsPingPong = _IsPingPong;
        }

        internal Vector2 GetPosition() {
            // Centres the texture on m_Where. For m_Where (100,100,50,50) and a 70x30 texture this
            // gives x = 100-(70-50)/2 = 90 and y = 100-(30-50)/2 = 110.
            return new Vector2(m_Where.x - (m_Tex.width - m_Where.width) / 2,
                              m_Where.y - (m_Tex.height - m_Where.height) / 2);
        }
    }


    /// <summary>
    /// Initializes a new instance of the <see cref="TutoShowTexture"/> class.
    /// </summary>
    public TutoShowTexture()
    {
        m_ActionMgr         = new ActionMgr();
    }

    public override void StartAction()
    {
        base.StartAction();

        // Both timers restart, so the m_TimeEnd timeout counts from the latest StartAction.
        m_StartTime = m_StartStepTime = Time.time;
        m_IsFinished = false;

        // PrepareAction builds a fresh m_ActionParallel from the current lists. The manager is
        // started before that parallel is added to it.
        PrepareAction();

        m_ActionMgr.Start();
        m_ActionMgr.Add(m_ActionParallel);
    }

    public override bool Update_LL()
    {
        // A null parallel means the action was never started or already finished, so this returns
        // false without touching the manager.
        if (m_ActionParallel == null) {
            return false;
        }

        m_ActionMgr.Update();
        // Once every action has been removed from the manager, the parallel is dropped and later
        // calls return false at once.
        if (m_ActionMgr.GetNbAction() == 0) {
            m_ActionParallel = null;
            m_IsFinished = true;
            return false;
        }
        else if (Time.time - m_StartTime > m_TimeEnd) {
            m_ActionMgr.Clear();
            m_IsFinished = true;
            return false;
        }

        return true;
    }

    internal void AddText(string _Texte, Rect _TexteRect, float _TexteAlpha, FontMgr.Type _SkinType, int _SkinSize, float _Delay = 0.0f, bool _LetterByLetter = false) {
        // This overload passes Color.clear as the text colour.
        AddText(_Texte, _TexteRect, _TexteAlpha, _SkinType, _SkinSize, Color.clear, _Delay, _LetterByLetter);
    }

    internal void AddText(string _Texte, Rect _TexteRect, float _TexteAlpha, FontMgr.Type _SkinType, int _SkinSize, Color _TextColor, float _Delay = 0.0f, bool _LetterByLetter = false) {
        Text T              = new Text();
        T.m_Texte           = _Texte;
        T.m_TexteRect       = _TexteRect;
        T.m_TexteAlpha      = _TexteAlpha;
        T.m_SkinType        = _SkinType;
        T.m_SkinSize        = _SkinSize;
        T.m_Delay           = _Delay;
        T.m_TextColor       = _TextColor;
        T.m_LetterByLetter  = _LetterByLetter;
        m_LText.Add(T);
    }
    /// <summary>
    /// The Add methods only record a description; nothing is shown until PrepareAction builds the
    /// actions.
    /// </summary>
    internal void AddTexture(Rect _Where, Texture2D _Tex, float Delay) {
        ShowTexture TexShow = new ShowTexture(_Where, _Tex, Delay);
        m_LTexture.Add(TexShow);
    }
    internal void AddTexture(Vector2 _StartPos, Vector2 _EndPos, float _MvtDuration, Texture2D _Tex, float _Delay, bool _IsPingPong = false)
    {
        ShowTexture TexShow = new ShowTexture(_StartPos, _EndPos, _MvtDuration, _Tex, _Delay, 0, 0, _IsPingPong);
        m_LTexture.Add(TexShow);
    }
    internal void AddTexture(Vector2 _StartPos, Vector2 _EndPos, float _Phase2MvtDuration, Texture2D _Tex, float _Delay,
                            float _Phase2IdleDuration, float _Phase3IdleDuration)
    {
        // The parameter named _Phase2IdleDuration is passed as the phase-1 idle.
        ShowTexture TexShow = new ShowTexture(_StartPos, _EndPos, _Phase2MvtDuration, _Tex, _Delay, _Phase2IdleDuration, _Phase3IdleDuration, false);
        m_LTexture.Add(TexShow);
    }


    internal void AddTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _MvtDuration, Texture2D _Tex, float _Delay,  bool _IsPingPong = false) 
    {
        ShowTexture TexShow = new ShowTexture(_Where, _StartAlpha, _EndAlpha, _MvtDuration, _Tex, _Delay, 0, 0, _IsPingPong);
        m_LTexture.Add(TexShow);
    }

    internal void AddTexture(Rect _Where, float _StartAlpha, float _EndAlpha, float _Phase2MvtDuration, Texture2D _Tex, float _Delay,
                             float _Phase1IdleDuration, float _Phase3IdleDuration)
    {
        ShowTexture TexShow = new ShowTexture(_Where, _StartAlpha, _EndAlpha, _Phase2MvtDuration, _Tex, _Delay, _Phase1IdleDuration, _Phase3IdleDuration, false);
        m_LTexture.Add(TexShow);
    }

    internal void AddTextureMoveCircle(Vector2 _StartPos, Vector2 _EndPos, Vector2 _CenterPos, float _Radius, float _Angle, float _StartAngle, float _Phase2MvtDuration, Texture2D _Tex, float _Delay,
                             float _Phase2IdleDuration, float _Phase3IdleDuration)
    {
        // A zero radius leaves m_IsCircleMotion as it was, but the texture is still added.
        if (_Radius != 0){
            m_IsCircleMotion = true;
        }

        ShowTexture TexShow = new ShowTexture(_StartPos, _EndPos, _CenterPos, _Phase2MvtDuration, _Tex, _Delay, _Phase2IdleDuration, _Phase3IdleDuration, _Radius, _Angle, _StartAngle, false);
        m_LTexture.Add(TexShow);
    }

     /// <summary>
     /// Drops the texture references, empties both lists and clears the manager's actions.
     /// m_IsCircleMotion, m_ActionParallel and m_SoundName are left as they are.
     /// </summary>
     public void Clear() {
        m_LText.Clear();
        foreach (ShowTexture Tex in m_LTexture) {
            Tex.m_Tex = null;
        }
        m_LTexture.Clear();
        m_ActionMgr.Clear();
    }

     /// <summary>
     /// Builds keyframes with cumulative times. For phases of 0.5, 1.0 and 0.2 s, keyframes fall at
     /// 0 and 0.5 on the start position and at 1.5 and 1.7 on the end position, for a total of 1.7.
     /// A phase of zero or less adds no keyframe, so with all three at zero only the start keyframe
     /// exists and the total is 0.
     /// </summary>
     private void CreateMovementPosTargets(ref ActionShowTexture _AShowTexture, ShowTexture _ST)
     {
         // Create the movement path that will be done by the card
         _AShowTexture.m_LPosTarget = new List<PosTarget>();
         _AShowTexture.m_TotalDuration = 0.0f;

         PosTarget PTarget                  = new PosTarget(_ST.m_StartPos, _AShowTexture.m_Zoom, 0.0f, 1.0f, 0.0f, false);
         _AShowTexture.m_LPosTarget.Add(PTarget);

         if (_ST.m_Phase1IdleDuration > 0.0f) {
             _AShowTexture.m_TotalDuration  += _ST.m_Phase1IdleDuration;
             PTarget                        = new PosTarget(_ST.m_StartPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1.0f, 0.0f, false);
             _AShowTexture.m_LPosTarget.Add(PTarget);
         }

         if (_ST.m_Phase2MvtDuration > 0.0f) {
             _AShowTexture.m_TotalDuration  += _ST.m_Phase2MvtDuration;
             PTarget                        = new PosTarget(_ST.m_EndPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1.0f, 0.0f, false);
             _AShowTexture.m_LPosTarget.Add(PTarget);
         }

         if (_ST.m_Phase3IdleDuration > 0.0f) {
             _AShowTexture.m_TotalDuration  += _ST.m_Phase3IdleDuration;
             PTarget                        = new PosTarget(_ST.m_EndPos, _AShowTexture.m_Zoom, _AShowTexture.m_TotalDuration, 1.0f, 0.0f, false);
             _AShowTexture.m_LPosTarget.Add(PTarget);
         }

     }

     /// <summary>
     /// This needs m_ActionParallel to exist, so call it only through PrepareAction.
     /// </summary>
     public void PrepareActionTexture() {
         foreach (ShowTexture Tex in m_LTexture) {
             ActionSerie ActSerie = new ActionSerie();

             if (Tex.m_DelayBeforeAction > 0) {
                 ActSerie.AddAction(new ActionWait(m_WaitBeforeText + Tex.m_DelayBeforeAction));
             }

             ActionShowTexture ActShow = null;

             // The branch checks run in order: circle flag, then a position change, then an alpha
             // change, otherwise static. Only the first three branches get keyframes, so the idle
             // phases and alphas are ignored for a static texture.
             if (m_IsCircleMotion)
             {
                 ActShow                     = new ActionShowTexture(Tex.m_StartPos, Tex.m_EndPos, Tex.m_CenterPos, Tex.m_CircleRadius, Tex.m_CircleAngle, Tex.m_StartAngle, Vector2.one, Tex.m_Tex, Tex.m_Phase2MvtDuration, Tex.m_IsPingPong);
                 CreateMovementPosTargets(ref ActShow, Tex);
                 ActShow.SetAlphaValues(Tex.m_StartAlpha, Tex.m_EndAlpha);
             }
             else if (Tex.m_StartPos != Tex.m_EndPos) {
                 ActShow                    = new ActionShowTexture(Tex.m_StartPos, Tex.m_EndPos, Vector2.one, Tex.m_Tex, Tex.m_Phase2MvtDuration, Tex.m_IsPingPong);
                 CreateMovementPosTargets(ref ActShow, Tex);
                 ActShow.SetAlphaValues(Tex.m_StartAlpha, Tex.m_EndAlpha);
             }
             else if (Tex.m_StartAlpha != Tex.m_EndAlpha) {
                 ActShow                   = new ActionShowTexture(Tex.m_StartPos, Vector2.one, Tex.m_StartAlpha, Tex.m_EndAlpha, Tex.m_Tex, Tex.m_Phase2MvtDuration, Tex.m_IsPingPong);
                 CreateMovementPosTargets(ref ActShow, Tex);
                 ActShow.SetAlphaValues(Tex.m_StartAlpha, Tex.m_EndAlpha);
             }
             else {
                 // A static texture is drawn at m_Where in white for its phase-2 duration, which
                 // is FOREVER when built through the delay-only constructor.
                 ActShow                    = new ActionShowTexture(Tex.m_Where, Tex.m_Tex, Tex.m_Phase2MvtDuration, Color.white);
             }

             ActSerie.AddAction(ActShow);
             m_ActionParallel.AddAction(ActSerie);

             // The previous value is kept when there are no textures, since the field is not
             // reset.
             m_CurrentActionShowTexture = ActShow;
         }
     }

     public void PrepareActionText() {
         foreach (Text T in m_LText) {
             ActionSerie ActSerie = new ActionSerie();
             if (T.m_Delay > 0.0f) {
                 ActSerie.AddAction(new ActionWait(m_WaitBeforeText + T.m_Delay));
             }
             // Each text is shown for FOREVER, with the same delay rule as textures.
             ActionShowText ActText = new ActionShowText(T.m_TexteRect, T.m_SkinSize, T.m_Texte, FOREVER, T.m_TextColor, T.m_LetterByLetter, "Slappy");
             ActText.m_TexteAlpha = T.m_TexteAlpha;
             ActSerie.AddAction(ActText);
             m_ActionParallel.AddAction(ActSerie);
         }
     }

     public void PrepareActionSound() {
         // An empty name means no sound action is added.
         if (m_SoundName != string.Empty) {
             ActionPlaySound ActSound = ActionPlaySound.CreatePlaySoundDefault(m_SoundName);
             m_ActionParallel.AddAction(ActSound);
         }
     }

     public virtual void PrepareAction() {
        // A new parallel replaces any earlier one, so each call rebuilds every action from the
        // lists.
        m_ActionParallel    = new ActionParallel();
        PrepareActionTexture();
        PrepareActionText();
        PrepareActionSound();
    }

    public override bool OnGUI()
    {
        // Drawing goes through the manager, and this always reports true.
        m_ActionMgr.OnGUI();

        return true;
    }

    public override void EndAction() {
         base.EndAction();

         // The descriptions are cleared after the base ends the action, so the same object must be
         // refilled before its next start.
         Clear();
    }
};
