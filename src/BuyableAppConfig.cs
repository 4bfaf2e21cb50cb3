using VALROVIA.Store;

/// <summary>
/// The app offered by a More Games item, handed to the store's buy dialog.
/// </summary>
public class BuyableAppConfig : IApp
{
    private AppConfig m_AppConfig;

    public BuyableAppConfig(AppConfig _AppConfig)
    {
        this.m_AppConfig = _AppConfig;
    }

    public string GetAppName()
    {
        return this.m_AppConfig.m_AppName;
    }

    public string GetAppIdIOS()
    {
        return this.m_AppConfig.m_AppIdIOS;
    }

    public string GetAppIdAndroid()
    {
        return this.m_AppConfig.m_AppIdAndroid;
    }

    public string GetAppIdOSX()
    {
        return this.m_AppConfig.m_AppIdOSX;
    }

    public string GetAppIdWinRT()
    {
        return this.m_AppConfig.m_AppIdWinRT;
    }
}
