/*
 * Tracks each finger on the screen as an MTouch and averages their positions, so several fingers
 * act like one pointer. Update must run once per frame: it first adds any finger in Input.touches
 * that is not yet tracked, then refreshes every tracked touch and removes those marked m_KillMe.
 * Each MTouch finds its finger again by fingerId, saves last frame's event as m_PrecEvt, derives a
 * MouseUtil event type from the touch phase, then fills its screen and real positions. The Get*Pos
 * methods and m_NbrTouch only reflect the state left by the last Update.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Multi finger track. Querys GetMousePos to get average position of all touches, for single touch mode its just normal touch position
/// </summary>
public class MouseMultiTouch{
    /// <summary>
    /// Holds at most one entry per fingerId, because TrackNewTouch checks ContainTouch before
    /// adding.
    /// </summary>
    public List<MTouch> m_LTouch;
    /// <summary>
    /// Copied from m_LTouch.Count at the end of Update, so it is stale until Update has run this
    /// frame.
    /// </summary>
    public int            m_NbrTouch;
    /// <summary>
    /// Draw picks a color by fingerId, so finger 3 is drawn green and finger 8 red.
    /// </summary>
    public Color[]        m_LCol;

    /********************************************************************************************/
    public MouseMultiTouch(){
        m_LTouch                = new List<MTouch>();
        m_LCol                    = new Color[10];
        m_LCol[0]                = Color.black;
        m_LCol[1]                = Color.blue;
        m_LCol[2]                = Color.cyan;
        m_LCol[3]                = Color.green;
        m_LCol[4]                = Color.gray;
        m_LCol[5]                = Color.white;
        m_LCol[6]                = Color.yellow;
        m_LCol[7]                = Color.magenta;
        m_LCol[8]                = Color.red;
        m_LCol[9]                = Color.grey;
    }

    /********************************************************************************************/
    public void Update(){
        // New fingers are added before the update pass, so a touch that began this frame is
        // updated in the same frame and reports ClicUp at once.
        TrackNewTouch();
        UpdateMTouch();

        m_NbrTouch              = m_LTouch.Count;
    }

    /********************************************************************************************/
    private void    TrackNewTouch(){
        foreach(Touch curTouch in Input.touches){
            // Touches with a negative fingerId are not tracked.
            if(curTouch.fingerId >= 0){
                if(!ContainTouch(curTouch.fingerId)){
                    m_LTouch.Add(new MTouch(curTouch));
                }
            }
        }
    }

    /********************************************************************************************/
    private void    UpdateMTouch(){
        for(int i=0;i<m_LTouch.Count;i++){
            if(m_LTouch[i] != null){
                m_LTouch[i].Update();
            }
            // A touch is removed in the same pass that marks it. The --i keeps the loop on the
            // element that shifts into slot i: removing index 1 of 3 moves the old index 2 to 1,
            // and that element is checked next.
            if(m_LTouch[i] == null || m_LTouch[i].m_KillMe){
                m_LTouch.RemoveAt(i);
                --i;
            }
        }
    }

    /********************************************************************************************/
    private bool    ContainTouch(int _fingerID){
        for(int i=0;i<m_LTouch.Count;i++){
            if(m_LTouch[i].m_ID == _fingerID){
                return true;
            }
        }
        return false;
    }

    /********************************************************************************************/
    public override string ToString(){
        string    toRet = "--MultiTouch--  NbrT :" + m_NbrTouch + "\n";
        for(int i=0;i<m_LTouch.Count;i++){
            toRet    += "\t";
            toRet    += m_LTouch[i].ToString();
            toRet    += "\n";
        }
        return toRet;
    }

    /********************************************************************************************/
    public void    Draw(){
        for(int i=0;i<m_LTouch.Count;i++){
            // Draws a 40 by 40 square centered on the touch, using the y-flipped position. A touch
            // at (100,50) gives Rect(80,30,40,40).
            GUIUtil.GUIDrawRect(   new Rect(m_LTouch[i].m_CurrentEvt.m_MousePos.x-20,m_LTouch[i].m_CurrentEvt.m_MousePos.y-20,40,40), 
            m_LCol[m_LTouch[i].m_ID]);
        }
    }

    /********************************************************************************************/
    public Vector2 GetMousePos(){
        // Returns the mean position of all tracked touches, or (0,0) when none are tracked.
        // Touches at (0,0) and (100,200) give (50,100).
        Vector2    toRet = Vector2.zero;
        if(m_LTouch.Count > 0){
            for(int i=0;i<m_LTouch.Count;i++){
                toRet    +=    m_LTouch[i].m_CurrentEvt.m_MousePos;
            }
            toRet        /= (float)m_LTouch.Count;
        }
        return toRet;
    }

    /********************************************************************************************/
    public Vector2 GetMouseStartPos(){
        // Averages the start positions in the same way, (0,0) when empty.
        Vector2    toRet = Vector2.zero;
        if(m_LTouch.Count > 0){
            for(int i=0;i<m_LTouch.Count;i++){
                toRet    +=    m_LTouch[i].m_CurrentEvt.m_MouseStartPos;
            }
            toRet        /= (float)m_LTouch.Count;
        }
        return toRet;
    }
    /********************************************************************************************/
    public Vector2 GetRealPos(){
        Vector2    toRet = Vector2.zero;
        if(m_LTouch.Count > 0){
            for(int i=0;i<m_LTouch.Count;i++){
                toRet    +=    m_LTouch[i].m_CurrentEvt.m_RealPos;
            }
            toRet        /= (float)m_LTouch.Count;
        }
        return toRet;
    }
    /********************************************************************************************/
    public Vector2 GetStartRealPos(){
        Vector2    toRet = Vector2.zero;
        if(m_LTouch.Count > 0){
            for(int i=0;i<m_LTouch.Count;i++){
                toRet    +=    m_LTouch[i].m_CurrentEvt.m_StartRealPos;
            }
            toRet        /= (float)m_LTouch.Count;
        }
        return toRet;
    }

    /********************************************************************************************/
    /********************************************************************************************/
    public class MTouch{
        /// <summary>
        /// Touch is a struct, so this is a snapshot that RefreshTouch replaces every frame with the
        /// entry carrying the same fingerId.
        /// </summary>
        public Touch            m_Touch;
        public int                m_ID;
        public MouseUtil.Evt    m_CurrentEvt;
        public MouseUtil.Evt    m_PrecEvt;
        /// <summary>
        /// True only when this frame's phase produced an event for callers to act on. It is reset
        /// at the start of each ComputeCurrentEvtType.
        /// </summary>
        public bool                m_DoEmit;
        /// <summary>
        /// Set when the finger no longer appears in Input.touches, or when it ends without having
        /// dragged. UpdateMTouch then removes this touch.
        /// </summary>
        public bool                m_KillMe;
        /// <summary>
        /// Set on the first Moved phase and not cleared afterwards, so later Moved or Stationary
        /// frames report DragMove.
        /// </summary>
        private bool            m_IsDraging;
     
        /********************************************************************************************/
        public MTouch(Touch _touch){
            m_Touch             = _touch;
            m_ID                = _touch.fingerId;
            m_CurrentEvt        = new MouseUtil.Evt();
            m_PrecEvt            = new MouseUtil.Evt();
            m_KillMe             = false;
            m_IsDraging            = false;
        }

        /********************************************************************************************/
        public void Update(){
            RefreshTouch();
            if(!m_KillMe){
                // The previous event is cloned before the type is recomputed, because the Ended
                // and Stationary cases compare against last frame's type.
                m_PrecEvt = m_CurrentEvt.Clone();
                ComputeCurrentEvtType();
                ComputeurrentEvt();
            }
        }

        /********************************************************************************************/
        private bool RefreshTouch(){
            bool    isGood = false;
            foreach(Touch curTouch in Input.touches){
                // Matches by fingerId, since Input.touches holds fresh copies each frame and its
                // order can change.
                if(curTouch.fingerId == m_Touch.fingerId){
                    m_Touch = curTouch;
                    isGood = true;
                }
            }
            if(!isGood){
                m_KillMe        = true;
            }
            return isGood;
        }

        /********************************************************************************************/
        public void ComputeurrentEvt(){
            m_CurrentEvt.m_MousePos 	= m_Touch.position;
            // Flips y so the origin is at the top left, as Rect tests and GUI drawing expect. With
            // Screen.height 800, a touch at y 100 becomes 700.
            m_CurrentEvt.m_MousePos.y 	= Screen.height - m_CurrentEvt.m_MousePos.y;

            m_CurrentEvt.m_RealPos = GUIUtil.AdaptScreenToReal(m_CurrentEvt.m_MousePos);


            // Start positions are reset when the finger goes down and again when a drag starts. A
            // drag therefore measures from where movement began, not from the first contact.
            if(m_CurrentEvt.m_Type == MouseUtil.Type.ClicUp || m_CurrentEvt.m_Type == MouseUtil.Type.DragStart){
                m_CurrentEvt.m_MouseStartPos 	= m_CurrentEvt.m_MousePos;
                m_CurrentEvt.m_StartRealPos		= m_CurrentEvt.m_RealPos;
            }
        }

        /********************************************************************************************/
        public void ComputeCurrentEvtType(){
            // Phases not handled below leave m_Type as it was and emit nothing.
            m_DoEmit    = false;
            switch(m_Touch.phase){
            case TouchPhase.Began:{
                m_CurrentEvt.m_Type         = MouseUtil.Type.ClicUp;
                m_DoEmit                    = true;
                break;
            }
            case TouchPhase.Moved:{
                if(m_IsDraging){
                    m_DoEmit                = true;
                    m_CurrentEvt.m_Type     = MouseUtil.Type.DragMove;
                }
                else{
                    m_IsDraging             = true;
                    m_CurrentEvt.m_Type     = MouseUtil.Type.DragStart;
                    m_DoEmit                = true;
                }
                break;
            }
            case TouchPhase.Canceled:
            case TouchPhase.Ended:{
                // An end after dragging reports DragEnd and keeps the touch alive. It is removed
                // on a later frame, once RefreshTouch no longer finds the finger. An end without a
                // drag removes the touch at once and emits nothing.
                if(m_PrecEvt.m_Type == MouseUtil.Type.DragMove){
                    m_CurrentEvt.m_Type     = MouseUtil.Type.DragEnd;
                    m_DoEmit                = true;
                }
                else{
                    m_KillMe = true;
                }
                break;
            }
            case TouchPhase.Stationary:{
                if(m_IsDraging){
                    m_DoEmit                = true;
                    m_CurrentEvt.m_Type     = MouseUtil.Type.DragMove;
                }
                else if(m_PrecEvt.m_Type == MouseUtil.Type.ClicUp){
                    m_DoEmit                = true;
                    m_CurrentEvt.m_Type     = MouseUtil.Type.LongClic;
                }
                break;
            }
            }
        }

        /********************************************************************************************/
        public override string ToString(){
            string    toRet = "Finger : "+m_ID;
            toRet    += "-\tCurrentEvt : "+ m_CurrentEvt.m_Type;
            toRet    += "-\tPrecEvt : "    + m_PrecEvt.m_Type;
            toRet    += "-\tDoEmit : "        + m_DoEmit;
            toRet    += "-\tMousePos : "    + m_CurrentEvt.m_MousePos;
            toRet    += "-\tMouseStartPos : "    + m_CurrentEvt.m_MouseStartPos;
            return toRet;
        }
    }
}
