/*
 * Tutorial animation that shows a hand tapping at m_ClickPos: a clicking-hand texture with a
 * caption, then a pointing hand. StartAction starts the first tap. Update_LL is polled and
 * advances the state by comparing Time.time with m_StateStartTime, returning false when the
 * animation ends. With the double-click option, a second tap captioned "TapTapIt" follows the
 * first. With the default durations, that whole sequence takes about 1.0 s, checked once per
 * update.
 */
using System;

using UnityEngine;

public class TutoClickHandAnim : TutoShowTexture
{
    private enum State
	{
        WaitClickingHand,
        ShowClickingHand,
        ShowPointingHand,
        ShowClickingHand2,
        ShowPointingHand2,
	};

	private State m_State;
    private float m_StateStartTime;
    public Vector2 m_ClickPos = Vector2.zero;
    public float m_ClickDuration = 0.4f;
    public float m_ClickDuration2 = 0.4f;
    public float m_BetweenClickDuration = 0.2f;
    public bool m_OptionDoubleClick ;
	
	public override void StartAction()
	{
		this.m_State = State.ShowClickingHand;
		this.PrepareClickHand();
	}
    
	public void PrepareClickHand()
	{
        this.Clear();
        // Loaded on every call. If the resource is missing, texHand is null and reading width
        // throws.
        Texture2D texHand = (Texture2D) Resources.Load( "Std/Tex/Tuto/HandDrag" );
        Rect r = new Rect( this.m_ClickPos.x + this.m_TutoHandOffset.x, 
                           this.m_ClickPos.y + this.m_TutoHandOffset.y, 
                           texHand.width, texHand.height );
        this.AddTexture( r, texHand, 0 );

        this.m_WaitBeforeText = 0;

        string textToDisplay = "TapIt";
        Vector2 offSet = new Vector2( 15, -20 );
        // Example: with a zero hand offset and m_ClickPos (100,200), the caption goes to (115,180)
        // for a single tap and (115,120) in double-click mode. Only the second tap uses the
        // "TapTapIt" text.
        if (this.m_State == State.ShowClickingHand2 || this.m_OptionDoubleClick == true)
        {
            if (this.m_State == State.ShowClickingHand2)
                textToDisplay = "TapTapIt";

            offSet = new Vector2( 15, -80 );
        }
        r.x += offSet.x;
        r.y += offSet.y;
        this.AddText(textToDisplay, r, 1, FontMgr.Type.Title, 3, 0, false);
		
        base.StartAction();

        // Set after base.StartAction so the tap duration counts from here.
        m_StateStartTime = Time.time;

        // Runs on each tap, so a double click plays the sound twice.
        GOMusicMgr.PlayClip2D("Std/Sound/Tack", 1f, false);
	}
    
	public void ShowPointingHand()
	{
        this.Clear();
        Texture2D texHand = (Texture2D) Resources.Load( "Std/Tex/Tuto/HandPoint" );
        Rect r = new Rect( this.m_ClickPos.x + this.m_TutoHandOffset.x, 
                           this.m_ClickPos.y + this.m_TutoHandOffset.y, 
                           texHand.width, texHand.height );
        this.AddTexture( r, texHand, 0 );
		
        base.StartAction();
        
		// Set after the redraw, which restarts the timing for the pause between taps.
		this.m_State = State.ShowPointingHand; 
        m_StateStartTime = Time.time;
	}
    
	public override bool Update_LL()
	{
        // Each transition resets m_StateStartTime, so the next check cannot pass in the same call
        // unless a duration is negative.
        if ( this.m_State == State.ShowClickingHand 
			 && Time.time > this.m_StateStartTime + this.m_ClickDuration )
		{
            this.ShowPointingHand();
            if (this.m_OptionDoubleClick == false)
            {
                // A single tap ends with the pointing hand still shown.
                return false;
            }
		}
        if ( this.m_State == State.ShowPointingHand 
			 && Time.time > this.m_StateStartTime + this.m_BetweenClickDuration )
		{
            this.m_State = State.ShowClickingHand2;
            this.PrepareClickHand();
		}
        if ( this.m_State == State.ShowClickingHand2 
			 && Time.time > this.m_StateStartTime + this.m_ClickDuration2 )
		{
            this.ShowPointingHand();
            // Ends the double tap on the pointing hand.
            return false;
		}

        return true;
	}
}
