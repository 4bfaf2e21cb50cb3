/*
 * First-in, first-out queue of objects kept in an ArrayList, with null-aware equality for
 * searches.
 */
using System;
using System.Collections;

[Serializable]
public class SimpleQueue
{
    private ArrayList _Values;

    public SimpleQueue()
    {
        _Values = new ArrayList();
    }

    public SimpleQueue(SimpleQueue Other)
    {
        // Copies the element list, so the two queues change independently, though they share the
        // element objects.
        _Values = new ArrayList(Other._Values);
    }

    public void Clear()
    {
        _Values.Clear();
    }

    public object Dequeue()
    {
        // Removing index 0 shifts every remaining element, and an empty queue throws
        // ArgumentOutOfRangeException here.
        object R = _Values[0];
        _Values.RemoveAt(0);
        return R;
    }

    public void Enqueue(object A)
    {
        _Values.Add(A);
    }

    public bool Contains(object v)
    {
        return !(IndexOfValue(v) == -1);
    }

    public IList Values
    {
        // Returns the live backing list, so edits made through it change the queue.
        get { return _Values; }
    }

    public int Count
    {
        get { return _Values.Count; }
    }

    internal int IndexOfValue(object value)
    {
        for (int i = 0; i < _Values.Count; ++i)
        {
            object O = _Values[i];
            if (Equals(value, O))
                return i;
        }

        return -1;
    }

    public object this[int Index]
    {
        get
        {
            return _Values[Index];
        }
    }

    public object[] ToArray()
    {
        object[] R = new object[_Values.Count];

        for (int i = 0; i < _Values.Count; ++i)
        {
            R[i] = _Values[i];
        }

        return R;
    }

    /// <summary>
    /// Two nulls count as equal; otherwise o1's own Equals decides.
    /// </summary>
    public static bool Equals(object o1, object o2)
    {
        if (o1 == null)
            return o2 == null;

        return o1.Equals(o2);
    }
}
