/*
 * Lists three Android stores; since no values are assigned, GooglePlay is 0, Amazon is 1 and
 * AndroidPit is 2.
 */
namespace VALROVIA.Store
{
    public enum AndroidStore
    {
        GooglePlay,
        Amazon,
        AndroidPit
    }
}
