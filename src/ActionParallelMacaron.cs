/*
 * Runs a shader effect on a mesh, then destroys the mesh. First _Treshold eases from 0 to 0.3
 * while _DecalUV goes from 0 to 1. Then _Treshold2 eases from 1 to 0. A swish sound plays at the
 * start.
 */
using UnityEngine;

public class ActionParallelMacaron : ActionBase
{
    public	bool			        			m_DoAction = false;
    GameObject m_Mesh;
    public float m_Duration = 4.5f;
    ActionSerie m_ActS;





    public ActionParallelMacaron(GameObject _Go)
	{
        m_Mesh = _Go;
	}

    public override void StartAction()
    {
        m_DoAction = true;

        m_ActS = new ActionSerie();


        // Each update reads renderer.material, which in Unity gives this renderer its own material
        // instance.
        ActionInterpolate ActInte = new ActionInterpolate(InterpolateFct.Equations.QuadEaseOut, 0, 0.3f, 0.4f);
        ActionInterpolate ActInte1 = new ActionInterpolate(InterpolateFct.Equations.QuadEaseOut, 0, 1f, 0.4f);
        ActionInterpolate ActInte2 = new ActionInterpolate(InterpolateFct.Equations.QuadEaseIn, 1f, 0f, 2.5f);
        ActInte.m_UpdateValue += delegate()
        {
            m_Mesh.GetComponent<Renderer>().material.SetFloat("_Treshold", ActInte.GetValue());
        };
        ActInte1.m_UpdateValue += delegate()
        {
            m_Mesh.GetComponent<Renderer>().material.SetFloat("_DecalUV", ActInte1.GetValue());
        };
        ActInte2.m_UpdateValue += delegate()
        {
            m_Mesh.GetComponent<Renderer>().material.SetFloat("_Treshold2", ActInte2.GetValue());
        };

        ActionParallel actp = new ActionParallel();
        actp.AddAction(ActInte);
        actp.AddAction(ActInte1);

        m_ActS.AddAction(actp);
        m_ActS.AddAction(ActInte2);

        m_ActS.StartAction();
        GOMusicMgr.PlayClip2D("Sounds/Gameplay/Swish-alt");
    }

    public override bool Update_LL()
    {
        if (!m_DoAction)
        {
            EndAction();
            return false;
        }

        // Returns true on the frame the series finishes; the next call ends the action and returns
        // false.
        m_DoAction = m_ActS.Update_LL();
        return true;
    }

    public override void EndAction()
    {
        // EndAction destroys the mesh, so the GameObject passed to the constructor does not
        // survive this action.
        if (m_Mesh != null)
        {
            GameObject.Destroy(m_Mesh);
        }
    }
}
