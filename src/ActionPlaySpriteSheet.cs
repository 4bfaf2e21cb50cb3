/*
 * Plays a horizontal sprite strip in a screen rect for a set number of loops. The frame index
 * comes from elapsed time, and a loop is counted each time the last frame is reached. OnGUI draws
 * the cropped frame.
 */
using UnityEngine;

public class ActionPlaySpriteSheet : ActionBase
{

    Texture2D m_SpriteSheet;
	public	bool			        			m_DoAction = false;
	int m_CurrentIndex = 0;

    int m_OldIndex = 0;

	Rect m_RctCrop = new Rect(0,0,0,0);
    Vector2 m_SizeFrame = Vector2.zero;
	float m_FrameDuration = 0.25f;

    RealRect m_Rct;

    int m_NbrFrame;

    int m_LoopCount = 0;
    int m_NbrLoop = 0;

    float m_StartTime;

	public ActionPlaySpriteSheet(ref RealRect _rct , Texture2D _texture, float _duration, int _NbrFrame, int _NbrLoop)
	{
		m_SpriteSheet = _texture;
		m_FrameDuration = _duration;
		m_NbrLoop = _NbrLoop;
        m_NbrFrame = _NbrFrame;
		m_SizeFrame.y = m_SpriteSheet.height;
		// Frames are equal-width slices of the strip, e.g. a 400-wide sheet with 4 frames gives
		// 100.
		m_SizeFrame.x = m_SpriteSheet.width / m_NbrFrame;
        m_Rct = _rct;
	}

    public override void StartAction()
    {
        m_DoAction = true;

        m_StartTime = Time.time;
        m_CurrentIndex = (int)((Time.time - m_StartTime) / m_FrameDuration);
        m_CurrentIndex = m_CurrentIndex % m_NbrFrame;
        ComputeRctCropFromIndex(m_CurrentIndex);
    }

	public override bool Update_LL()
	{
        
        // Index = floor(elapsed / frame duration) mod frame count; e.g. 4 frames of 0.25 at 1.1 s
        // gives 4 mod 4 = 0.
        m_CurrentIndex = (int)((Time.time - m_StartTime) / (m_FrameDuration));
        m_CurrentIndex = m_CurrentIndex % m_NbrFrame;
        // A loop counts once, when the index first reaches the last frame; m_OldIndex stops it
        // from counting again on following frames of that frame.
        if (m_CurrentIndex == (m_NbrFrame - 1) && m_OldIndex != m_CurrentIndex)
        {
            m_LoopCount++;
        }

        m_OldIndex = m_CurrentIndex;
        ComputeRctCropFromIndex(m_CurrentIndex);

        // With m_NbrLoop of 0 the action ends on its first update.
        m_DoAction = m_LoopCount < m_NbrLoop;
        if (!m_DoAction)
        {
            EndAction();
            
        }
		return m_DoAction;
	}

	void ComputeRctCropFromIndex(int _index)
	{
        m_RctCrop.width = 1.0f / m_NbrFrame;
		m_RctCrop.height = 1.0f;
		
        m_RctCrop.y = 0;
        // UV offset of the frame; e.g. index 2 of 4 on a 400-wide sheet gives 200/400 = 0.5.
        m_RctCrop.x = (_index * m_SizeFrame.x) / m_SpriteSheet.width;
	}

	public override bool OnGUI()
	{

        Graphics.DrawTexture(m_Rct.ScreenRect, m_SpriteSheet, m_RctCrop, 0, 0, 0, 0);
        if (!m_DoAction)
        {
            EndAction();
        }
        return m_DoAction;
	}
}
