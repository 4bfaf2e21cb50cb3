// Stand-in for the engine: rectangle (x, y, width, height; y grows downwards in GUI space).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Rect(Rect source)
        {
            this.x = source.x;
            this.y = source.y;
            this.width = source.width;
            this.height = source.height;
        }

        public float xMax { get { return this.x + this.width; } }
        public float yMax { get { return this.y + this.height; } }

        public Vector2 position
        {
            get { return new Vector2(this.x, this.y); }
            set { this.x = value.x; this.y = value.y; }
        }

        /// <summary>
        /// Read-only here, while Unity's Rect.size can also be set.
        /// </summary>
        public Vector2 size
        {
            get { return new Vector2(this.width, this.height); }
        }

        public Vector2 center
        {
            get { return new Vector2(this.x + this.width / 2f, this.y + this.height / 2f); }
            set { this.x = value.x - this.width / 2f; this.y = value.y - this.height / 2f; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= this.x && point.x < this.xMax && point.y >= this.y && point.y < this.yMax;
        }

        public override string ToString()
        {
            return "(x:" + Mathf.Format(this.x, "F2") + ", y:" + Mathf.Format(this.y, "F2") + ", width:" + Mathf.Format(this.width, "F2") + ", height:" + Mathf.Format(this.height, "F2") + ")";
        }
    }
}
