/*
 * Click target that passes a mouse release to its popup's ClickPositiv.
 */
using UnityEngine;



public class PopupPositiv : MonoBehaviour
{
	public Popup m_Popup = null;

	void OnMouseUpAsButton ()
	{
		m_Popup.ClickPositiv();
	}
}
