/*
 * Drives one enemy sprite. Each frame, Update first advances the queued glow and flash actions in
 * its own ActionMgr. The movement state machine then writes currentOffset, which is added to
 * RefPos (the position captured in Start), and a breathing scale is applied last. Movement states
 * are either eased straight moves between UpPos and CenterPos or arcs on an ellipse, and when a
 * move's normalized time reaches 1, EndBehaviour initialises the next state. A trigger hit from a
 * "Potatoes" collider flashes the sprite red and removes a point of PV. Reaching zero, like
 * finishing GoesUp, destroys the object and lowers the shared MonsterSpawner.m_MonsterCount.
 */
using UnityEngine;

public class MonsterEyes : MonoBehaviour
{
	/// <summary>
	/// Ellipse shape used by updateCircle: coeffX and coeffY stretch the unit circle per axis
	/// before scaling by Radius, so coeffX 2 with Radius 10 gives a path 40 wide and 20 tall.
	/// </summary>
	public class CircleParam
	{
		public float	coeffX = 1;
		public float	coeffY = 1;
		public Vector3	Center = Vector3.zero;
		public float	Radius = 1;
	};
	/// <summary>
	/// EndBehaviour chains these as GoesDown then either Stay and GoesUp, or Left, Right, DoItAgain
	/// and Right again until halfcircleleft runs out, then Center and GoesUp; SimpleCircle restarts
	/// itself.
	/// </summary>
	public enum MonsterState
	{
		GoesDown,
		Left,
		Right,
		Center, 
		DoItAgain,
		GoesUp,
        Die,
        Stay,
        SimpleCircle,
    };

    private static int id = 0;
    private static int idcounter;
    private float             m_MaxDanceScale = 1.1f;
    private float             m_GrowScale = 1.1f;
    private float             m_AnimDuration = 0.5f;
    private float             m_StartAnimTime;
    public int                PV = 1;
    public Vector3            PosStart = Vector3.zero;
    public Vector3            PosEnd = Vector3.zero;
    public Vector3            RefPos = Vector3.zero;
    public Vector3            currentOffset = Vector3.zero;
    public Vector3            UpPos = new Vector3(0,50,0);
    public Vector3            CenterPos = new Vector3(0,0,0);
    public Vector3            LeftPos = new Vector3(-15,0,0);
    public Vector3            RightPos = new Vector3(15,0,0);
    /// <summary>
    /// Captured once in Awake; Breath multiplies this base every frame, so the breathing never
    /// compounds.
    /// </summary>
    private Vector3           m_StartScale = Vector3.zero;
    private Vector3			  m_NewScale = Vector3.zero;
    public float              m_Timer;
    private bool              m_Dead = false;
    public bool               isDoingLeftRight = false;
    public bool               isDoingJustCircle = false;
    public                    MonsterState	m_MonsterState = MonsterState.GoesDown;
    public                    float TimeStart = 0;
    public                    float Duration = 1;
    InterpolateFct.Equations  e;
    private CircleParam		  m_circle = new CircleParam();
    public GameObject		  GreenParticle;
    private float			  m_AngleStart;
    private float			  m_AngleEnd;
    private GameObject		  m_Glow;
    private GameObject		  m_Quad;
    private ActionMgr		  m_ActMgr;
    /// <summary>
    /// Number of Right arcs a left-right monster makes; with 3 the sequence is Left, Right,
    /// DoItAgain, Right, DoItAgain, Right, Center.
    /// </summary>
    private int halfcircleleft = 3;
    /// <summary>
    /// Start angle in degrees for SimpleCircle, set by MonsterSpawner before Start runs so several
    /// circling monsters are spread around the loop.
    /// </summary>
    public float coeffOffset;

