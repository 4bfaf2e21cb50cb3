/*
 * Picks the app's store id for the running platform, builds that store's URL scheme around it and
 * hands the URL to Application.OpenURL. Rating and buying both open the same product page.
 * GetAppId and GetStoreURL switch on the same platform value, so a URL is only built once GetAppId
 * has returned an id. On Android the URL scheme also depends on the store
 * ResourceBasedAndroidStoreService reports.
 */
using UnityEngine;

namespace VALROVIA.Store
{
    /// <summary>
    /// Opens the store page of an app for the running platform. Nothing is bought here: the
    /// store's own page takes over.
    /// </summary>
    public class StoreService : IStoreService
    {
        public StoreService()
        {
        }

        /// <summary>
        /// True when the app has an id for the running platform's store.
        /// </summary>
        public bool IsOnStore(IApp _App)
        {
            // A null id from an unlisted platform and an empty id both count as not on the store.
            return !string.IsNullOrEmpty(GetAppId(_App));
        }

        public void OpenRateDialog(IApp _App)
        {
            OpenStorePage(_App);
        }

        public void OpenBuyAppDialog(IApp _App)
        {
            OpenStorePage(_App);
        }

        private void OpenStorePage(IApp _App)
        {
            string id = GetAppId(_App);
            // This check keeps GetStoreURL from running: its default branch would build a Windows
            // store link for any platform without its own case.
            if (string.IsNullOrEmpty(id))
            {
                Debug.Log("Store: " + _App.GetAppName() + " has no store id for " + Application.platform);
                return;
            }
            Application.OpenURL(GetStoreURL(id));
        }

        private string GetAppId(IApp _App)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return _App.GetAppIdIOS();
                case RuntimePlatform.Android:
                    return _App.GetAppIdAndroid();
                case RuntimePlatform.OSXPlayer:
                    return _App.GetAppIdOSX();
                case RuntimePlatform.WSAPlayerX86:
                case RuntimePlatform.WSAPlayerX64:
                case RuntimePlatform.WSAPlayerARM:
                    return _App.GetAppIdWinRT();
                default:
                    return null;
            }
        }

        private string GetStoreURL(string _Id)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return "itms-apps://itunes.apple.com/app/id" + _Id;
                case RuntimePlatform.Android:
                    if (ResourceBasedAndroidStoreService.GetAndroidStore() == AndroidStore.Amazon)
                    {
                        return "amzn://apps/android?p=" + _Id;
                    }
                    return "market://details?id=" + _Id;
                case RuntimePlatform.OSXPlayer:
                    return "macappstore://itunes.apple.com/app/id" + _Id;
                default:
                    // Only the three WSA players reach this with an id, because GetAppId returns
                    // null for every other unlisted platform.
                    return "ms-windows-store:PDP?PFN=" + _Id;
            }
        }
    }
}
