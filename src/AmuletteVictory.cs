/*
 * Plays a chapter-victory sequence over the GUI. When m_DoAmulette is true, Start queues one
 * ActionSerie on the ActionMgr that does these steps in order: fade in a black overlay, load
 * ScTower in demo zoom, grow the chapter's amulette texture, spawn a particle object, widen and
 * narrow an orbit radius, zoom toward the door, then set the tower to door mode and activate that
 * stage's door. Update advances the ActionMgr and, once m_Mode is Load, calls UpdateAmulette to
 * make the amulette orbit and pulse. OnGUI draws the overlay and the amulette with the opacities
 * these steps write. When m_DoAmulette is false, Update only waits for a Fire1 release and loads
 * the next scene.
 */
using UnityEngine;

/// <summary>
/// Amulette victory.
/// </summary>
public class AmuletteVictory : MonoBehaviour
{
	/// <summary>
	/// Start holds until the particle step runs; Load makes Update call UpdateAmulette every frame.
	/// </summary>
	public enum Mode
	{
		Start,
		Load,
	}

	/// <summary>
	/// The m_ act manager.
	/// </summary>
    ActionMgr               m_ActMgr;
	/// <summary>
	/// The m_ camera particle.
	/// </summary>
	public Camera			m_CameraParticle			= null;
	/// <summary>
	/// The m_ rct amulette.
	/// </summary>
	Rect					m_RctAmulette				= new Rect(0,0,0,0);
	/// <summary>
	/// The m_ amulette tex.
	/// </summary>
    Texture2D               m_AmuletteTex               = null;
	/// <summary>
	/// The m_ black tex.
	/// </summary>
	Texture2D				m_BlackTex					= null;
	/// <summary>
	/// The m_ particle amulette.
	/// </summary>
	GameObject				m_ParticleAmulette			= null;
	/// <summary>
	/// The m_ amulette opacite.
	/// </summary>
	float					m_AmuletteOpacite			= 1;
	/// <summary>
	/// The m_ black opacite.
	/// </summary>
	float					m_BlackOpacite				= 0;
	/// <summary>
	/// The m_ force size.
	/// </summary>
	public bool				m_ForceSize					= true;
	/// <summary>
	/// The m_ mode.
	/// </summary>
	public Mode				m_Mode						= Mode.Start;

    /// <summary>
    /// The m_ radius.
    /// </summary>
    float m_Radius = 0;

    /// <summary>
    /// The m_ amulette path.
    /// </summary>
    string[] m_AmulettePath = null;

    /// <summary>
    /// The m_ do amulette.
    /// </summary>
    bool m_DoAmulette = false;

