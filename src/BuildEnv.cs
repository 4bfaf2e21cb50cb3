using VALROVIA.Store;

/// <summary>
/// Identity of the running build: the product id from the app config and the version from
/// Version.
/// </summary>
public class BuildEnv
{
    public static readonly BuildEnv instance = new BuildEnv();

    private BuildEnv()
    {
    }

    public string GetBuildProductId()
    {
        return new AppConfigService().GetAppConfig().m_ProductId;
    }

    /// <summary>
    /// Same form as PrefMgr's: version, underscore, build number.
    /// </summary>
    public string GetFullVersionNumber()
    {
        return Version.version + "_" + Version.buildNumber;
    }
}
