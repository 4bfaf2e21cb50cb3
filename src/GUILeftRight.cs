using UnityEngine;

/// <summary>
/// GUI left right.
/// </summary>
public class GUILeftRight : MonoBehaviour {


	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// For right-handed players the two pads swap corners and are mirrored on x, as is ShepGo;
		// left-handed keeps the scene layout.
		if (PlPlayerMgr.m_CurrentPlayer.m_ChoiceRightHanded)
		{
            GameObject RightPad = GameObject.Find("AnchorDownRight");
            GUIAnchor Ctrl = RightPad.GetComponent<GUIAnchor>();

            RightPad.transform.localScale = new Vector3(-1f,1f,1f);
            Ctrl.m_ViewportPosition  = new Vector3(0, 0, 16);


            GameObject LeftPad = GameObject.Find("AnchorDownLeft");
            Ctrl = LeftPad.GetComponent<GUIAnchor>();

            LeftPad.transform.localScale = new Vector3(-1f,1f,1f);
            Ctrl.m_ViewportPosition  = new Vector3(1, 0, 16);

            GameObject ShepGo = GameObject.Find("ShepGo");
            ShepGo.transform.localScale = new Vector3(-1f,1f,1f);
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
	}
}
