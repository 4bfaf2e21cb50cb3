/*
 * A button, labelled from localized text at start, that shows the more-games popup when clicked.
 */
using System;
using UnityEngine;

namespace VALROVIA.MoreGames
{
    public class BT_OpenPopup : MonoBehaviour
    {
        public GameObject m_MoreGamesPopup;
        public event WrapOpenAction m_PopupAction;

        void Start()
        {
            TextMesh tm = GetComponentInChildren<TextMesh>();
            tm.text = TextMgr.Get("Welcome.MoreGames");
        }

        private void OnMouseUpAsButton()
        {
            Action act = () =>
            {
                ShowPopup();
            };

            // Subscribers to m_PopupAction receive the show action and decide whether or when to
            // run it. With no subscriber, it runs at once.
            if (m_PopupAction != null)
                m_PopupAction(act);
            else
                act();
        }

        private void ShowPopup()
        {
            m_MoreGamesPopup.GetComponent<MoreGamesPopup>().Show(true);
        }
    }
}
