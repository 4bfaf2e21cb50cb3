/*
 * Length skin that keeps all inherited behaviour; Clone makes a copy bound to the same element.
 */
using UnityEngine;

public class SkinDayLength : SkinNightLength
{

	public SkinDayLength(EltBase _elt)
		: base(_elt)
	{
	}

	public override SkinBase Clone()
	{
		SkinDayLength sklg = new SkinDayLength(m_Elt);
		sklg.Copy(this);

		return sklg;
	}

	public void Copy(SkinLengthBase _Src)
	{
		base.Copy(_Src);
	}
	
}
