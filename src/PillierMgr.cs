/*
 * Raises and lowers three pillars with interpolations run by a private ActionMgr, which Update
 * advances every frame. StartAppears lifts all three together and then sets m_RockReady.
 * StartDisappears clears m_RockReady at once, sinks the pillars back to the heights Awake gives
 * them, and then sets m_RockHide. Each call queues an earthquake sound beside its chain.
 */
using UnityEngine;

public class PillierMgr : MonoBehaviour
{
	ActionMgr m_ActMgr;
	public GameObject m_PillierGauche = null;
	public GameObject m_PillierCentre= null;
	public GameObject m_PillierDroite= null;
    public bool m_RockReady = false;
    public bool m_RockHide = true;
	// Use this for initialization
	void Awake ()
	{
		// The manager's own placement is fixed here, whatever it has in the scene.
		transform.localPosition = new Vector3 (+4f, -49f, 17f);
        m_ActMgr = new ActionMgr ();
		// These starting heights (-3, 3, 0) are the same values StartDisappears lowers the pillars
		// back to.
		SetGoYLocalPos (m_PillierGauche, -3);
		SetGoYLocalPos (m_PillierCentre, 3);
		SetGoYLocalPos (m_PillierDroite, 0);
        m_RockReady = false;
    }

	/// <summary>
	/// Only y changes; x and z keep their current values. This runs on every interpolation update.
	/// </summary>
	void SetGoYLocalPos (GameObject _go,float _yV)
	{
		Vector3 vec = _go.transform.localPosition;
		vec.y = _yV;
		_go.transform.localPosition = vec;
	}
	

	/// <summary>
	/// m_RockHide clears at once, but m_RockReady is set by a step that follows the parallel group
	/// in the series. The left pillar, 1.2 s from -3 to 17, is the slowest of the three.
	/// </summary>
	public void StartAppears()
	{
        m_RockHide = false;
        ActionSerie AS = new ActionSerie ();
		ActionParallel ParAppear = new ActionParallel ();
		ActionInterpolate ActintG = new ActionInterpolate (InterpolateFct.Equations.Linear, -3, 17, 1.2f,null);
		ActintG.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierGauche,ActintG.GetValue());};
		// ActintC raises the centre pillar alongside the other two.
		ActionInterpolate ActintC = new ActionInterpolate (InterpolateFct.Equations.Linear, 3, 13, 0.5f,null);
		ActintC.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierCentre,ActintC.GetValue());};
		ActionInterpolate ActintD = new ActionInterpolate (InterpolateFct.Equations.Linear, 0, 15, 0.8f,null);
		ActintD.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierDroite,ActintD.GetValue());};
		ActionPlaySound ActSound = new ActionPlaySound ("Sounds/Sound_EarthQuake", 1.0f, 0.0f);
		ParAppear.AddAction (ActintG);
		ParAppear.AddAction (ActintC);
		ParAppear.AddAction (ActintD);
		AS.AddAction (ParAppear);
        ActionDelegate D = new ActionDelegate();
        D.StartActionEvent += delegate { this.m_RockReady = true; };
        AS.AddAction(D);
        m_ActMgr.Add(AS);
		// The sound is added to the manager as its own action, so it plays alongside the series
		// rather than after it.
		m_ActMgr.Add (ActSound);
	}

	public void StartDisappears()
	{
		ActionSerie AS = new ActionSerie ();
        // m_RockReady clears at once; m_RockHide only turns true once all pillars are back down,
        // after 1.3 seconds.
        m_RockReady = false;
		ActionParallel ParDisa = new ActionParallel ();
		ActionInterpolate ActintG = new ActionInterpolate (InterpolateFct.Equations.Linear,17 ,-3, 1.3f,null);
		ActintG.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierGauche,ActintG.GetValue());};
		ActionInterpolate ActintC = new ActionInterpolate (InterpolateFct.Equations.Linear,13 , 3, 0.4f,null);
		ActintC.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierCentre,ActintC.GetValue());};
		ActionInterpolate ActintD = new ActionInterpolate (InterpolateFct.Equations.Linear,15 ,0, 0.9f,null);
		ActintD.m_UpdateValue += delegate {SetGoYLocalPos(m_PillierDroite,ActintD.GetValue());};

		ActionPlaySound ActSound = new ActionPlaySound ("Sounds/Sound_EarthQuake" ,1.0f, 0.0f);
		ParDisa.AddAction (ActintG);
		ParDisa.AddAction (ActintC);
		ParDisa.AddAction (ActintD);
		AS.AddAction (ParDisa);
        ActionDelegate D = new ActionDelegate();
        D.StartActionEvent += delegate { this.m_RockHide = true; };
        AS.AddAction(D);
        m_ActMgr.Add(AS);
		m_ActMgr.Add (ActSound);
    }

	// Update is called once per frame
	void Update ()
	{
        // m_ActMgr is only created in Awake, so the check guards against it never having been set.
        if (m_ActMgr != null)
        {
            m_ActMgr.Update();
        }
	}
}
