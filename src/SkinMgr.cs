/*
 * Holds the active visual style and one prototype object for each skin part: background, point,
 * line, length and angle. SetStyle builds new prototypes for the named style and reloads the
 * background. Other code gets per-element skins from the GetNew methods, which clone these
 * prototypes, so a style change affects only skins cloned after it. Access goes through Inst,
 * which builds the first instance. The constructor applies "Night" and registers a "skin" console
 * command that toggles between Day and Night.
 */
using UnityEngine;

public class SkinMgr {
    /// <summary>
    /// Passed to the background skin, and only while the level is in editor mode.
    /// </summary>
    public enum EditorDisplayMode
    {
        Normal,
        Rubber,
        Draw,
    }

    private SkinBackGroundBase m_SkinBackGround;
    private SkinPntBase m_SkinPnt;
    private SkinLineBase m_SkinLine;
    private SkinLengthBase m_SkinLength;
    private SkinNightAngle m_SkinAngle;

	/// <summary>
	/// Style names that SetStyle handles. SetStyle also accepts "Default", which this list does not
	/// include.
	/// </summary>
	public string[] m_AStyleName = new string[] {
	    "Mondrian",
	    "Picmin",
        "Mario",
        "Porte",
        "Day",
		"Night",
	};

	/// <summary>
	/// Starts empty, so the first SetStyle call never takes the early return.
	/// </summary>
	private string m_StyleName = string.Empty;

    private static SkinMgr m_Inst = null;

    public SkinMgr() {
        // Set before SetStyle and the console registration run, so any use of Inst during
        // construction returns this object instead of calling the constructor again. Constructing
        // with new also replaces the shared instance.
        SkinMgr.m_Inst							= this;
	    SkinMgr.m_Inst.SetStyle( "Night" );

        // Every construction registers the callback again.
        MonoSingleton<DebugConsoleMgr>.Instance.AddConsoleCallback("skin", ConsoleToggleStyle, string.Empty);
	}

    public static SkinMgr Inst
    {
        get {
            if (SkinMgr.m_Inst == null)
                SkinMgr.m_Inst = new SkinMgr();

            return SkinMgr.m_Inst;
        }
    }

    public void SetEditorDisplayMode( SkinMgr.EditorDisplayMode _Mode )
    {
        // Outside editor mode the call is ignored.
        if ( LvInst.m_Inst.m_Mode == LvInst.Mode.Editor )
            this.m_SkinBackGround.SetEditorDisplayMode( _Mode );
    }

    public void ConsoleToggleStyle(string[] _Params)
    {
        // Only "Night" switches to Day. Every other style, Mondrian included, switches to Night.
        // The console parameters are ignored.
        if(this.m_StyleName == "Night")
        {
            this.SetStyle("Day");
        }
        else
        {
            this.SetStyle("Night");
        }

        ScBase.m_ScBaseInst.CheckGodRaysFx();
    }

    public void SetStyle( string _Style )
    {
        // Setting the current style again does nothing, not even a background reload.
        // UpdateBackground reloads without changing style.
        if ( _Style == this.m_StyleName )
            return ;
        this.m_StyleName = _Style;

        // The angle skin is the night variant for every style.
        this.m_SkinAngle = new SkinNightAngle( null );

        // An unknown name matches no case. The new name and angle skin are still stored, but the
        // other prototypes keep the previous style's objects, and that background is reloaded.
        switch ( this.m_StyleName )
        {
            case "Default":
                this.m_SkinBackGround = new SkinBackGroundBase();
                this.m_SkinPnt = new SkinPntBase( null );
                this.m_SkinLine = new SkinLineBase( null );
                this.m_SkinLength = new SkinLengthBase( null );
                break;

            case "Mondrian":
                this.m_SkinBackGround = new SkinMondrianBackGround();
                this.m_SkinPnt = new SkinMondrianPnt( null );
                this.m_SkinLine = new SkinMondrianLine( null );
                // Mondrian, Mario and Porte share the Picmin length skin, and Porte also reuses
                // the Mario point and line skins.
                this.m_SkinLength = new SkinPicminLength( null );
                break;

            case "Picmin":
                this.m_SkinBackGround = new SkinPicminBackGround();
                this.m_SkinPnt = new SkinPicminPnt( null );
                this.m_SkinLine = new SkinPicminLine( null );
                this.m_SkinLength = new SkinPicminLength( null );
                break;

            case "Mario":
                this.m_SkinBackGround = new SkinMarioBackGround();
                this.m_SkinPnt = new SkinMarioPnt( null );
                this.m_SkinLine = new SkinMarioLine( null );
                this.m_SkinLength = new SkinPicminLength( null );
                break;

            case "Porte":
                this.m_SkinBackGround = new SkinPorteBackGround();
                this.m_SkinPnt = new SkinMarioPnt( null );
                this.m_SkinLine = new SkinMarioLine( null );
                this.m_SkinLength = new SkinPicminLength( null );
                break;

            case "Day":
                this.m_SkinBackGround = new SkinDayBackGround();
                this.m_SkinPnt = new SkinDayPnt( null );
                this.m_SkinLine = new SkinDayLine( null );
                this.m_SkinLength = new SkinDayLength( null );
                break;

            case "Night":
                this.m_SkinBackGround = new SkinNightBackGround();
                this.m_SkinPnt = new SkinNightPnt( null );
                this.m_SkinLine = new SkinNightLine( null );
                this.m_SkinLength = new SkinNightLength( null );
                break;
        }

        // Initialize background
        this.m_SkinBackGround.LoadBackGround();
    }

    public void UpdateBackground()
    {
        this.m_SkinBackGround.LoadBackGround();
    }

    public string GetStyle()
    {
        return this.m_StyleName;
    }

    public bool IsMondrianStyle()
    {
        return (this.m_StyleName == "Mondrian");
    }

    public SkinBackGroundBase GetSkinBackGround()
    {
        return this.m_SkinBackGround;
    }

    public SkinPntBase GetNewSkinPnt()
    {
        // Callers get what Clone returns, not the shared prototype. The cast throws
        // InvalidCastException if Clone returns an unrelated type.
        SkinPntBase m_SkinPntNew = (SkinPntBase)this.m_SkinPnt.Clone();
        return m_SkinPntNew;
    }

    public SkinLineBase GetNewSkinLine()
    {
        return (SkinLineBase)this.m_SkinLine.Clone();
    }

    public SkinLengthBase GetNewSkinLength()
    {
        return (SkinLengthBase)this.m_SkinLength.Clone();
    }

    public SkinNightAngle GetNewSkinAngle()
    {
        return (SkinNightAngle)this.m_SkinAngle.Clone();
    }

}
