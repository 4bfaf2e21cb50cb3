/*
 * Drives a throwable game piece. Until it is grabbed, it hops in repeated random arcs around its
 * start point; once grabbed, it follows the mouse and is launched by physics on release. Start
 * places it through Init, textures it from its CbType and begins the first hop with StartAct.
 * Update then runs Updateanim each frame, which chains a new StartAct at the end of each arc.
 * BecomeHold claims the shared PartyGame selection so only one piece is held at a time, and the
 * release branch of Update clears it again.
 */
using UnityEngine;

public class BoucingPotatoes : MonoBehaviour
{
    /// <summary>
    /// Time the current grab began; on release a zero elapsed time skips the launch.
    /// </summary>
    float m_StartTime;
    /// <summary>
    /// Time the current hop began; Updateanim measures the elapsed hop time from here.
    /// </summary>
    float m_StartAnimTime;
    public bool m_IsStarted = false;
    public GameObject m_RootKeeper = null;

    public bool m_IsFlying = false;

    bool m_MouseDown = false;

    public bool m_CanFly = false;
    public GameObject m_FXOnDestroy = null;
    public GameObject m_FXJustWinPoint = null;

    public CbGoalMgr.CbType m_PoatoesType = CbGoalMgr.CbType.Tri;

    ActionMgr m_ActMgr = null;


    /// <summary>
    /// Static, so it is shared by all pieces; the first Start to run looks it up.
    /// </summary>
    static Camera m_MainCam = null;
    #region StartValues
    /// <summary>
    /// Reference point set by Init to the spawn position and reset to the grab point by BecomeHold.
    /// Hops steer back toward it, and the 300-unit removal check measures from it.
    /// </summary>
    Vector3 m_StartPos = Vector3.zero;
    /// <summary>
    /// 2D position where the current hop started; each frame's hop offset is added to it.
    /// </summary>
    Vector2 m_StartPosAct = Vector2.zero;

    public Vector3 m_RootDecal = new Vector3(0, 2.2f, 0);

    public float m_JumpHeightMin = 1;
    public float m_JumpHeightMax = 3.5f;
    public float m_JumpWidthMax = 1.5f;
    public float m_JumpDurationCoef = 1.0f;
    /// <summary>
    /// StartAct recomputes these three for every hop, so these initial values are replaced before
    /// Updateanim reads them.
    /// </summary>
    float m_JumpDuration = 0.5f;
    float m_JumpHeight = 100;
    float m_JumpWidth = 100;
    #endregion
    public float m_ZPos = -65;
    public float m_RandCoef = 1.0f;

    public Vector3 m_FlyDir = Vector3.zero;
    Vector3 m_MouseStartPos = Vector3.zero;

    public float SpeedCoeff = 1.05f;


    /// <summary>
    /// Four sound names, one of which is picked at random on each launch and loaded from the Sounds
    /// resource folder.
    /// </summary>
    private string[] m_NameSnds = new string[4];

    Vector3 m_RealPosStart = Vector3.zero;

    void Awake()
    {
        m_ActMgr = new ActionMgr();

        m_NameSnds[0] = "ya";
        m_NameSnds[1] = "yah2";
        m_NameSnds[2] = "yahu";
        m_NameSnds[3] = "havy";
    }

    void Start()
    {
        if (m_MainCam == null)
        {
            m_MainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        }

        if (m_RootKeeper == null)
        {
            m_RootKeeper = this.gameObject;
        }
        // The texture is chosen from the piece's type; UpdateState repeats this when the type
        // changes.
        this.transform.GetComponent<Renderer>().material.mainTexture =(Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(m_PoatoesType,"inZeGame", 1));
        // Init must run before StartAct, because StartAct compares the hop start with the
        // m_StartPos set here.
        Init(m_RootKeeper.transform.position);


        StartAct();
       // A random angle from 0 to 2π is passed to the material's _DecalHue property, so pieces
       // look different from each other.
       var angle = Random.Range(0.0f, Mathf.PI * 2.0f);
       this.GetComponent<Renderer>().material.SetFloat("_DecalHue", angle);
    }

