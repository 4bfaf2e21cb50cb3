/*
 * Runs a nested iterator as a Unity coroutine and captures a typed result. InternalRoutine steps
 * the wrapped iterator and passes each yielded value that is not a T on to Unity. It stops at the
 * first yielded T and stores it. An exception thrown by the wrapped iterator is stored and
 * rethrown when Value is read. Until then, Value returns default(T).
 */
using System.Collections;
using UnityEngine;

public static class MonoBehaviorExt
{
    public static Coroutine<T> StartCoroutine<T>(this MonoBehaviour obj, IEnumerator coroutine)
    {
        Coroutine<T> coroutineObj = new Coroutine<T>();
        // Yielding the returned coroutine field lets a caller wait for completion before reading
        // Value.
        coroutineObj.coroutine = obj.StartCoroutine(coroutineObj.InternalRoutine(coroutine));
        return coroutineObj;
    }
}

public class Coroutine<T>
{
    public Coroutine coroutine;
    T returnVal;
    System.Exception e;

    public T Value
    {
        get
        {
            if (e != null)
                throw e;
            return returnVal;
        }
    }

    public IEnumerator InternalRoutine(IEnumerator coroutine)
    {
        while (true)
        {
            try
            {
                if (!coroutine.MoveNext())
                    break;
            }
            catch (System.Exception e)
            {
                this.e = e;
                break;
            }
            object yielded = coroutine.Current;
            if (yielded != null && yielded is T)
            {
                returnVal = (T)yielded;
                yield break;
            }
            else
                yield return coroutine.Current;
        }
    }
}
