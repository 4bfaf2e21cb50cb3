/*
 * Declares a contract that supplies the product name, version number and user ID as strings.
 */
namespace VALROVIA.CrashLog
{
    public interface IGameInfoService
    {
        string GetFullProductName();
        string GetFullVersionNumber();
        string GetUserID();
    }
}
