/*
 * Declares a contract with one method that returns an AppConfig.
 */
namespace VALROVIA.Store
{
    public interface IAppConfigService
    {
        AppConfig GetAppConfig();
    }
}
