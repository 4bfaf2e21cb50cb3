/*
 * Click target that passes a mouse release to its popup's ClickNegativ.
 */
using UnityEngine;



public class PopupNegativ : MonoBehaviour
{
	public Popup m_Popup = null;

	void OnMouseUpAsButton ()
	{
		m_Popup.ClickNegativ();
	}
}
