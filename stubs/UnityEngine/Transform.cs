// Stand-in for the engine: the transform hierarchy (parent chain, children, local and world values).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return this.m_Parent; }
            set { this.SetParent(value, true); }
        }
        public void SetParent(Transform p) { this.SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = this.position;
            Quaternion rot = this.rotation;
            Vector3 scale = this.lossyScale;
            if (this.m_Parent != null) this.m_Parent.m_Children.Remove(this);
            this.m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                this.position = pos;
                this.rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                this.localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
        }
        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Transform root { get { return this.m_Parent == null ? this : this.m_Parent.root; } }
        public int childCount { get { return this.m_Children.Count; } }
        public Transform GetChild(int index) { return this.m_Children[index]; }
        public IEnumerator GetEnumerator() { return this.m_Children.ToList().GetEnumerator(); }

        /// <summary>
        /// Unity's Find returns null when no child matches the path. This stub instead builds each
        /// missing step as a placeholder child, passing along this object's m_IsAsset flag, and
        /// returns the last one. Only a destroyed transform still gets null for an unmatched path.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this.FindPath(path);
            if (found == null && !this.m_Destroyed)
            {
                // A name that no child has: a placeholder child stands in for what the scene would hold.
                Transform current = this;
                foreach (string part in path.Split('/'))
                {
                    Transform next = current.m_Children.FirstOrDefault(c => c.name == part && !c.m_Destroyed);
                    if (next == null)
                    {
                        GameObject go = Runtime.NewPlaceholder(part, this.gameObject.m_IsAsset);
                        go.transform.SetParent(current, false);
                        next = go.transform;
                    }
                    current = next;
                }
                found = current;
            }
            return found;
        }
        internal Transform FindPath(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.m_Children.FirstOrDefault(c => c.name == part && !c.m_Destroyed);
                if (current == null) return null;
            }
            return current;
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 ps = this.m_Parent == null ? Vector3.one : this.m_Parent.lossyScale;
                return new Vector3(ps.x * this.localScale.x, ps.y * this.localScale.y, ps.z * this.localScale.z);
            }
        }
        public Quaternion rotation
        {
            get { return this.m_Parent == null ? this.localRotation : this.m_Parent.rotation * this.localRotation; }
            set { this.localRotation = this.m_Parent == null ? value : Quaternion.Inverse(this.m_Parent.rotation) * value; }
        }
        public Vector3 position
        {
            get { return this.m_Parent == null ? this.localPosition : this.m_Parent.TransformPoint(this.localPosition); }
            set { this.localPosition = this.m_Parent == null ? value : this.m_Parent.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = this.localScale;
            Vector3 local = this.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + this.localPosition;
            return this.m_Parent == null ? local : this.m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = this.m_Parent == null ? p : this.m_Parent.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(this.localRotation) * (inParent - this.localPosition);
            Vector3 s = this.localScale;
            return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
        }
        public Vector3 localEulerAngles
        {
            get { return this.localRotation.eulerAngles; }
            set { this.localRotation = Quaternion.Euler(value); }
        }
        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value); }
        }
        public Vector3 forward { get { return this.rotation * Vector3.forward; } }
        public Vector3 up { get { return this.rotation * Vector3.up; } }
        public Vector3 right { get { return this.rotation * Vector3.right; } }

        public void Rotate(Vector3 euler) { this.localRotation = this.localRotation * Quaternion.Euler(euler); }
        public void Rotate(Vector3 axis, float angle) { this.localRotation = this.localRotation * Quaternion.AngleAxis(angle, axis); }
        public void Rotate(float x, float y, float z) { this.Rotate(new Vector3(x, y, z)); }
        public void Translate(Vector3 v) { this.position = this.position + this.rotation * v; }
        public void Translate(float x, float y, float z) { this.Translate(new Vector3(x, y, z)); }
    }
}
