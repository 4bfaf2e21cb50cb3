// Stand-in for the engine: scene objects, their components and blank placeholder objects, which add a component when one is asked for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_Placeholder;
        internal bool m_Persistent;
        readonly Transform m_Transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) this.AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.m_IsAsset = asset;
            this.m_Transform = new Transform();
            this.m_Transform.m_GameObject = this;
            this.m_Components.Add(this.m_Transform);
            if (!this.m_IsAsset) Runtime.s_Objects.Add(this);
        }

        public Transform transform { get { return this.m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return this.m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return this.m_ActiveSelf && !this.m_Destroyed && (this.m_Transform.parent == null || this.m_Transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return this.activeInHierarchy; } set { this.SetActive(value); } }

        public void SetActive(bool value)
        {
            if (this.m_ActiveSelf == value) return;
            bool before = this.activeInHierarchy;
            this.m_ActiveSelf = value;
            if (before != this.activeInHierarchy) Runtime.ActiveChanged(this, !before);
        }


        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (this.m_Components.All(c => !r.m_Type.IsInstanceOfType(c))) this.AddComponent(r.m_Type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            this.m_Components.Add(c);
            // Within a layout, the blank fields come after it, so that what it sets stays.
            if (this.m_Placeholder && Runtime.s_Unfilled != null) Runtime.s_Unfilled.Add(c);
            else if (this.m_Placeholder) Runtime.FillPlaceholderFields(c);
            Runtime.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            Component found = this.m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
            if (found == null && this.m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                found = this.AddComponent(type);
            return found;
        }
        public T GetComponent<T>() { return (T)(object)this.GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return this.m_Components.FirstOrDefault(c => c.GetType().Name == type && !c.m_Destroyed); }
        public Component[] GetComponents(Type type) { return this.m_Components.Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToArray(); }
        public T[] GetComponents<T>() { return this.GetComponents(typeof(T)).Cast<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in this.m_Transform.m_Children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants()) yield return g;
        }
        public Component GetComponentInChildren(Type type)
        {
            Component found = this.SelfAndDescendants().Where(g => g.activeInHierarchy || g.m_IsAsset).SelectMany(g => g.m_Components)
                .FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
            if (found == null && this.m_Placeholder && !type.IsAbstract) found = this.AddComponent(type);
            return found;
        }
        public T GetComponentInChildren<T>() { return (T)(object)this.GetComponentInChildren(typeof(T)); }
        public T[] GetComponentsInChildren<T>() { return this.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return this.SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy || g.m_IsAsset)
                .SelectMany(g => g.m_Components).Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray();
        }

        public void SendMessage(string methodName) { this.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { this.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { this.SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in this.m_Components.ToList())
                if (c is MonoBehaviour mb && Runtime.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) { return Runtime.FindOrPlaceholder(name); }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        public GameObject gameObject { get { return this.m_GameObject; } }
        public Transform transform { get { return this.m_GameObject == null ? null : this.m_GameObject.transform; } }
        public override string name { get { return this.m_GameObject == null ? base.name : this.m_GameObject.name; } set { if (this.m_GameObject != null) this.m_GameObject.name = value; } }
        public string tag { get { return this.m_GameObject.tag; } set { this.m_GameObject.tag = value; } }

        public Component GetComponent(Type type) { return this.m_GameObject.GetComponent(type); }
        public T GetComponent<T>() { return this.m_GameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return this.m_GameObject.GetComponent(type); }
        public Component[] GetComponents(Type type) { return this.m_GameObject.GetComponents(type); }
        public T[] GetComponents<T>() { return this.m_GameObject.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type) { return this.m_GameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() { return this.m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return this.m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return this.m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { this.m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { this.m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { this.m_GameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return this.m_Enabled; }
            set
            {
                if (this.m_Enabled == value) return;
                this.m_Enabled = value;
                if (this is MonoBehaviour mb && this.gameObject != null && this.gameObject.activeInHierarchy && !this.gameObject.m_IsAsset)
                    Runtime.Send(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }
}
