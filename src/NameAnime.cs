using UnityEngine;

/// <summary>
/// Name anime.
/// </summary>
public class NameAnime : MonoBehaviour {

    /// <summary>
    /// The m_ shape name.
    /// </summary>
	public TextMesh m_ShapeName = null;
	/// <summary>
	/// The m_ act manager.
	/// </summary>
	ActionMgr       m_ActMgr    = null;
	/// <summary>
	/// The m_ start position.
	/// </summary>
	Vector3         m_StartPos  = Vector3.zero;

	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		m_StartPos = transform.position;
		m_ActMgr   = new ActionMgr();
		// The object rises 30 units, fades out and pops in scale at the same time, then destroys
		// itself once all three finish.
		m_ActMgr.Start();

		ActionParallel AP = new ActionParallel();

		Vector3 EndPos = m_StartPos;
		EndPos.y += 30;

		ActionInterpolateVec ActUp = new ActionInterpolateVec(InterpolateFct.Equations.Linear, m_StartPos, EndPos, 2.0f);
		ActUp.m_UpdateValue += delegate()
		{
			Vector3 v      = ActUp.GetValue();
			// z is forced to -8 on every step regardless of the start position.
			v.z            = -8;
			gameObject.transform.position = v;
		};

		// The fade eases in, so the text stays mostly visible before dropping quickly near the
		// end.
		ActionInterpolate ActFade = new ActionInterpolate(InterpolateFct.Equations.ExpoEaseIn, 1,0, 2.0f);
		ActFade.m_UpdateValue += delegate()
		{
			Color c             = m_ShapeName.GetComponent<Renderer>().material.color;
			c.a                 = ActFade.GetValue();
			m_ShapeName.GetComponent<Renderer>().material.color = c;
		};

		ActionInterpolate ActScale = new ActionInterpolate(InterpolateFct.Equations.BackEaseOut,0f,1f,0.8f);
		ActScale.m_UpdateValue += delegate()
		{
			transform.localScale = Vector3.one * ActScale.GetValue();
		};

		AP.AddAction(ActUp);
		AP.AddAction(ActFade);
		AP.AddAction(ActScale);

		ActionDelegate ActEndDestroy = new ActionDelegate();
		ActEndDestroy.StartActionEvent += delegate() 
		{
			Destroy(gameObject);		
		};
		
		ActionSerie ActEnd = new ActionSerie();
		ActEnd.AddAction(AP);
		ActEnd.AddAction(ActEndDestroy);


		m_ActMgr.Add(ActEnd);

	}
	
	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{

		m_ActMgr.Update();

	}
	
	/// <summary>
	/// Fixeds the update.
	/// </summary>
	void FixedUpdate( ) { m_ActMgr.FixedUpdate(); }
}
