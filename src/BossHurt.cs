/*
 * Hit feedback: when the static isHurt flag is set, it shrinks the boss to 85% and tints it
 * reddish. Each other frame it eases scale and tint back toward their originals and applies the
 * tint to all child renderers.
 */
using UnityEngine;

public class BossHurt : MonoBehaviour
{

	public Renderer[] RendererTab;
	public Color CommunColor;
	public Vector3 m_OriScale = new Vector3();
	public static bool isHurt = false;

	 

	void Start()
	{
		m_OriScale = transform.localScale;
		isHurt = false;
		RendererTab = this.GetComponentsInChildren<Renderer>();
	}

	void Update()
	{
		if(isHurt)
		{
			isHurt = false;
			CommunColor = new Color(1, 0.5f, 0.5f, 0.5f);
			transform.localScale = 0.85f * m_OriScale;
		}
		else
		{
			// Each frame closes one sixth of the gap; for example, a scale of 0.85 becomes (0.85·5
			// + 1)/6 = 0.875 of the original.
			transform.localScale = (transform.localScale * 5 + m_OriScale) / 6;
			CommunColor = (CommunColor *5 + new Color(0.5f,0.5f, 0.5f, 0.5f))/6;
		}

		for (int i = 0; i < RendererTab.Length; i++)
		{
			RendererTab[i].material.SetColor("_TintColor", CommunColor);
		}
	}
}
