/*
 * Base skin for a point. It tracks the element state, a stoned flag, a normal or minimized visual
 * state, and the time of the last change. Every state setter except SetVisualState goes through
 * SetState_LL, which stores new values and resets the start time only when at least one of the
 * three differs. Drawing and texture loading are empty hooks for subclasses. Clone builds a new
 * object on the same element and copies the stoned flag and visual state onto it.
 */
using UnityEngine;

public class SkinPntBase : SkinEltBase
{
	public enum VisualState
	{
		Normal,
		Minimized,
	};

    /// <summary>
    /// Static, so one switch covers every point skin.
    /// </summary>
    public static bool m_ShowPnt = true;

    protected EltBase.State m_SkinState;
    protected bool m_IsStoned;
    protected VisualState m_VisualState;
    protected VisualState m_VisualStatePrec;
    /// <summary>
    /// Set from Time.time whenever SetState_LL sees a real change.
    /// </summary>
    protected float m_StateStartTime;

    public override void Copy (SkinBase _Src)
    {
        base.Copy( _Src );

        // _Src must be a SkinPntBase, or the cast throws.
        m_IsStoned = ( (SkinPntBase) _Src ).m_IsStoned;
        this.m_VisualState = ( (SkinPntBase) _Src ).m_VisualState;
    }

    public SkinPntBase( EltBase _elt ) : base( _elt )
    {

    }

	public override SkinBase Clone()
	{
        // Always builds a SkinPntBase, so a subclass without its own Clone override loses its type
        // when cloned.
        SkinPntBase c = new SkinPntBase( this.m_Elt );
        c.Copy( this );
        return c;
	}

    public virtual void LoadTex()
    {
    }

    public virtual void SetState( EltBase.State _State )
    {
        // Changes only the element state and keeps the stoned flag and visual state.
        this.SetState_LL( _State, this.m_IsStoned, this.m_VisualState );
    }

    public void RefreshState()
    {
        if ( this.m_Elt != null )
        {
            // A bound element's live state takes priority over the cached m_SkinState.
            this.SetState_LL( this.m_Elt.GetState(), this.m_IsStoned, this.m_VisualState );
        }
        else
        {
            this.SetState_LL( this.m_SkinState, this.m_IsStoned, this.m_VisualState );
        }
    }

    public virtual void SetIsStoned( bool _value )
    {
        this.SetState_LL( this.m_SkinState, _value, this.m_VisualState );
    }

    public virtual void SetVisualState( VisualState _state )
    {
        // Writes the field directly and skips SetState_LL, so m_StateStartTime is not reset. A
        // later SetMinimized with the same value then sees no change.
        this.m_VisualState = _state;
    }

    public bool GetIsStoned()
    {
        return this.m_IsStoned;
    }

    public virtual void SetMinimized( bool _b )
    {
        if ( _b == true )
        {
            this.SetState_LL( this.m_SkinState, this.m_IsStoned, VisualState.Minimized );
        }
        else
        {
            this.SetState_LL( this.m_SkinState, this.m_IsStoned, VisualState.Normal );
        }
    }

	public virtual bool IsMinimized()
	{
	    return this.m_VisualState == VisualState.Minimized;
	}

    public virtual void SetState_LL( EltBase.State _State, bool _IsStoned, VisualState _VisualState )
    {
        // Example: asking for Minimized while already minimized, with the same state and stoned
        // flag, changes nothing and keeps the old start time.
        if ( this.m_SkinState != _State
             || this.m_IsStoned != _IsStoned
             || this.m_VisualState != _VisualState )
        {
            this.m_SkinState = _State;
            this.m_VisualState = _VisualState;
            this.m_IsStoned = _IsStoned;
            this.m_StateStartTime = Time.time;
        }
    }

    public virtual void Draw( Vector2 _RealPos, Vector2 _Zoom )
    {
    }

	public override void SetSkinInfoFromState(EltBase.State _State)
	{
        // Goes through the virtual SetState so subclass overrides apply.
        this.SetState( _State );
	}
}
