/// <summary>
/// Holds a name and an integer value, both set in the constructor and read through getters.
/// </summary>
public class SingleStat
{
    string m_Name;
    int m_Value = 0;

    public SingleStat(string _name, int _value)
    {
        m_Name = _name;
        m_Value = _value;
    }

    public int GetValue()
    { return m_Value; }

    public string GetName()
    { return m_Name; }
}
