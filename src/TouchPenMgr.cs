/*
 * Keeps a list of strokes and appends a new TouchPen on each drag start. Drag updates and drag end
 * go only to the last pen, so earlier strokes keep fading while a new one is drawn. Update
 * advances every pen, then destroys and drops pens that are neither morphing nor holding points.
 * While inactive, drag starts, drag updates and Update are ignored, but DragEnd still reaches the
 * last pen and clears its hold flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchPenMgr
{
	public List<TouchPen> m_LTouchPen = new List<TouchPen>();
	private bool m_IsActive = true;

	/// <summary>
	/// The field initializer builds one manager, and each later construction replaces Instance with
	/// the newest one.
	/// </summary>
	public static TouchPenMgr Instance = new TouchPenMgr();
	public TouchPenMgr()
	{
		TouchPenMgr.Instance = this;
	}

	public void SetActive(bool _Active)
	{
		this.m_IsActive = _Active;
	}

	public void DragStart()
	{
		if(!this.m_IsActive)
		{
			return;
		}

		this.m_LTouchPen.Add(new TouchPen());
		this.m_LTouchPen[this.m_LTouchPen.Count -1].DragStart();
	}

	public void DragUpdate()
	{
		if(!this.m_IsActive)
		{
			return;
		}

		if(this.m_LTouchPen.Count==0)
		{
			return;
		}
		this.m_LTouchPen[this.m_LTouchPen.Count -1].DragUpdate();
	}

	public void DragEnd()
	{
		if(this.m_LTouchPen.Count==0)
		{
			return;
		}

		this.m_LTouchPen[this.m_LTouchPen.Count -1].DragEnd();

	}

	public void Update()
	{
		if(!this.m_IsActive)
		{
			return;
		}

		for(int i=0; i<this.m_LTouchPen.Count; ++i)
		{
			this.m_LTouchPen[i].Update();
		}

		for(int i=0; i<this.m_LTouchPen.Count; ++i)
		{
			if(this.m_LTouchPen[i].m_Morpher.isMorphing || this.m_LTouchPen[i].m_LPointTime.Count != 0)
				continue;

			UnityEngine.Object.Destroy(this.m_LTouchPen[i].m_CurrentShapeDrawnByUser);
			this.m_LTouchPen.Remove(this.m_LTouchPen[i]);
			// Steps back so that the element shifted into slot i is not skipped.
			--i;
		}
	}
    
    /// <summary>
    /// Only the newest pen is considered.
    /// </summary>
    public bool IsDrawing()
    {
        if (this.m_LTouchPen.Count>0 && this.m_LTouchPen[this.m_LTouchPen.Count - 1].IsDrawn())
            return true;
        return false;
    }
}
