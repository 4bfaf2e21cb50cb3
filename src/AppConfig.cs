using UnityEngine;
using VALROVIA.Store;

/// <summary>
/// One game's identity and store ids. An empty id means the game is not on that platform's
/// store.
/// </summary>
public class AppConfig : ScriptableObject, IApp
{
    public string m_AppName = string.Empty;
    public string m_ShortProductName = string.Empty;
    public string m_ProductId = string.Empty;
    public string m_AppIdIOS = string.Empty;
    public string m_AppIdAndroid = string.Empty;
    public string m_AppIdOSX = string.Empty;
    public string m_AppIdWinRT = string.Empty;
    public string m_CrashReportURL = string.Empty;
    public bool m_OnAmazon = false;

    public string GetAppName()
    {
        return this.m_AppName;
    }

    public string GetAppIdIOS()
    {
        return this.m_AppIdIOS;
    }

    public string GetAppIdAndroid()
    {
        return this.m_AppIdAndroid;
    }

    public string GetAppIdOSX()
    {
        return this.m_AppIdOSX;
    }

    public string GetAppIdWinRT()
    {
        return this.m_AppIdWinRT;
    }
}
