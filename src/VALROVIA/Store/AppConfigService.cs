/*
 * Reads the app configuration from a JSON text asset the first time GetAppConfig is called and
 * caches it in a static field, so every instance returns the same object. Load starts from a blank
 * AppConfig and copies each known string key through ReadString. It sets the bool flag only when
 * the value is a real JSON boolean.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VALROVIA.Store
{
    /// <summary>
    /// Reads the running app's config from the Resources file "AppConfig" (JSON keyed by the
    /// AppConfig field names) once, and gives the same object to every caller. Missing keys stay
    /// blank.
    /// </summary>
    public class AppConfigService : IAppConfigService
    {
        /// <summary>
        /// Static, so the cache is shared by all instances; null means nothing has been loaded yet.
        /// </summary>
        private static AppConfig m_AppConfig = null;

        public AppConfigService()
        {
        }

        public AppConfig GetAppConfig()
        {
            if (m_AppConfig == null)
            {
                m_AppConfig = Load();
            }
            return m_AppConfig;
        }

        private static AppConfig Load()
        {
            AppConfig config = ScriptableObject.CreateInstance<AppConfig>();
            TextAsset asset = Resources.Load<TextAsset>("AppConfig");
            Dictionary<string, object> data = null;
            if (asset != null)
            {
                data = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
            }
            // This covers both a missing asset and text that is not a JSON object. The blank
            // config is still cached, so the asset is not read again.
            if (data == null)
            {
                Debug.LogWarning("AppConfig: no readable Resources/AppConfig, the config stays blank");
                return config;
            }

            config.m_AppName = ReadString(data, "m_AppName");
            config.m_ShortProductName = ReadString(data, "m_ShortProductName");
            config.m_ProductId = ReadString(data, "m_ProductId");
            config.m_AppIdIOS = ReadString(data, "m_AppIdIOS");
            config.m_AppIdAndroid = ReadString(data, "m_AppIdAndroid");
            config.m_AppIdOSX = ReadString(data, "m_AppIdOSX");
            config.m_AppIdWinRT = ReadString(data, "m_AppIdWinRT");
            config.m_CrashReportURL = ReadString(data, "m_CrashReportURL");
            // Only a JSON true sets this. A missing key, the string "true" or a number all leave
            // it false.
            config.m_OnAmazon = data.ContainsKey("m_OnAmazon") && data["m_OnAmazon"] is bool && (bool)data["m_OnAmazon"];
            return config;
        }

        private static string ReadString(Dictionary<string, object> _Data, string _Key)
        {
            object value;
            // A key whose value is not a string, such as a number or null, reads as empty, just
            // like an absent key.
            if (_Data.TryGetValue(_Key, out value) && value is string)
            {
                return (string)value;
            }
            return string.Empty;
        }
    }
}
