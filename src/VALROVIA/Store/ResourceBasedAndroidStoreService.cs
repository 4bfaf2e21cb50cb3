using System;
using UnityEngine;

namespace VALROVIA.Store
{
    /// <summary>
    /// The Android store this build is for, named in the Resources text file "AndroidStore"
    /// (GooglePlay when the file is missing or blank). The debug console can override it for the
    /// session.
    /// </summary>
    public static class ResourceBasedAndroidStoreService
    {
        private static bool m_Loaded = false;
        private static AndroidStore m_AndroidStore = AndroidStore.GooglePlay;

        public static AndroidStore GetAndroidStore()
        {
            if (!m_Loaded)
            {
                m_Loaded = true;
                TextAsset asset = Resources.Load<TextAsset>("AndroidStore");
                if (asset != null && !string.IsNullOrEmpty(asset.text) && asset.text.Trim().Length > 0)
                {
                    m_AndroidStore = Parse(asset.text);
                }
            }
            return m_AndroidStore;
        }

        /// <summary>
        /// Throws for a name that is not an AndroidStore member (the console logs it).
        /// </summary>
        public static void OverrideAndroidStore(string _StoreName)
        {
            m_AndroidStore = Parse(_StoreName);
            m_Loaded = true;
        }

        private static AndroidStore Parse(string _StoreName)
        {
            return (AndroidStore)Enum.Parse(typeof(AndroidStore), _StoreName.Trim(), true);
        }
    }
}
