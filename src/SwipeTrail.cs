/*
 * Spawns a trail effect and moves it with a drag. DragStart clears the shared point history and
 * instantiates the Fx/FxBubbleTrail prefab at the converted pointer position, DragUpdate moves it
 * or destroys it, and DestroyTrail removes it. The trail object and histories are static, so all
 * instances share one trail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwipeTrail
{
    public static GameObject m_GO = null;
    public static List<Vector2> m_LPointHistory = new List<Vector2>();
    public static List<float> m_LPointTime = new List<float>();
    private Vector3 m_Pos3D;

	/// <summary>
	/// -1 keeps the prefab's own layer.
	/// </summary>
	public int m_ForceLayer = -1; // to force the trail layer

    public SwipeTrail( int _forceLayer = -1)
    {
		m_ForceLayer = _forceLayer; // to force the trail layer
    }
	
	public void DragStart(MouseUtil.Evt _Evt)
	{
        DragStart(_Evt.m_MousePos, true);
    }

    public void DragStart(Vector3 _Pos, bool _IsMouseInput = true)
	{
        m_LPointHistory.Clear();
        m_LPointTime.Clear();
		// On cree une trainee
        m_Pos3D = GUIUtil.V2ScreenToV3Cam(_Pos);
        UnityEngine.Object obj = UnityEngine.Resources.Load("Fx/FxBubbleTrail");
		// The camera-space position is scaled by 1/10 here and in DragUpdate, so the two stay
		// consistent.
		m_GO = GameObject.Instantiate(obj as GameObject, m_Pos3D/10, Quaternion.identity);
		// Trail segments last 3 seconds.
		m_GO.GetComponent<TrailRenderer>().time = 3;
		if(m_ForceLayer != -1){
			m_GO.layer = m_ForceLayer; //Set the trail's layer
		}
	}

    public void DragUpdate(EltPoint _PtAnchor_1, MouseUtil.Evt _Evt)
	{
        DragUpdate(_PtAnchor_1, _Evt.m_MousePos);
    }

    public void DragUpdate(EltPoint _PtAnchor_1, Vector3 _Pos)
	{
		//On met l'objet trainee a la place de la souris
        m_Pos3D = GUIUtil.V2ScreenToV3Cam(_Pos);

        // Once an anchor point is given the trail is destroyed instead of moved; later updates
        // leave it alone because m_GO is null.
        if (_PtAnchor_1 != null && m_GO != null)
        {
            GameObject.Destroy(m_GO);
            m_GO = null;
        }
        else if (m_GO != null)
		{
			m_GO.transform.position = m_Pos3D/10f;
        }
    }

	public void DestroyTrail(){
		if (m_GO != null) {
				GameObject.Destroy (m_GO);
				m_GO = null;
			}
	}
	
	/// <summary>
	/// Does nothing: the trail stays until DestroyTrail or an anchored DragUpdate removes it.
	/// </summary>
	public void DragEnd()
	{

	}
}
