using UnityEngine;

/// <summary>
/// Card math.
/// </summary>
public class CardMath : MonoBehaviour
{
	/// <summary>
	/// The m_ back.
	/// </summary>
	public GameObject   m_Back;
	/// <summary>
	/// The m_ shape.
	/// </summary>
	public GameObject   m_Shape;
	/// <summary>
	/// The m_ point.
	/// </summary>
	public GameObject   m_Point;
	/// <summary>
	/// The m_ char.
	/// </summary>
	public GameObject   m_Char;
	/// <summary>
	/// The m_ family.
	/// </summary>
	public TextMesh     m_Family;
	/// <summary>
	/// The m_ latin.
	/// </summary>
	public TextMesh     m_Latin;
	/// <summary>
	/// The m_ math.
	/// </summary>
	public TextMesh     m_Math;

	/// <summary>
	/// The m_ symbole.
	/// </summary>
	public TextMesh     m_Symbole;
	/// <summary>
	/// The m_ nbr equal side.
	/// </summary>
	public TextMesh     m_NbrEqualSide;
	/// <summary>
	/// The m_ nbr angle right.
	/// </summary>
	public TextMesh     m_NbrAngleRight;
	/// <summary>
	/// The m_ nbr parra side.
	/// </summary>
	public TextMesh     m_NbrParraSide;
	/// <summary>
	/// The m_ nbr equal angle.
	/// </summary>
	public TextMesh     m_NbrEqualAngle;

	/// <summary>
	/// The m_ equal side.
	/// </summary>
	public TextMesh     m_EqualSide;
	/// <summary>
	/// The m_ angle right.
	/// </summary>
	public TextMesh     m_AngleRight;
	/// <summary>
	/// The m_ parra side.
	/// </summary>
	public TextMesh     m_ParraSide;
	/// <summary>
	/// The m_ equal angle.
	/// </summary>
	public TextMesh     m_EqualAngle;

	/// <summary>
	/// The m_ PNT fight.
	/// </summary>
	public TextMesh     m_PntFight;

	/// <summary>
	/// Sets the info.
	/// </summary>
	/// <param name="_evInf">_ev inf.</param>
	public void SetInfo(TutoBk.EvoInfo _evInf)
	{
		// Width is multiplied by the texture aspect ratio so the art is not stretched: a 200x100
		// texture gives a scale of 14 by 7.
		Texture2D CharTex = (Texture2D)Resources.Load(_evInf.m_CharTexPath);
        m_Char.GetComponent<Renderer>().material.mainTexture = CharTex;
		// The plane's depth axis is z, so y stays 1 and x, z carry the on-screen size.
		Vector3 s1 = new Vector3(7.0f,1f,7.0f);
		float r1 = (float)CharTex.width/(float)CharTex.height;
		s1.x *= r1;
		m_Char.transform.localScale = s1;
		
		Texture2D ShapeTex = (Texture2D)Resources.Load(_evInf.m_SymboleTexPath);
        m_Shape.GetComponent<Renderer>().material.mainTexture = ShapeTex;
		Vector3 s2 = new Vector3(7.5f,1f,7.5f);
		float r2 = (float)ShapeTex.width/(float)ShapeTex.height;
		s2.x *= r2;
		m_Shape.transform.localScale = s2;
		
        m_Point.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load(_evInf.m_ShieldValuePath);

		// Labels come from TextMgr keys; the counts are shown as plain numbers.
		m_Family.text = TextMgr.Get("Polydex.Familly") + " : " + _evInf.m_FamillyStr;
		m_Latin.text  = TextMgr.Get(_evInf.m_Name).ToUpper();
		m_Math.text   = TextMgr.Get(_evInf.m_MathName);

		m_Symbole.text       = TextMgr.Get("CardMath.Symbol").ToUpper();
		m_EqualSide.text     = TextMgr.Get("CardMath.EqualSide");
		m_AngleRight.text    = TextMgr.Get("CardMath.AngleRight");
		m_ParraSide.text     = TextMgr.Get("CardMath.ParraSide");
		m_EqualAngle.text    = TextMgr.Get("CardMath.EqualAngle");
		m_PntFight.text      = TextMgr.Get("CardMath.PntFight");

		m_NbrEqualSide.text  = _evInf.m_NbrEqualSide.ToString();
		m_NbrAngleRight.text = _evInf.m_NbrAngleRight.ToString();
		m_NbrParraSide.text  = _evInf.m_NbrParraSide.ToString();
		m_NbrEqualAngle.text = _evInf.m_NbrEqualAngle.ToString();
	}
}
