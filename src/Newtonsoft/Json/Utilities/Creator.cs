/*
 * Declares a delegate that takes no arguments and returns a value of type T.
 */
namespace Newtonsoft.Json.Utilities
{
    internal delegate T Creator<T>();
}
