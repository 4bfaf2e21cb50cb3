/*
 * Background skin that keeps all base behaviour unchanged.
 */
using UnityEngine;

public class SkinMarioBackGround : SkinPicminBackGround
{
	public SkinMarioBackGround()
	{
	}
}
