/*
 * Holds a skin's colour and defines the Clone/Copy pair and the empty per-state, per-frame and
 * teardown hooks that subclasses override. Each subclass overrides Clone to construct its own type
 * and then calls Copy.
 */
using UnityEngine;

public class SkinBase
{
	protected Color m_Color = Color.white;

	public SkinBase()
	{
	}

	public virtual SkinBase Clone()
	{
		SkinBase skinBase = new SkinBase();
		skinBase.Copy(this);
		return skinBase;
	}

	public virtual void Copy(SkinBase _Src)
	{
		this.m_Color = _Src.m_Color;
	}

	public virtual void SetColor(Color _col)
	{
		this.m_Color = _col;
	}

	public virtual Color GetColor()
	{
		return this.m_Color;
	}

	public virtual void SetColorA(float _alpha)
	{
		// Changes only the alpha and keeps the RGB channels.
		this.m_Color.a = _alpha;
	}

	public virtual float GetColorA()
	{
		return this.m_Color.a;
	}

	public virtual void SetSkinInfoFromState(EltBase.State _State)
	{
	}

	public virtual void Update(GameObject _GO)
	{
	}

	public virtual void Kill()
	{
	}
}
