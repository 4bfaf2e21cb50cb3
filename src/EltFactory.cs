using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Builds elements of any kind: Deserialize picks the class named by "m_Name" (EltBase.GenerateDico
/// writes the C# class name there) and lets that class read the rest. Like CbGoalMgr.CbDescFactory
/// it only reads; it does not write back.
/// </summary>
public class EltFactory : JSONInter<EltBase>
{
    static EltFactory m_Inst = null;
    public static EltFactory Inst { get { if (m_Inst == null) m_Inst = new EltFactory(); return m_Inst; } }

    /// <summary>
    /// A new element of the EltBase subclass with this name. The constructor taken is one whose
    /// parameters are all optional, so EltLength(bool = false) is built as EltLength(false).
    /// </summary>
    public static EltBase Create(string _ClassName)
    {
        Type type = typeof(EltBase).Assembly.GetType(_ClassName);
        foreach (ConstructorInfo ctor in type.GetConstructors())
        {
            ParameterInfo[] lParam = ctor.GetParameters();
            if (Array.TrueForAll(lParam, p => p.IsOptional))
            {
                object[] args = Array.ConvertAll(lParam, p => p.DefaultValue);
                return (EltBase)ctor.Invoke(args);
            }
        }
        throw new MissingMethodException(_ClassName + " has no constructor without required parameters");
    }

    public EltBase Deserialize(Dictionary<string, object> _data)
    {
        EltBase elt = Create((string)_data["m_Name"]);
        return elt.Deserialize(_data);
    }

    public string Serialize()
    {
        System.NotSupportedException NSE = new System.NotSupportedException();
        throw NSE;
    }

    public Dictionary<string, object> GenerateDico()
    {
        System.NotSupportedException NSE = new System.NotSupportedException();
        throw NSE;
    }
}