    public void UpdateState(CbGoalMgr.CbType _type)
    {
        m_PoatoesType = _type;
        this.transform.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(CbGoalMgr.ImageNameFromType(m_PoatoesType, "inZeGame", 1));
    }
    public void FXOnDestroy(bool showpoint = true)
    {
        // Spawns the m_FXOnDestroy prefab 2 units further along z than the piece; the piece itself
        // is not destroyed here.
        GameObject _fx = (GameObject)Instantiate(m_FXOnDestroy);
        _fx.transform.position = this.transform.position + new Vector3(0,0,2);
    }

    public int GetPointByType()
    {
        return 1;
    }


    /// <summary>
    /// World-space mouse position from the previous frame, used to measure how far the drag moved
    /// for m_FlyDir.
    /// </summary>
    Vector3 LastPos = Vector3.zero;
	void Update ()
    {
        // Runs queued actions such as the launch sound.
        m_ActMgr.Update();
        // update locals
        if (m_IsStarted)
        {
            if (!m_IsFlying)
            {
                Updateanim();
            }
        }
	    // tests
        if (Vector3.Distance(transform.position, m_StartPos) > 300)
        {
            // A piece that is thrown or dragged more than 300 units from m_StartPos is removed.
            Destroy(this.gameObject);
        }

        if (m_MouseDown)
        {
            if (Input.GetMouseButtonUp(0))
            {
                // The launch happens only if some time has passed since the grab; either way, the
                // selection is released below.
                float Duration = Time.time - m_StartTime;
                if (Duration > 0)
                {
                    GetComponent<Rigidbody>().position = this.transform.position;
                    GetComponent<Rigidbody>().useGravity = true;
                    GetComponent<Rigidbody>().mass = 80;
                    
                    // m_FlyDir is a per-frame displacement, so dividing it by deltaTime gives a
                    // velocity. For example, a 0.5-unit move with deltaTime 0.02 gives 25 units
                    // per second.
                    GetComponent<Rigidbody>().velocity = m_FlyDir / Time.deltaTime;
                    
                    // The integer Random.Range excludes its upper bound, so the index runs from 0
                    // to 3.
                    ActionPlaySound ActionSnd = new ActionPlaySound("Sounds/" + m_NameSnds[Random.Range(0, m_NameSnds.Length)],0.6f,0);
                    m_ActMgr.Add(ActionSnd);
                }
                // Frees the shared selection so another piece can be grabbed.
                PartyGame.Instance.m_SelectedBP = null;
                m_MouseDown = false;
            }
            else
            {
                // The piece follows the mouse in x and y, while Diff.z = 0 keeps its z equal to
                // m_StartPos.z.
                Vector3 Diff = m_MainCam.ScreenToWorldPoint(Input.mousePosition) - m_StartPos;
                Diff.z = 0;
                this.transform.position = m_StartPos + Diff;

                // Smooths the drag direction by averaging this frame's mouse movement with the
                // previous estimate, so older movement loses half its weight each frame. Starting
                // from zero, moves of 2 and then 4 units give 1 and then 2.5.
                m_FlyDir = (m_MainCam.ScreenToWorldPoint(Input.mousePosition)-LastPos + m_FlyDir)/2.0f;
                LastPos = m_MainCam.ScreenToWorldPoint(Input.mousePosition);
            }
        }
	}

