/*
 * While the point's skin reports it stoned, this loop makes the point pulse and spawns whirlpools
 * around it. The point squashes and stretches on a 0.5 s cycle. A new whirlpool starts every 0.3
 * s, turning the opposite way from the last. OnGUI purges the oldest one when its own OnGUI
 * reports it has finished.
 */
using UnityEngine;

public class ActionPntIsStoned : ActionBase
{
    protected float m_StartTime;
    protected float m_StartTime2;
    protected float m_StartTimeWP;
	protected bool m_FlipFlop = true;
	public	EltPoint					m_Elt;
	 System.Collections.Generic.List<ActionWhirlpool> m_LActionWhirpool = new System.Collections.Generic.List<ActionWhirlpool>();
    

    
    public ActionPntIsStoned(EltPoint _elt)
	{
		m_Elt = _elt;
        
	}

    public override void StartAction()
    {
        m_StartTime = Time.time;
		AddWhirlpool();
    }

	public void AddWhirlpool()
	{
		m_StartTimeWP = Time.time;
        m_LActionWhirpool.Add(new ActionWhirlpool(m_Elt.m_Pos));
        m_LActionWhirpool[m_LActionWhirpool.Count-1].StartAction();

        // The flag starts true and flips before the test, so the first whirlpool keeps its
        // rotation, the second is reversed, and so on.
        m_FlipFlop = !m_FlipFlop;
        if(m_FlipFlop)
        {
            m_LActionWhirpool[m_LActionWhirpool.Count-1].m_SpeedRotate *= -1;
        }
	}

	public override bool Update_LL()
	{
		ChangeZoom();
        return (m_Elt.m_SkinBase as SkinPntBase).GetIsStoned();
	}

	public override bool OnGUI()
	{
		
        // Newer whirlpools are drawn first; only index 0 is checked for removal, so at most one is
        // purged per frame.
        for (int i = m_LActionWhirpool.Count - 1; i >= 1; i--)
        {
            if (m_LActionWhirpool[i] != null)
            {
                m_LActionWhirpool[i].OnGUI();
            }
        }
        if (m_LActionWhirpool[0] != null)
        {
            if (!m_LActionWhirpool[0].OnGUI())//purge
            {
                m_LActionWhirpool.RemoveAt(0);
            }
        }

        if (Time.time > m_StartTimeWP + 0.3f)
        {
            AddWhirlpool();
        }

        SkinPntBase skin = (m_Elt.m_SkinBase as SkinPntBase);

        // The point is drawn at 1.4 times its current pulse zoom, on top of the whirlpools.
        skin.Draw(m_Elt.m_Pos, (m_Elt.m_FxZoom * 1.4f));

		return true;
	}

    void ChangeZoom()
    {
        float dt = 0.25f;
        // With start-and-change arguments, x goes 1.3→1.2 then bounces back to 1.3, and y goes
        // 1.1→1.3 then back to 1.1, so each 0.5 s cycle ends where it starts.
        float t = Mathf.Repeat(Time.time - m_StartTime, (2.0f * dt));
        m_Elt.m_FxZoom.x = 1.0f ;
        m_Elt.m_FxZoom.y = 1.0f;
        if (t < dt)
        {
            
            m_Elt.m_FxZoom.x = InterpolateFct.QuadEaseOut(t, 1.3f, -0.1f, dt);
            m_Elt.m_FxZoom.y = InterpolateFct.QuadEaseOut(t, 1.1f, 0.2f, dt);
        }
        else if (t < 2.0f * dt)
        {
            m_Elt.m_FxZoom.x = InterpolateFct.BounceEaseOut(t - dt, 1.2f, 0.1f, dt);
            m_Elt.m_FxZoom.y = InterpolateFct.BounceEaseOut(t - dt, 1.3f, -0.2f, dt);
        }
    }

    public override void EndAction()
    {
		m_LActionWhirpool = null;
        // Restores the point's normal zoom after the pulse.
        m_Elt.m_FxZoom.x = 1.0f;
        m_Elt.m_FxZoom.y = 1.0f;
    }
}
