/*
 * Builds the more-games popup. At start it asks MoreGamesMgr for this platform's games and clones
 * a template item for each one, with its own material and buy button. It then hides itself and the
 * template, and shows the open button only if at least one game was found. Show toggles the popup
 * together with the open button's renderer and an input-blocking collider.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VALROVIA.MoreGames
{
    public class MoreGamesPopup : MonoBehaviour
    {
        public GameObject m_BtOpenPopup;
        public GameObject m_ColliderBlockInput;
        public GameObject m_GameItem;
        private GameObject m_MoreGamesData;
        private List<AppConfig> m_Games;
        private string m_KeyTitle = "MoreGames.Title";
       
        event WrapOpenAction m_Action;
        
        public bool HasGames()
        {
            return m_Games.Count > 0;
        }

        void Awake()
        {
            // Found by name; FindGames in Start relies on this object existing in the scene.
            m_MoreGamesData = GameObject.Find("MoreGamesData");
        }

        public bool IsOpened
        {
            get { return gameObject.activeSelf; }
        }
        /// <summary>
        /// Hide or show popupMore
        /// </summary>
        /// <param name="_Show"></param>
        public void Show(bool _Show)
        {
            gameObject.SetActive(_Show);
            m_BtOpenPopup.GetComponent<Renderer>().enabled = !_Show;
            m_ColliderBlockInput.GetComponent<Collider>().enabled = _Show;
        }

        void Start()
        {
            m_Games = FindGames();

            int i = 0;
            MoreGameScript moreScript = null;
            moreScript = GetComponent<MoreGameScript>();
            foreach (AppConfig ac in m_Games)
            {
                // Each clone sits 6 units further along z than the template and copies its
                // rotation and local scale.
                GameObject item = (GameObject)Instantiate(m_GameItem, m_GameItem.transform.position + new Vector3(0, 0, 6), m_GameItem.transform.rotation);
                item.transform.parent = gameObject.transform;
                item.transform.localScale = m_GameItem.transform.localScale;
                item.name = "Game_" + ac.m_AppName;

                GameObject background = item.transform.Find("BackGroundItem").gameObject;
             
                // Registered with MoreGameScript, which shows and enables only the entry at
                // m_CurrentIndex.
                moreScript.m_LGo.Add(item);

                // The material path is built from the app name, so an app named "X" loads
                // "GUI/Materials/MoreGamesX".
                Material mat = Resources.Load<Material>("GUI/Materials/MoreGames" + ac.m_AppName);
                background.GetComponent<Renderer>().material = mat;

                // The closure captures a config instance made in this iteration, so each buy
                // button refers to its own game.
                var localGame = Instantiate(ac);
                background.GetComponentInChildren<BT_BuyApp>().SetClickAction(() => BuyAction(localGame));
                i++;
            }

            m_GameItem.SetActive(false);

            // Make sure we are hidden
            gameObject.SetActive(false);

            m_BtOpenPopup.SetActive(HasGames());
        }

        private void BuyAction(AppConfig _App)
        {
            Action act = () =>
            {
                GameMgr.m_Instance.m_RateApp.OpenBuyAppDialog(new BuyableAppConfig(_App));
            };

            // A wrapper set through SetAction receives the dialog action and decides when to run
            // it. Otherwise the action runs directly.
            if (m_Action != null)
                m_Action(act);
            else
                act();
        }

        /// <summary>
        /// Set the action to do for the button Buy
        /// </summary>
        /// <param name="_Action"></param>
        public void SetAction(WrapOpenAction _Action)
        {
            m_Action = _Action;
        }

        /// <summary>
        /// Recompute text. Once a line holds at least maxchars characters, a line break
        /// is inserted after the next space.
        /// </summary>
        /// <param name="_source"></param>
        /// <param name="_maxChar"></param>
        /// <returns></returns>
        public string ReComputeText(string _source, int _maxChar)
        {
            // Example with _maxChar 5: "aaaaa bb cc" passes the limit after five characters, so
            // the next space is kept and followed by a newline, giving "aaaaa \nbb cc". Text with
            // no later space is never broken.
            int nbChar = 0;
            string destTxt = string.Empty;
            bool ToFind = false;
            for (int i = 0; i < _source.Length; i++)
            {
                destTxt += _source[i];
                nbChar++;
                if (nbChar >= _maxChar && !ToFind)
                {
                    ToFind = true;
                }
                if (ToFind && _source[i] == ' ')
                {
                    nbChar = 0;
                    destTxt += '\n';
                    ToFind = false;
                }
            }
            return destTxt;
        }

        private List<AppConfig> FindGames()
        {
            var moreGamesMgr = m_MoreGamesData.GetComponent<MoreGamesMgr>();
            // The store name is passed as text and is compared with "GooglePlay" and "Amazon" only
            // for Android.
            string extraPlatform = VALROVIA.Store.ResourceBasedAndroidStoreService.GetAndroidStore().ToString();

            List<AppConfig> games = moreGamesMgr.FindMoreGamesForCurrentPlatform(PrefMgr.GetAppConfigName(), Application.platform, extraPlatform);
            return games;
        }
    }
}
