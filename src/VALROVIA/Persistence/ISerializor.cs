/*
 * Declares a contract that converts an object to serial form T and turns T back into a requested
 * type U.
 */
namespace VALROVIA.Persistence
{
    public interface ISerializor<T>
    {
        T Serialize(object _obj);
        U Deserialize<U>(T _serialData);
    }
}
