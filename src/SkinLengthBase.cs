/*
 * Line skin that turns off opacity decrease and, whatever the element's state, uses a single atlas
 * line at speed 1 in place of the state-based values.
 */
using UnityEngine;

public class SkinLengthBase : SkinLineBase
{
	public SkinLengthBase(EltBase _elt) : base(_elt)
	{
		this.m_DoDecreaseOpacity = false;
	}

	public override SkinBase Clone()
	{
		SkinLengthBase skinLengthBase = new SkinLengthBase(this.m_Elt);
		skinLengthBase.Copy(this);
		return skinLengthBase;
	}

	public void Copy(SkinLengthBase _Src)
	{
		// Resolves to SkinLineBase.Copy(SkinLineBase), so material, width and the other line
		// settings are copied as well.
		base.Copy(_Src);
	}

	public override int GetNbAtlasLine()
	{
		return 1;
	}

	public override float GetAtlasSpeed()
	{
		return 1f;
	}
}
