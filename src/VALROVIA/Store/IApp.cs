/*
 * Declares a contract that returns an app's name and its app IDs for iOS, Android, OSX and WinRT
 * as strings.
 */
namespace VALROVIA.Store
{
    public interface IApp
    {
        string GetAppName();
        string GetAppIdIOS();
        string GetAppIdAndroid();
        string GetAppIdOSX();
        string GetAppIdWinRT();
    }
}