	void Awake()
	{
        m_ActMgr = new ActionMgr();

        // Holds one resource path per amulette count reported by AmuletteMgr, so an index into
        // this array matches AmuletteMgr.GetName at the same index.
        m_AmulettePath = new string[AmuletteMgr.GetNb()];
        for (int iTex = 0; iTex < m_AmulettePath.Length; iTex++)
        {
            m_AmulettePath[iTex] = "Images/ChapterContent/amulettes/" + AmuletteMgr.GetName(iTex);
        }
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start( )
    {

        ChapterPto CurrentChap = ChapterMgr.m_Inst.m_CurrentChapter;
		m_BlackTex     = (Texture2D)Resources.Load("Std/Tex/Simple/Black64");

        int iAmu = ScTower.GetStageIndexFromChapterPto(ChapterMgr.m_Inst.m_CurrentChapter);
        // A stage index outside the path array falls back to amulette 0, so Resources.Load always
        // gets one of the built paths.
        if (iAmu < 0 || iAmu >= m_AmulettePath.Length)
            iAmu = 0;
        m_AmuletteTex = (Texture2D)Resources.Load(m_AmulettePath[iAmu]);


		// The rect starts with zero size at the zoom position, so the amulette only becomes
		// visible once ActInt grows it.
		m_RctAmulette = new Rect(GUIUtil.m_ZoomPos.x,GUIUtil.m_ZoomPos.y,0,0);

		GameObject TempParticle = (GameObject)Resources.Load("Skin/Mario/TexturePoudre/AmuletteParticle");

		// Steps added to this serie run one after another, so the order of AddAction calls below
		// is the on-screen timeline.
		ActionSerie ActFinalMov = new ActionSerie();

		#region BlackFilter fade
		// The overlay alpha goes from 0 to 1 over 2.5 s, so the screen is black before ActD
		// changes the scene.
		ActionInterpolate ActV = new ActionInterpolate(InterpolateFct.Equations.Linear, 0.0f, 1.0f, 2.5f);
		ActV.m_UpdateValue += delegate()
		{
			m_BlackOpacite = ActV.GetValue();
		};
		ActionDelegate ActD = new ActionDelegate();
		ActD.StartActionEvent += delegate()
		{
            // The demo mode and zoom are set before LoadLevel so the ScTower scene can read them
            // when it loads; the centre uses x 512 and the y of the current chapter's stage.
            ScTower.m_ModeToLoad = ScTower.Mode.Demo;
            ScTower.SetDemoZoomPos(0.6f, new Vector2(512.0f, ScTower.GetStageCenterFromChapterPto(ChapterMgr.m_Inst.m_CurrentChapter).y));
			Application.LoadLevel("ScTower");
		};

        // After the load, the overlay lightens from 1 to 0.6, which leaves the tower partly
        // visible behind the amulette.
        ActionInterpolate ActV2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 1.0f, 0.6f, 2.5f);
        ActV2.m_UpdateValue += delegate()
        {
            m_BlackOpacite = ActV2.GetValue();
        };


		ActFinalMov.AddAction(ActV);
		ActFinalMov.AddAction(ActD);
        ActFinalMov.AddAction(ActV2);
		#endregion

		#region Amulette center
		// Only x of the vector is used, for both width and height, and the rect stays centred on
		// the zoom position. For example, at x = 50 the rect is 50 wide with x = zoomX - 25.
		ActionInterpolateVec ActInt = new ActionInterpolateVec(InterpolateFct.Equations.Linear, new Vector2(0,0), new Vector2(100,100), 1.5f);
		ActInt.m_UpdateValue += delegate()
		{
			m_RctAmulette.width = ActInt.GetValue().x;
			m_RctAmulette.height = m_RctAmulette.width;
			m_RctAmulette.x = GUIUtil.m_ZoomPos.x - ActInt.GetValue().x/2;
			m_RctAmulette.y = GUIUtil.m_ZoomPos.y - ActInt.GetValue().x/2;
		};
		ActionDelegate ActDCreateP = new ActionDelegate();
		ActDCreateP.StartActionEvent += delegate()
		{
			// The particle is created at the origin; from the next frame UpdateAmulette moves it
			// to the rect centre, because m_Mode becomes Load here.
			m_ParticleAmulette	= Instantiate(TempParticle,new Vector3(0,0,0),Quaternion.identity) as GameObject;
			m_ParticleAmulette.transform.parent	= gameObject.transform;
			m_Mode = Mode.Load;
		};

		ActFinalMov.AddAction(ActInt);
		ActFinalMov.AddAction(ActDCreateP);
		#endregion

        #region Particles
        // The orbit radius that UpdateAmulette reads grows from 0 to 150 over 2 s.
        ActionInterpolate ActInt2 = new ActionInterpolate(InterpolateFct.Equations.Linear, 0, 150, 2.0f);
        ActInt2.m_UpdateValue += delegate()
        {
            m_Radius = ActInt2.GetValue();
        };

        ActFinalMov.AddAction(ActInt2);
        #endregion

		ActFinalMov.AddAction(new ActionWait(1));

		// Starts from the same zoom 0.6 and centre passed to SetDemoZoomPos, so the camera
		// continues from the demo view toward ScTower.m_DoorRect.center.
		ActionZoomMove AZM = new ActionZoomMove(0.6f,0.45f,new Vector2(512.0f, ScTower.GetStageCenterFromChapterPto(ChapterMgr.m_Inst.m_CurrentChapter).y),ScTower.m_DoorRect.center, 2);
        ActFinalMov.AddAction(AZM);

        #region Particles
        // The radius returns from 150 to 0 over 1 s, so the amulette settles on the zoom position
        // before the door step.
        ActionInterpolate ActInt3 = new ActionInterpolate(InterpolateFct.Equations.Linear, 150, 0.0f, 1.0f);
        ActInt3.m_UpdateValue += delegate()
        {
            m_Radius = ActInt3.GetValue();
        };

        ActFinalMov.AddAction(ActInt3);
        #endregion

		ActionDelegate ActD2 = new ActionDelegate();
		ActD2.StartActionEvent += delegate()
		{
            ScTower ScTow = (ScTower)ScTower.m_ScBaseInst;
            ScTow.ChangeMode(ScTower.Mode.Door);

			DestroyParticle();
			Destroy(gameObject);

            // CurrentChap was captured in Start before the scene load, so the index is for the
            // chapter just finished. A door already Won keeps its state, any other becomes Unlock,
            // and in both cases it is marked activated.
            if (ScTow.m_LDoorButtons[ScTower.GetStageIndexFromChapterPto(CurrentChap)].GetState() != ScTower.ButtonDoor.StateV.Won)
                ScTow.m_LDoorButtons[ScTower.GetStageIndexFromChapterPto(CurrentChap)].SetState(ScTower.ButtonDoor.StateV.Unlock);

            ScTow.m_LDoorButtons[ScTower.GetStageIndexFromChapterPto(CurrentChap)].m_Activated = true;
		};
		ActFinalMov.AddAction(ActD2);

		// Without m_DoAmulette the serie is built but never queued, and Update takes the
		// input-only path instead.
		if (m_DoAmulette)
			m_ActMgr.Add(ActFinalMov);

    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update( )
    {
		if (!m_DoAmulette)
		{
            if (Input.GetButtonUp("Fire1"))
            {
                // GoToChapter and JustFinishChapter are set before any load. Chapter 7 goes to
                // ScVideoEnd instead of the world map, and with the world map disabled the chapter
                // menu loads.
                ScWorldMap.GoToChapter = ScWorldMap.CurrentChapterNumber;
                ScWorldMap.JustFinishChapter = true;
                if (ScWorldMap.EnableWorldMap)
                {
                    Debug.Log(ScWorldMap.CurrentChapterNumber);
                    if (ScWorldMap.CurrentChapterNumber != 7)
                    {
                        ScBase.m_ScBaseInst.LoadLevel("ScWorldMap");
                    }
                    else
                    {
                        ScBase.m_ScBaseInst.LoadLevel("ScVideoEnd");
                    }
                }
                else
                {
                    Application.LoadLevel("ScMenuChapter");
                }
            }
			return;
		}

		m_ActMgr.Update();
		if (m_Mode == Mode.Load)
			UpdateAmulette();

    }

	/// <summary>
	/// Updates the amulette.
	/// </summary>
	public void UpdateAmulette()
	{
		m_RctAmulette.x = GUIUtil.m_ZoomPos.x - m_RctAmulette.width/2;
		// Uses a circle of radius m_Radius with the angle equal to real time, plus a fast wobble
		// scaled by m_Radius/150. At radius 150 the wobble is ±5 on x and ±10 on y; at radius 0
		// the amulette sits centred with no wobble.
		m_RctAmulette.x += Mathf.Cos(Time.realtimeSinceStartup)*(m_Radius+Mathf.Sin(Time.realtimeSinceStartup*10)*5*(m_Radius/150f));
		m_RctAmulette.y = GUIUtil.m_ZoomPos.y - m_RctAmulette.height/2;
		m_RctAmulette.y += Mathf.Sin(Time.realtimeSinceStartup)*(m_Radius+Mathf.Cos(Time.realtimeSinceStartup*10)*10*(m_Radius/150f));



		// Opacity is 0.7 + 0.3·cos(2t), so it pulses between 0.4 and 1.0.
		m_AmuletteOpacite  = Mathf.Cos(Time.realtimeSinceStartup*2f)*0.3f;
		m_AmuletteOpacite += 0.7f;

		if (m_ForceSize)
		{
			// Size is reset to 100 each frame, then passed to ZoomRect with a factor between 0.8
			// and 1.8. This also overrides any size set by an interpolation while m_ForceSize is
			// true.
			m_RctAmulette.width = m_RctAmulette.height = 100;
			m_RctAmulette = GeometryUtil.ZoomRect(m_RctAmulette,1.3f + Mathf.Cos(Time.realtimeSinceStartup)*0.5f);
		}

		if (m_ParticleAmulette != null)
		{
			// The particle follows the rect centre, converted from GUI coordinates to a
			// camera-space position.
			m_ParticleAmulette.gameObject.transform.position = GUIUtil.V2RealToV3Cam(m_RctAmulette.center);
		}

	}

	/// <summary>
	/// Raises the GU event.
	/// </summary>
	void OnGUI( )
    {
		// GUI.color's alpha carries the overlay opacity, then the amulette opacity, and is
		// restored to 1 at the end so later GUI drawing is not faded.
		Color ColorTemp = GUI.color;
		ColorTemp.a = m_BlackOpacite;
		GUI.color = ColorTemp;

		GUI.DrawTexture(GUIUtil.AdaptToScreenR(ScreenMgr.ScreenStandard), m_BlackTex);

		ColorTemp.a = m_AmuletteOpacite;
		GUI.color = ColorTemp;


		if (m_CameraParticle != null)
			m_CameraParticle.Render();

		if (m_DoAmulette)
			GUI.DrawTexture(GUIUtil.AdaptRealToScreen(m_RctAmulette),m_AmuletteTex);


		ColorTemp.a = 1f;
		GUI.color     = ColorTemp;



    }

	/// <summary>
	/// Finishs the animation.
	/// </summary>
	public void FinishAnim()
	{
        // m_ForceSize must be cleared first, or UpdateAmulette would reset the size to 100 each
        // frame and undo the shrink.
        m_ForceSize = false;

		ActionSerie ActLast = new ActionSerie();
		ActionParallel ActP = new ActionParallel();

        #region Particles
        ActionInterpolate ActIntRad = new ActionInterpolate(InterpolateFct.Equations.Linear, 150, 0, 1.0f);
        ActIntRad.m_UpdateValue += delegate()
        {
            m_Radius = ActIntRad.GetValue();
        };
        #endregion

		#region Amulette center
		// The amulette shrinks from its current width to 0 over 1.5 s while, in parallel, the
		// radius drops from 150 to 0 over 1 s.
		ActionInterpolateVec ActInt = new ActionInterpolateVec(InterpolateFct.Equations.Linear, new Vector2(m_RctAmulette.width,m_RctAmulette.width), new Vector2(0,0), 1.5f);
		ActInt.m_UpdateValue += delegate()
		{
			m_RctAmulette.width = ActInt.GetValue().x;
			m_RctAmulette.height = m_RctAmulette.width;
			m_RctAmulette.x = GUIUtil.m_ZoomPos.x - ActInt.GetValue().x/2;
			m_RctAmulette.y = GUIUtil.m_ZoomPos.y - ActInt.GetValue().x/2;
        };
        ActP.AddAction(ActInt);
        ActP.AddAction(ActIntRad);
        #endregion

		ActLast.AddAction(ActP);

		ActionDelegate ActDP = new ActionDelegate();
		ActDP.StartActionEvent += delegate()
		{
			DestroyParticle();
		};

		ActLast.AddAction(ActDP);

		// The overlay fades from whatever alpha it has now to 0 over 2.5 s, and then the object
		// destroys itself.
		ActionInterpolate ActV = new ActionInterpolate(InterpolateFct.Equations.Linear, m_BlackOpacite, 0f, 2.5f);
		ActV.m_UpdateValue += delegate()
		{
			m_BlackOpacite = ActV.GetValue();
		};

		ActLast.AddAction(ActV);

		ActionDelegate ActDEnd = new ActionDelegate();
		ActDEnd.StartActionEvent += delegate()
		{
			Destroy(gameObject);
		};

		ActLast.AddAction(ActDEnd);

		m_ActMgr.Add(ActLast);
	}

	/// <summary>
	/// Destroies the particle.
	/// </summary>
	public void DestroyParticle()
	{
		// The field is cleared after Destroy, so a second call, from ActD2 or FinishAnim, does
		// nothing.
		if (m_ParticleAmulette != null)
			Destroy(m_ParticleAmulette);

		m_ParticleAmulette = null;
	}
}
