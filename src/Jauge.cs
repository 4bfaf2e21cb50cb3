using UnityEngine;

/// <summary>
/// Jauge.
/// </summary>
public class Jauge : MonoBehaviour 
{
	/// <summary>
	/// The m_ actual point value.
	/// </summary>
    public float m_ActualPointValue = 0;
	/// <summary>
	/// The m_ act manager.
	/// </summary>
    ActionMgr   m_ActMgr            = null;
	/// <summary>
	/// The m_ controller.
	/// </summary>
	public GameObject   m_Controller        = null;
	/// <summary>
	/// The m_ eclaboussure.
	/// </summary>
	public GameObject   m_Eclaboussure      = null;

	/// <summary>
	/// The m_ top jauge.
	/// </summary>
	public GameObject m_TopJauge			= null;
	/// <summary>
	/// The m_ down jauge jauge.
	/// </summary>
	public GameObject m_DownJaugeJauge      = null;
	/// <summary>
	/// The m_ cor jauge jauge.
	/// </summary>
	public GameObject m_CorJaugeJauge		= null;
	/// <summary>
	/// The m_ jauge point max.
	/// </summary>
    public float m_JaugePointMax            = 200;

    ActionSerie m_ActS = new ActionSerie();

	/// <summary>
	/// The m_ color.
	/// </summary>
	Color	    m_Color						= Color.white;

	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake( )
    {
        m_ActMgr    = new ActionMgr();
		// Keeps the original tint so the red flash can return to it.
		m_Color = m_TopJauge.GetComponent<Renderer>().material.GetColor("_TintColor");
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start( ) { m_ActS = new ActionSerie();}

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        m_ActMgr.Update();
    }


	/// <summary>
	/// Decrement the specified _DecreValue.
	/// </summary>
	/// <param name="_DecreValue">_ decre value.</param>
	public void Decrement(float _DecreValue )
    {      
        // -100 marks "not yet started": the base value is captured on the first tick, after
        // earlier queued decrements have finished.
        float ActualValue = -100f;

        //decrementation
		ActionInterpolate ActInte = new ActionInterpolate(InterpolateFct.Equations.Linear, 0f, _DecreValue, 0.3f);
        ActInte.m_UpdateValue += delegate()
        {
            if (ActualValue == -100f)
                ActualValue = m_ActualPointValue;

            m_ActualPointValue = ActualValue - ActInte.GetValue();
            RefreshScale();
        };
        // Decrements queue in one series, so hits in quick succession play one after another; the
        // series is only added when the manager is idle.
        m_ActS.AddAction(ActInte);
        if (m_ActMgr.GetNbAction() == 0)
            m_ActMgr.Add(m_ActS);

		ComputeTouchedJaugeAnim();
    }

	/// <summary>
	/// Refreshs the scale.
	/// </summary>
    public void RefreshScale()
    {
        // The gauge height is the fraction of max points, e.g. 50 of 200 gives 0.25.
        float strUp = m_ActualPointValue / m_JaugePointMax;

        Vector3 vTemp = m_Controller.transform.localScale;
        // Clamped to 0.001 so the scale never hits zero and the inverse below never divides by
        // zero.
        vTemp.y = Mathf.Max(0.001f,strUp);

        m_Controller.transform.localScale = vTemp;
        // Counter-scales the splash so it keeps its size while its parent shrinks.
        m_Eclaboussure.transform.localScale = new Vector3(1, 1f/Mathf.Max(0.001f,strUp), 1);
    }

	/// <summary>
	/// Computes the touched jauge animation.
	/// </summary>
	void ComputeTouchedJaugeAnim()
	{
		// All three gauge parts flash to red and back in parallel, 0.1 s each way.
		ActionParallel ActP = new ActionParallel();

		ActionSerie ActS = new ActionSerie();

		ActionInterpolateTintColor ActInt = new ActionInterpolateTintColor(m_ActMgr, m_TopJauge, m_Color, Color.red, 0.1f, InterpolateFct.Equations.Linear);
		ActionInterpolateTintColor ActInt2 = new ActionInterpolateTintColor(m_ActMgr, m_TopJauge, Color.red,   m_Color, 0.1f, InterpolateFct.Equations.Linear);

		ActS.AddAction(ActInt);
		ActS.AddAction(ActInt2);

		ActionSerie ActS2 = new ActionSerie();

		ActionInterpolateTintColor ActInt3 = new ActionInterpolateTintColor(m_ActMgr, m_CorJaugeJauge, m_Color, Color.red, 0.1f, InterpolateFct.Equations.Linear);
		ActionInterpolateTintColor ActInt4 = new ActionInterpolateTintColor(m_ActMgr, m_CorJaugeJauge, Color.red,   m_Color, 0.1f, InterpolateFct.Equations.Linear);

		ActS2.AddAction(ActInt3);
		ActS2.AddAction(ActInt4);

		ActionSerie ActS3 = new ActionSerie();
		
		ActionInterpolateTintColor ActInt5 = new ActionInterpolateTintColor(m_ActMgr, m_DownJaugeJauge, m_Color, Color.red, 0.1f, InterpolateFct.Equations.Linear);
		ActionInterpolateTintColor ActInt6 = new ActionInterpolateTintColor(m_ActMgr, m_DownJaugeJauge, Color.red,   m_Color, 0.1f, InterpolateFct.Equations.Linear);
		
		ActS3.AddAction(ActInt5);
		ActS3.AddAction(ActInt6);


		ActP.AddAction(ActS);
		ActP.AddAction(ActS2);
		ActP.AddAction(ActS3);


		m_ActMgr.Add(ActP);
	}
}
