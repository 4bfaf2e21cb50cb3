/*
 * Drives a tutorial hand sprite that pops in, shows a click, plays a drag animation and then
 * shrinks away. Start loads the drag clip, stores the hand's resting scale and position, and hides
 * the hand. ComputeTuto builds a serial chain of actions that reuses those stored values and keeps
 * the chain in m_Act until the chain's last step clears it. Stop hides the hand and aborts the
 * chain if one is still held.
 */
using UnityEngine;

public class PartyGameTuto : MonoBehaviour
{
    public GameObject m_Hand = null;
    public Texture2D m_TexPoint = null;
    public Texture2D m_TexDrag = null;
    public Texture2D m_TexClick = null;
    public ActionBase m_Act = null;
    private Vector3 m_StartScale = Vector3.zero;
    private Vector3 m_StartPos = Vector3.zero;
    // Use this for initialization
    void Start()
    {
        string clipPath = "Animations/PartyGameTuto";
        AnimationClip clip = Resources.Load<AnimationClip>(clipPath);

        Animation anim = m_Hand.GetComponent<Animation>();
        // The scene's own PartyGameTuto clip is removed and the loaded clip is added as HandAnim,
        // the name DMove plays later.
        anim.RemoveClip("PartyGameTuto");
        anim.AddClip(clip, "HandAnim");
        m_Hand.GetComponent<Renderer>().material.mainTexture = m_TexPoint;
        // The hand stays hidden until the chain's first step shows it and resets its texture.
        m_Hand.GetComponent<Renderer>().enabled = false;
        m_StartScale = m_Hand.transform.localScale;
        m_StartPos = m_Hand.transform.localPosition;
        // The stored position's depth is forced to 70, whatever depth the hand has in the scene.
        m_StartPos.z = 70f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the chain without running it, so the caller must hand it to something that updates
    /// actions. Calling this again replaces m_Act, so Stop can only abort the most recent chain.
    /// </summary>
    public ActionBase ComputeTuto()
    {
        ActionSerie SA = new ActionSerie();

        // Start hand
        ActionDelegate DB = new ActionDelegate();
        DB.StartActionEvent += delegate { m_Hand.transform.localPosition = m_StartPos; m_Hand.transform.localScale = Vector3.zero; m_Hand.GetComponent<Renderer>().enabled = true; m_Hand.GetComponent<Renderer>().material.mainTexture = m_TexPoint; };

        ActionInterpolate ActInt = new ActionInterpolate(InterpolateFct.Equations.BounceEaseOut, 0, 1, 0.5f, null);
        // The value goes from 0 to 1 over 0.5 s, so at 0.5 the hand is half its resting scale.
        ActInt.m_UpdateValue += delegate { m_Hand.transform.localScale = m_StartScale * ActInt.GetValue(); };

        ActionDelegate DClick = new ActionDelegate();
        DClick.StartActionEvent += delegate { m_Hand.GetComponent<Renderer>().material.mainTexture = m_TexClick; };

        ActionDelegate DMove = new ActionDelegate();
        DMove.StartActionEvent += delegate { m_Hand.GetComponent<Renderer>().material.mainTexture = m_TexDrag; m_Hand.GetComponent<Animation>().Play("HandAnim"); };
        ActionDelegate DWaitAnim = new ActionDelegate();
        DMove.DoActionEvent += delegate { return m_Hand.GetComponent<Animation>().isPlaying; };

        ActionInterpolate ActInt2 = new ActionInterpolate(InterpolateFct.Equations.BounceEaseIn, 1, 0, 0.5f, null);
        ActInt2.m_UpdateValue += delegate { m_Hand.transform.localScale = m_StartScale * ActInt2.GetValue(); };

        ActionDelegate DEnd = new ActionDelegate();
        // Clearing m_Act here means Stop, called after a finished run, only hides the renderer.
        DEnd.StartActionEvent += delegate { m_Hand.GetComponent<Renderer>().enabled = false; m_Act = null; };

        SA.AddAction(DB);
        SA.AddAction(ActInt);
        SA.AddAction(new ActionWait(0.3f));
        SA.AddAction(DClick);
        SA.AddAction(new ActionWait(0.3f));
        SA.AddAction(DMove);
        SA.AddAction(DWaitAnim);
        SA.AddAction(ActInt2);
        SA.AddAction(DEnd);

        m_Act = SA;
        return SA;
    }

    public void Stop()
    {
        m_Hand.GetComponent<Renderer>().enabled = false;
        if (m_Act != null)
        {
            m_Act.Abort();
            m_Act = null;
        }
    }
}
