/*
 * Keeps key/value pairs in two parallel ArrayLists ordered by the keys' ToString text. Add finds
 * the slot with AlphabeticalComparer and inserts into both lists at that index, while lookups scan
 * the keys linearly with null-aware Equals.
 */
using System;
using System.Collections;

[Serializable]
public class AlphabeticalComparer : IComparer
{
    public int Compare(object O1, object O2)
    {
        string s1 = O1.ToString();
        string s2 = O2.ToString();
        // Negated culture-sensitive comparison: "a" against "b" gives a positive result.
        return -string.Compare(s1, s2);
    }
}

[Serializable]
public class SimpleSortedList
{
    private static IComparer Default = new AlphabeticalComparer();

    private ArrayList _Keys = new ArrayList();
    private ArrayList _Values = new ArrayList();

    public SimpleSortedList()
    {
    }
    public IList Values
    {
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
    internal int IndexOfKey(object key)
    {
        for (int i = 0; i < _Keys.Count; ++i)
        {
            object O = _Keys[i];
            if (Equals(key, O))
                return i;
        }

        return -1;
    }

    public object this[object key]
    {
        get
        {
            int index = IndexOfKey(key);

            // A missing key makes index -1, and the ArrayList indexer then throws.
            return _Values[index];
        }
    }
    public bool ContainsKey(object key)
    {
        return !(IndexOfKey(key) == -1);
    }

    public void Add(object key, object value)
    {
        int c = 0;

        for (c = 0; c < _Keys.Count; ++c)
        {
            int diff = Default.Compare(key, _Keys[c]);
            // Keys equal as text are rejected, even different objects with the same ToString.
            if (diff == 0)
                throw new InvalidOperationException("Unsupported duplicate keys");

            // A positive diff means the new key sorts before _Keys[c] as text, so it goes in front
            // of it and the list stays ascending: adding "a" to ["b"] stops at 0 and gives
            // ["a","b"], while "c" runs to the end.
            if (diff > 0)
                break;
        }

        _Keys.Insert(c, key);
        _Values.Insert(c, value);
    }
    public static bool Equals(object o1, object o2)
    {
        if (o1 == null)
            return o2 == null;

        return o1.Equals(o2);
    }
}
