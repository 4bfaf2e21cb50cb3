// Stand-in for the engine: the base of every engine object (naming, cloning, destruction, look-ups).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        internal readonly int m_Id = s_NextId++;
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name
        {
            get { return this.m_Name ?? string.Empty; }
            set { this.m_Name = value; }
        }

        public HideFlags hideFlags;


        public override string ToString() { return this.name + " (" + this.GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a)) return IsNull(b);
            if (IsNull(b)) return false;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && IsNull(this)); }
        public override int GetHashCode() { return this.m_Id; }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // Instantiate
        public static Object Instantiate(Object original) { return Runtime.Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Runtime.Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Runtime.Clone(original, position, rotation); }

        public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Runtime.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Runtime.KeepOnLoad(target); }

        public static Object FindObjectOfType(Type type) { return Runtime.FindComponents(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return Runtime.FindComponents(type).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Runtime.FindComponents(typeof(T)).Cast<T>().ToArray(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public readonly Type m_Type; public RequireComponent(Type t) { this.m_Type = t; } }
}