    // Use this for initialization
    void Awake ()
	{
        // Awake runs inside Instantiate, before the spawner sets position and flags, so only scale
        // and the breathing clock are captured here.
        m_ActMgr = new ActionMgr();
        m_StartScale=transform.localScale;     
        m_NewScale = m_StartScale;
        m_StartAnimTime = Time.time;

    }
	void Start ()
	{
        id = idcounter;
            idcounter++;
		m_Timer = Time.time;
		// Read here rather than in Awake because the spawner moves the object after Instantiate
		// returns and Start only runs later.
		RefPos = transform.position;
		if( isDoingJustCircle == true )
		{
			InitBehaviour( MonsterState.SimpleCircle); 
		}
		else 
		{
			m_MonsterState = MonsterState.GoesDown;
			InitBehaviour( m_MonsterState); 
		}
		// Evaluating once and placing the object now keeps the first rendered frame on the path
		// instead of at the raw spawn position.
		UpdateBehaviour();
		transform.position =  RefPos+currentOffset;
		GetComponentInChildren<Renderer>().enabled = true;
		GetComponentInChildren<Collider>().enabled = true;

		// Names containing "3" circle on a round path of radius 25; all others use a 2:1 ellipse
		// of radius 10.
		if( name.Contains("3"))
		{
			m_circle.coeffX = 1;
			m_circle.coeffY = 1;
			m_circle.Center = RefPos + new Vector3(0,50,0);
			m_circle.Radius = 25;
		}
		else
		{
			m_circle.coeffX = 2;
			m_circle.coeffY = 1;
			m_circle.Center = RefPos - new Vector3(0,10,0) ;
			m_circle.Radius = 10;
		}
		
		// Only direct children are searched; m_Glow must be found or the next line throws, and
		// m_Quad is needed later by ComputeTouched.
		foreach (Transform t in transform)
		{
			if( t.gameObject.name=="Glow")
				m_Glow = t.gameObject;
			if( t.gameObject.name=="Quad")
                m_Quad = t.gameObject;
		}
		m_Glow.GetComponent<Renderer>().enabled = true;
        ComputeGlowAction();
	}