    private void StartAct()
    {
        m_StartAnimTime = Time.time;

        m_StartPosAct = new Vector2(transform.position.x, transform.position.y);

        // The height is drawn between the square roots of the limits and then squared, so it stays
        // within the min and max but favours lower values. For example, with limits 1 and 3.5, a
        // draw of 1.5 gives a height of 2.25.
        m_JumpHeight = Random.Range(Mathf.Sqrt(m_JumpHeightMin), Mathf.Sqrt(m_JumpHeightMax));
        m_JumpHeight *= m_JumpHeight;

        // Sideways travel scales with the chosen height, so low hops move sideways less. For
        // example, height 2.25 with a max of 3.5 limits the width to about ±0.96.
        m_JumpWidth = Random.Range(-m_JumpWidthMax, m_JumpWidthMax) * m_JumpHeight / m_JumpHeightMax;

        // Décalage fait en fonction de la direction
        if (m_StartPosAct.x > m_StartPos.x)
        {
            // Each hop begins where the last one landed, so this 0.2 shift toward m_StartPos keeps
            // repeated hops from drifting off.
            m_JumpWidth -= 0.2f;
        }
        else
        {
            m_JumpWidth += 0.2f;
        }
        // on ajuste de la durée par rapport à la hauteur (plus elle est haute plus la durée est longue)
        m_JumpDuration = Mathf.Sqrt(m_JumpHeight)/ 4;
        // For example, a height of 2.25 gives a duration of 1.5 / 4 = 0.375 before
        // m_JumpDurationCoef is applied.
        m_JumpDuration = m_JumpDuration * m_JumpDurationCoef;

        m_IsStarted = true;
    }
    public void Init(Vector3 _pos)
    {
        // Random horizontal spread around the root, from -6 to +3 times m_RandCoef. Depth is
        // forced to m_ZPos and m_RootDecal is added on top.
        _pos.x += Random.Range(-6.0f * m_RandCoef, 3.0f * m_RandCoef);
        _pos.z = m_ZPos;
        _pos += m_RootDecal;
        this.transform.position = _pos;

        m_StartPos = this.transform.position;
    }

    void Updateanim()
    {

        float CrtTime = (Time.time - m_StartAnimTime);


        if (CrtTime < m_JumpDuration)
        {
            // PingPong over half the duration makes LocalTime rise to the midpoint and fall back,
            // so the height goes up and then down once per hop. The width advances once over the
            // full duration.
            float LocalTime = Mathf.PingPong(CrtTime, m_JumpDuration / 2);

            InterpolateFct.Equations UsedFct = 0;
            if (CrtTime < m_JumpDuration)
            {
                UsedFct = InterpolateFct.Equations.QuadEaseInOut;

            }
            else
            {
                UsedFct = InterpolateFct.Equations.QuadEaseInOut;
            }
            float Height = InterpolateFct.Interpol(UsedFct, LocalTime, 0, m_JumpHeight, m_JumpDuration/2);
            float Width = InterpolateFct.Interpol(InterpolateFct.Equations.QuadEaseInOut, CrtTime, 0, m_JumpWidth, m_JumpDuration);

            Vector2 AnimPos = new Vector2(Width, Height);

            Vector2 FinalPos = m_StartPosAct + AnimPos;
            SetPos(FinalPos);
        }
        else
        {
            // At the end of a hop, the piece snaps to the landing point at its starting height,
            // and a new hop begins from there.
            SetPos(m_StartPosAct + new Vector2(m_JumpWidth, 0));
            StartAct();
        }
    }

    void SetPos(Vector2 _p)
    {
        Vector3 Pos = transform.position;
        Pos.x = _p.x;
        Pos.y = _p.y;
        transform.position = Pos;
    }

    /// <summary>
    /// Grabbing also works when the button is already held as the cursor passes over the piece.
    /// </summary>
    void OnMouseOver()
    {
        if (Input.GetMouseButton(0))
        {
            BecomeHold();
        }
    }

    void OnMouseDown()
    {
        BecomeHold();
    }
    void BecomeHold()
    {
        // Only one piece can be held at a time; a piece already in the shared selection blocks the
        // others.
        if (PartyGame.Instance.m_SelectedBP != null)
            return;


        // A piece needs m_CanFly to be grabbed and is grabbed only once. Setting m_IsFlying stops
        // the hop animation, because Update skips it while flying.
        if (m_IsFlying == false && m_CanFly)
        {
            m_MouseDown = true;
            m_StartTime = Time.time;
            m_IsFlying = true;
            m_FlyDir = Vector3.zero;
            LastPos = m_MainCam.ScreenToWorldPoint(Input.mousePosition);
            // The grab point becomes the new reference for dragging and for the distance check.
            m_StartPos = this.transform.position;
            PartyGame.Instance.m_SelectedBP = this;
        }
    }
}
