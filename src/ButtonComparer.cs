/*
 * Sorts verso badge buttons before recto ones; pairs on the same side, or pairs with any button
 * that is not a BadgeButton, compare as equal.
 */
using System.Collections.Generic;

internal class ButtonComparer : IComparer<Button>
{
	public ButtonComparer()
	{
		
	}
	
	public int Compare(Button _Bt1, Button _Bt2)
	{
		BadgeButton Bt1 = _Bt1 as BadgeButton;
		BadgeButton Bt2 = _Bt2 as BadgeButton;
		
		if(Bt1 == null || Bt2 == null)
		{	return 0;		}
		
		if(Bt1.m_Badge.IsRecto() == Bt2.m_Badge.IsRecto())
		{	return 0;		}
		
		if(Bt1.m_Badge.IsRecto() && !Bt2.m_Badge.IsRecto())
		{	return 1;		}
		else if(!Bt1.m_Badge.IsRecto() && Bt2.m_Badge.IsRecto())
		{	return -1;		}
		else
		{	return 0;		}
	}
}
