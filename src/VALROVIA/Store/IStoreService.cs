/*
 * Declares store operations on an IApp: checking whether it is on the store and opening rating or
 * purchase dialogs.
 */
namespace VALROVIA.Store
{
    public interface IStoreService
    {
        bool IsOnStore(IApp _App);
        void OpenRateDialog(IApp _App);
        void OpenBuyAppDialog(IApp _App);
    }
}
