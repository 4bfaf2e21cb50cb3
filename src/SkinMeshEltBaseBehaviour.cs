/*
 * Unity component that keeps a renderer in step with a skin. Each frame it copies the skin's
 * visibility to the renderer, lets the skin update the object, and swaps the material only when
 * the skin returns a different one. SetSkin must bind a skin before the first Update. The colour
 * helpers edit the _Color property of the renderer's material.
 */
using UnityEngine;

public class SkinMeshEltBaseBehaviour : MonoBehaviour
{
	public SkinEltBase m_SkinLB;
	public ScreenMgr.RATIO m_Ratio;

	protected Material m_MatPrec;
	protected bool m_VisiblePrec;
	protected string m_SkinStylePrec;

	public bool m_ObjectIsCreated = false;

	protected Color m_ColorPrec = Color.cyan;

	void Start()
	{
		// Records the screen ratio and skin style at start and marks the object as created.
		this.m_Ratio = ScreenMgr.m_Ratio;
		this.m_SkinStylePrec = SkinMgr.Inst.GetStyle();
		this.m_ObjectIsCreated = true;
	}

	void Update()
	{
		Update_LL();
	}

	virtual public void Update_LL()
	{
		bool visible = m_SkinLB.IsVisible();

		if (gameObject.GetComponent<Renderer>().enabled != visible)
		{
			gameObject.GetComponent<Renderer>().enabled = visible;
		}

		// The skin is updated even while hidden; only the material check is skipped.
		m_SkinLB.Update(this.gameObject);

		if (!visible)
		{
			return;
		}

		Material mat = m_SkinLB.GetMaterial();

		// Comparing with the last material assigned avoids setting it on the renderer every frame.
		if (m_MatPrec != mat)
		{
			GetComponent<Renderer>().material = mat;

			m_MatPrec = mat;
		}
	}

	virtual public void SetSkin(SkinEltBase _sklb)
	{
		if (_sklb != null)
		{
			m_SkinLB = _sklb;

			gameObject.GetComponent<Renderer>().enabled = m_SkinLB.IsVisible();
		    m_SkinLB.m_SkinFxMeshBehaviour = this;    // temp pour l'editor

			m_ColorPrec = Color.cyan;
		}
	}

	public void SetColor(Color _col)
	{
		if (this.gameObject == null)
		{
			return;
		}

		// In Unity, Renderer.material gives this renderer its own material instance, so the colour
		// change does not reach the shared asset.
		this.gameObject.GetComponent<Renderer>().material.SetColor("_Color", _col);
	}

	public void SetColorAlpha(float _alpha)
	{
		if (this.gameObject == null)
		{
			return;
		}

		// Only alpha is changed before writing back, so the RGB values stay as they were.
		Color col = this.gameObject.GetComponent<Renderer>().material.GetColor("_Color");
		col.a = _alpha;
		this.gameObject.GetComponent<Renderer>().material.SetColor("_Color", col);
	}

	public float GetColorAlpha()
	{
		if (this.gameObject == null)
		{
			// Returns 0 when there is no object to read from.
			return 0;
		}

		Color col = this.gameObject.GetComponent<Renderer>().material.GetColor("_Color");
		
		return col.a;
	}

}
