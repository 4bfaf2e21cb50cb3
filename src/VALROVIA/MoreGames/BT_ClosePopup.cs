/*
 * A clickable button that hides the more-games popup. It stays invisible and unclickable every
 * frame while the age gate popup is open.
 */
using UnityEngine;

namespace VALROVIA.MoreGames
{
    public class BT_ClosePopup : MonoBehaviour
    {
        public GameObject m_MoreGamesPopup;
        private void OnMouseUpAsButton()
        {   
            m_MoreGamesPopup.GetComponent<MoreGamesPopup>().Show(false);
        }

        void Update()
        {
            GetComponent<Renderer>().enabled = !AgeGatePopUp.Instance.IsOpened; 
            GetComponent<Collider>().enabled = !AgeGatePopUp.Instance.IsOpened;
        }
    }

}