    ////////////////
    private void ComputeGlowAction()
    {
        
        // Captured once so every step multiplies the same base instead of the previous step's
        // result.
        Vector3 LocalScale = m_Glow.transform.localScale;
        
        ActionSerie ActS = new ActionSerie();
        
        ActionInterpolate ActInt1 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1.0f, 0.75f, 0.5f);
        ActInt1.m_UpdateValue += delegate ()
        {
            m_Glow.transform.localScale = LocalScale * ActInt1.GetValue();
        };
        ActionInterpolate ActInt2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 0.75f, 1.25f, 1.0f);
        ActInt2.m_UpdateValue += delegate()
        {
            m_Glow.transform.localScale = LocalScale * ActInt2.GetValue();
        };
        ActionInterpolate ActInt3 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1.25f, 1.00f, 0.5f);
        ActInt3.m_UpdateValue += delegate()
        {
            m_Glow.transform.localScale = LocalScale * ActInt3.GetValue();
        };
        
        // This last action calls ComputeGlowAction again when it starts, queueing a fresh series
        // so the glow keeps pulsing for the object's lifetime.
        ActionDelegate a = new ActionDelegate();
        a.StartActionEvent += ComputeGlowAction;
        
        ActS.AddAction(ActInt1);
        ActS.AddAction(ActInt2);
        ActS.AddAction(ActInt3);
        ActS.AddAction(a);
        
        m_ActMgr.Add(ActS);
    }
    
    ////////////////
    void Update ()
	{
        // Actions run first, then movement; the position is written after UpdateBehaviour because
        // that call may replace currentOffset or switch state through EndBehaviour.
        m_ActMgr.Update();
        UpdateBehaviour();
		transform.position =  RefPos+currentOffset;
		
		Breath();
	}
  
	
	/// <summary>
	/// Stores the state and restarts its timer. Straight states use initInterpolation and arc
	/// states use initCircle with angles in degrees. Stay lasts 4, 5, 6 or 7 whole seconds because
	/// Random.Range with two ints returns an int below the upper bound.
	/// </summary>
	public void InitBehaviour( MonsterEyes.MonsterState s)
	{
		m_MonsterState = s;
		if( m_MonsterState == MonsterState.GoesDown )
		{
			 initInterpolation(UpPos,CenterPos, 2f,InterpolateFct.Equations.BounceEaseOut );
		}
		else if( m_MonsterState == MonsterState.Stay )
		{
			 initInterpolation(CenterPos,CenterPos, 4+Random.Range(0,4),InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.GoesUp )
		{
			 initInterpolation(CenterPos,UpPos, 2,InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.Left )
		{
			initCircle(180,270,1.5f+Random.Range(0,1),InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.Right )
		{
			initCircle(270,90,3f+Random.Range(0,1.5f),InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.Center )
		{
			initCircle(90,180,1.5f+Random.Range(0,1),InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.DoItAgain )
		{
			initCircle(90,270,3f+Random.Range(0,1.5f),InterpolateFct.Equations.QuadEaseInOut);
		}
		else if( m_MonsterState == MonsterState.SimpleCircle )
		{
			initCircle(coeffOffset,360+coeffOffset,6f,InterpolateFct.Equations.Linear);
		}
	}
	/// <summary>
	/// Either update may call EndBehaviour and so change m_MonsterState within this call.
	/// </summary>
	public void UpdateBehaviour()
	{
		if( m_MonsterState == MonsterState.GoesDown )
		{
			updateInterpolation();
		}
		else if( m_MonsterState == MonsterState.Stay )
		{
			updateInterpolation();
		}
		else if( m_MonsterState == MonsterState.GoesUp )
		{
			updateInterpolation();
		}
		else if( m_MonsterState == MonsterState.Left )
		{
			 updateCircle();
		}
		else if( m_MonsterState == MonsterState.Right )
		{
			 updateCircle();
		}
		else if( m_MonsterState == MonsterState.Center )
		{
			 updateCircle();
		}
		else if( m_MonsterState == MonsterState.DoItAgain )
		{
			 updateCircle();
		}
		else if( m_MonsterState == MonsterState.SimpleCircle )
		{
			updateCircle();
		}
	}
	
	/// <summary>
	/// Chooses the next state from m_MonsterState; at the end of GoesUp the object is destroyed,
	/// which Unity applies after the frame, so the caller's remaining code still runs.
	/// </summary>
	public void EndBehaviour( MonsterEyes.MonsterState s)
	{
		if( m_MonsterState == MonsterState.GoesDown )
		{
			if( isDoingLeftRight == false )
			{
				InitBehaviour(MonsterState.Stay);
			}
			else
			{
				InitBehaviour(MonsterState.Left);
			}
		}
		else if( m_MonsterState == MonsterState.Stay )
		{
			InitBehaviour(MonsterState.GoesUp);
		}
		else if( m_MonsterState == MonsterState.GoesUp )
		{
			MonsterSpawner.m_MonsterCount--;
			Destroy(gameObject);
			m_Dead = true;
		}
		else if( m_MonsterState == MonsterState.Left )
		{
			InitBehaviour(MonsterState.Right);
		}
		else if( m_MonsterState == MonsterState.Right )
		{
            // At zero the monster returns toward the centre through Center instead of sweeping
            // back again.
            halfcircleleft--;
			if(halfcircleleft<=0)
			{
				InitBehaviour(MonsterState.Center);
			}
			else
			{
				InitBehaviour(MonsterState.DoItAgain);
			}
		}
		else if( m_MonsterState == MonsterState.Center )
		{
			InitBehaviour(MonsterState.GoesUp);
		}
		else if( m_MonsterState == MonsterState.DoItAgain )
		{
			InitBehaviour(MonsterState.Right);
		}
		else if( m_MonsterState == MonsterState.SimpleCircle )
		{
			InitBehaviour(MonsterState.SimpleCircle);
		}
	}
	/// <summary>
	/// TimeStart is Time.time, so updateInterpolation measures seconds elapsed since this call.
	/// </summary>
	public void initInterpolation( Vector3 _start, Vector3 _end, float _duration, InterpolateFct.Equations _e = InterpolateFct.Equations.QuadEaseInOut )
	{
		Duration = _duration;
		PosStart = _start;
		PosEnd= _end;
		TimeStart = Time.time;
		e = _e;
	}
	public void updateInterpolation()
	{
		// A TimeStart of 0 means no move was initialised, and a zero Duration would divide by
		// zero.
		if(TimeStart == 0)
			return ;
		if( Duration == 0)
			return ;
			
		// Example for GoesDown with Duration 2: one second after init t is 0.5, halfway in time
		// from UpPos to CenterPos; once t reaches 1 the next state is initialised instead.
		float t = (Time.time - TimeStart) / Duration;
		if( t >= 1 )
		{
			EndBehaviour(m_MonsterState);
			return;
		}
	
		Vector3 tmp = Vector3.zero;
		// Each axis is eased separately with the total change PosEnd minus PosStart over a
		// normalized duration of 1.
		tmp.x = InterpolateFct.Interpol (e, (float)(t), PosStart.x, PosEnd.x - PosStart.x, 1);
		tmp.y = InterpolateFct.Interpol (e, (float)(t), PosStart.y, PosEnd.y - PosStart.y, 1);
		tmp.z = InterpolateFct.Interpol (e, (float)(t), PosStart.z, PosEnd.z - PosStart.z, 1);
		
		currentOffset = tmp;
	}
	/// <summary>
	/// The 90-degree shift maps an argument of 180 to 270, the bottom of the ellipse, which
	/// updateCircle places at offset zero so arcs begin where GoesDown ends.
	/// </summary>
	public void initCircle( float AngleStart, float AngleEnd, float _duration, InterpolateFct.Equations _e = InterpolateFct.Equations.QuadEaseInOut)
	{
		Duration = _duration;
		m_AngleStart = AngleStart+90;
		m_AngleEnd = AngleEnd+90;
		m_AngleStart *= Mathf.Deg2Rad;
		m_AngleEnd *= Mathf.Deg2Rad;
		TimeStart = Time.time;
		e = _e;
	}
	public void updateCircle()
	{
		Vector2 tmp = Vector2.zero;
		float currentDuration = (Time.time - TimeStart)/Duration;
		if( currentDuration>=1)
		{
			EndBehaviour(m_MonsterState);
			return ;
		}
		// Eased fraction between 0 and 1; when the start angle exceeds the end, as in Right, the
		// sweep runs backwards.
		currentDuration = InterpolateFct.Interpol(e,(float)(currentDuration),0, 1, 1);
		
		
		float currentAngle = m_AngleStart + (m_AngleEnd - m_AngleStart) * currentDuration;
	
		// Example with coeffX 2 and Radius 10: at 360 degrees cos is 1 and sin 0, giving (20,0),
		// lifted below to (20,10,0); at 270 degrees the result is (0,0,0).
		tmp.x = (m_circle.coeffX)*Mathf.Cos(currentAngle) * m_circle.Radius ;
		tmp.y = (m_circle.coeffY)*Mathf.Sin(currentAngle) * m_circle.Radius ;
		
		// Adding Radius to y puts the lowest point of the ellipse at offset zero, matching
		// CenterPos, where GoesUp starts.
		currentOffset =  new Vector3(tmp.x,tmp.y+m_circle.Radius,0) ;
	}
	public void BurstGreenParticles()
	{

        // Spawned at the current position offset by -10 on z and sped up tenfold; it is not
        // parented, so it outlives this object.
        GameObject go = Instantiate(GreenParticle, this.transform.position+new Vector3(0,0,-10), Quaternion.identity) as GameObject;
        go.GetComponent<ParticleSystem>().playbackSpeed = 10.0f;
		go.GetComponent<ParticleSystem>().Play();
		
	}
	/// <summary>
	/// The red flash runs on every potato hit, but sound, potato removal and damage happen only
	/// while m_Dead is false, so a hit after death does not count again.
	/// </summary>
	void OnTriggerEnter(Collider _col)
	{
        if (_col.name.Contains("Potatoes"))
        {
            ComputeTouched();
            if (m_Dead == false)
            {
                ActionPlaySound act = new ActionPlaySound("Sounds/Gameplay/Sound_Enemy1_Hit_Die");
                ScWorldMap.m_ActMgr.Add(act);
                
                _col.GetComponent<BoucingPotatoes>().FXOnDestroy();
                Destroy(_col.gameObject);

                PV--;
                if (PV == 0)
                {
                    // The potato was destroyed above, yet its component is still readable because
                    // Destroy takes effect after the current frame.
                    PartyGame.Instance.m_Jauge.Decrement(_col.GetComponent<BoucingPotatoes>().GetPointByType());
                    Die();
                }
			}
		}
	}
	public void Die()
	{
		BurstGreenParticles();
		MonsterSpawner.m_MonsterCount--;
		m_Dead = true;
		Destroy(gameObject);
	}
	/// <summary>
	/// PingPong moves t between 0 and 0.5 and back, and the eased delta spans 0 to 0.1, so x goes
	/// from 1.1 to 1.2 times the start while z goes from 1.1 to 1.0 and y keeps its start value.
	/// </summary>
	void Breath()
	{
		// anim t time
		float t = Time.time - m_StartAnimTime;
		
		float PingPongAnim = Mathf.PingPong(t, m_AnimDuration); 
        float delta_scale_max = (m_MaxDanceScale - 1.0f);
        float NewDeltaScale = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, PingPongAnim, 0.0f, delta_scale_max, m_AnimDuration);
        
        m_NewScale.x = m_StartScale.x * (m_GrowScale + NewDeltaScale);
        m_NewScale.z = m_StartScale.z * (m_GrowScale - NewDeltaScale);
        
        // Set local scale
		transform.localScale = m_NewScale;
	}
    /// <summary>
    /// Two series run in parallel: the quad's _TintColor and the glow's _Color each go to red and
    /// back to the colour read now; the glow actions set m_ColorName to target _Color.
    /// </summary>
    void ComputeTouched()
    {
        ActionParallel ActP = new ActionParallel();
        
        ActionSerie ActS1 = new ActionSerie();
        Color SourceQ = m_Quad.GetComponent<Renderer>().material.GetColor("_TintColor");
        ActionInterpolateTintColor ActInt1 = new ActionInterpolateTintColor(m_ActMgr, m_Quad, SourceQ, Color.red, 0.15f, InterpolateFct.Equations.Linear);
        ActionInterpolateTintColor ActInt2 = new ActionInterpolateTintColor(m_ActMgr, m_Quad, Color.red, SourceQ, 0.15f, InterpolateFct.Equations.Linear);
        ActS1.AddAction(ActInt1);
        ActS1.AddAction(ActInt2);
        
        ActionSerie ActS2 = new ActionSerie();
        Color SourceG = m_Glow.GetComponent<Renderer>().material.GetColor("_Color");
        ActionInterpolateTintColor ActInt4 = new ActionInterpolateTintColor(m_ActMgr, m_Glow, SourceG, Color.red, 0.15f, InterpolateFct.Equations.Linear);
        ActInt4.m_ColorName = "_Color";
        ActionInterpolateTintColor ActInt3 = new ActionInterpolateTintColor(m_ActMgr, m_Glow, Color.red, SourceG, 0.15f, InterpolateFct.Equations.Linear);
        ActInt3.m_ColorName = "_Color";
        ActS2.AddAction(ActInt4);
        ActS2.AddAction(ActInt3);
        
        ActP.AddAction(ActS1);
        ActP.AddAction(ActS2);
        m_ActMgr.Add(ActP);
    }



}
