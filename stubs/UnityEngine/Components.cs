// Stand-in for the engine: renderers, cameras, texts, particles, audio, animation and colliders as plain holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled = true;
        public Material material
        {
            get { return this.m_Material ?? (this.m_Material = new Material()); }
            set { this.m_Material = value; }
        }
        public Material[] materials { get { return new[] { this.material }; } set { this.m_Material = value.Length > 0 ? value[0] : null; } }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        readonly List<Vector3> m_Positions = new List<Vector3>();
        public bool useWorldSpace = true;
        public void SetVertexCount(int count)
        {
            while (this.m_Positions.Count < count) this.m_Positions.Add(Vector3.zero);
            if (this.m_Positions.Count > count) this.m_Positions.RemoveRange(count, this.m_Positions.Count - count);
        }
        public void SetPosition(int index, Vector3 position) { this.m_Positions[index] = position; }
        public void SetWidth(float start, float end) { }
    }
    public class TrailRenderer : Renderer
    {
        public float time;
    }
    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
        public Mesh sharedMesh { get { return this.mesh; } set { this.mesh = value; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.Find("Main Camera").GetComponent<Camera>(); } }
        public float orthographicSize = 5f;
        public float depth;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public void Render() { }
        /// <summary>Orthographic: the screen's height spans 2 * orthographicSize world units, centred on the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * this.orthographicSize / Screen.height;
            Vector3 c = this.transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 p) { return this.ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = 2f * this.orthographicSize / Screen.height;
            Vector3 c = this.transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public TextAnchor anchor;
        public Font font;
    }

    public class GUIElement : Behaviour
    {
        /// <summary>Legacy GUI placement: the transform's x, y in viewport units plus the pixel inset; the size is the scale times the screen plus the inset's.</summary>
        public Rect GetScreenRect()
        {
            Rect inset = this is GUITexture t ? t.pixelInset : new Rect();
            Vector3 p = this.transform.position, s = this.transform.localScale;
            return new Rect(p.x * Screen.width + inset.x, p.y * Screen.height + inset.y, s.x * Screen.width + inset.width, s.y * Screen.height + inset.height);
        }
        public bool HitTest(Vector3 screenPosition) { return this.GetScreenRect().Contains(new Vector2(screenPosition.x, screenPosition.y)); }
    }
    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Color color = Color.gray;
        public Rect pixelInset;
    }
    public class GUIText : GUIElement
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public Font font;
        public TextAnchor anchor;
        public Material material = new Material();
    }

    public class ParticleSystem : Component
    {
        public float startSpeed;
        public float startSize;
        public float playbackSpeed = 1f;
        public bool loop;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }
        int m_ParticleCount;
        public void Play() { this.isPlaying = true; }
        public void Stop() { this.isPlaying = false; }
        public void Clear() { this.m_ParticleCount = 0; }
        public void Emit(int count) { this.m_ParticleCount += count; }
    }
    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class AudioSource : Behaviour
    {
        float m_PlayingUntil = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary>Playing for the clip's length (0 for a placeholder); nothing is heard.</summary>
        public void Play() { this.m_PlayingUntil = Time.time + (this.clip == null ? 0f : this.clip.length); }
        public void Stop() { this.m_PlayingUntil = -1f; }
        public bool isPlaying { get { return this.m_PlayingUntil >= Time.time || (this.loop && this.m_PlayingUntil >= 0f); } }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public float time;
        public float normalizedTime;
        public float length;
        public bool enabled;
    }
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
        int m_PlayingFrame = -1;
        public AnimationClip clip;
        public AnimationState this[string name]
        {
            get
            {
                if (!this.m_States.TryGetValue(name, out AnimationState s)) this.m_States[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public void AddClip(AnimationClip c, string name) { this[name].length = c == null ? 0f : c.length; }
        public void RemoveClip(string name) { this.m_States.Remove(name); }
        /// <summary>A clip plays for one frame.</summary>
        public bool Play() { this.m_PlayingFrame = Time.frameCount; return true; }
        public bool Play(string name) { return this.Play(); }
        public void Stop() { this.m_PlayingFrame = -1; }
        public bool isPlaying { get { return this.m_PlayingFrame >= 0 && Time.frameCount - this.m_PlayingFrame <= 1; } }
        public bool IsPlaying(string name) { return this.isPlaying; }
    }
    public struct AnimatorStateInfo { public float normalizedTime; }
    public class Animator : Behaviour
    {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = 1f }; }
        public void Play(string name) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The world box the collider spans, as centre and half size; a plain collider spans its position.</summary>
        internal virtual void Box(out Vector3 center, out Vector3 half) { center = this.transform.position; half = Vector3.zero; }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
        internal override void Box(out Vector3 center, out Vector3 half)
        {
            center = this.transform.TransformPoint(this.center);
            Vector3 s = this.transform.lossyScale, h = new Vector3(this.size.x * s.x, this.size.y * s.y, this.size.z * s.z) * 0.5f;
            Quaternion r = this.transform.rotation;
            Vector3 x = r * new Vector3(h.x, 0f, 0f), y = r * new Vector3(0f, h.y, 0f), z = r * new Vector3(0f, 0f, h.z);
            half = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
        }
    }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public Vector3 position { get { return this.transform.position; } set { this.transform.position = value; } }
    }
}
