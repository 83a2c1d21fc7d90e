// Stand-in for the Unity engine (not the real engine): cameras, assets, audio, animation, particles and
// physics. No pixels and no sound: these keep the values set on them; animators play their clips'
// lengths and events, rigidbodies move by their velocity and overlapping colliders send trigger
// messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Always maps as an orthographic camera with no rotation, and the z returned is viewport.z
        /// itself; Unity uses the camera's projection and rotation and reads z as a distance in
        /// front of the camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (viewport.x * 2f - 1f) * HalfWidth, p.y + (viewport.y * 2f - 1f) * orthographicSize, viewport.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(((world.x - p.x) / HalfWidth + 1f) / 2f, ((world.y - p.y) / orthographicSize + 1f) / 2f, world.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Always returns true in this stub; Unity returns false when the screen ray misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0f) : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Rect textureRect { get; set; } = new Rect(0f, 0f, 100f, 100f);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
            mainTextureOffset = source.mainTextureOffset;
        }

        public Vector2 mainTextureOffset { get; set; }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }

        public float GetFloat(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? (float)value : 0f;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayedOneShot { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop or Pause, since no playback time is kept; in Unity it
        /// turns false once a non-looping clip has played out.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip clip) { lastPlayedOneShot = clip; }
    }

    /// <summary>At time (seconds into its clip), functionName is sent to the animator's object.</summary>
    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    /// <summary>A clip's length and its events; no curves.</summary>
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];

        public void AddEvent(AnimationEvent evt)
        {
            events = events.Append(evt).ToArray();
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// The clips of the states (what the animator's controller holds), each state named as its
        /// clip; the first is the default state. A state without a clip only keeps its name.
        /// </summary>
        public List<AnimationClip> clips = new List<AnimationClip>();
        float stateTime;

        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }

        public void Play(string stateName) { currentState = stateName; stateTime = 0f; }

        /// <summary>
        /// A frame of the state's clip at the animator's speed: the events it passes are sent. Once
        /// its length is run, the clip holds its last frame.
        /// </summary>
        internal void Advance(float deltaTime)
        {
            if (clips.Count == 0)
                return;
            if (currentState == null)
                currentState = clips[0].name;
            AnimationClip clip = clips.Find(c => c.name == currentState);
            if (clip == null)
                return;
            float from = stateTime;
            stateTime += deltaTime * speed;
            foreach (AnimationEvent evt in clip.events)
                if (from <= evt.time && evt.time < stateTime)
                    gameObject.SendMessage(evt.functionName);
        }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && (bool)value;
        }

        public int GetInteger(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) ? (int)value : 0;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; } = new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>World-space box: BoxCollider's center and size, else a unit box, scaled with the object.</summary>
        internal virtual Bounds WorldBounds
        {
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 s = Vector3.Scale(size, scale);
                // Rotation is ignored, so the box stays axis-aligned; in Unity a box collider
                // turns with its transform.
                return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    /// <summary>Moves rigidbodies by their velocity, then sends OnTriggerEnter/OnTriggerStay to overlapping pairs where one is a trigger.</summary>
    internal static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Unlike Unity, no gravity, forces or angularVelocity apply, colliders never block each
        /// other, trigger messages need no rigidbody on either object, and OnTriggerExit is never
        /// sent.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                Vector3 v = body.velocity;
                RigidbodyConstraints c = body.constraints;
                if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
                if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
                if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
                body.transform.position += v * Time.deltaTime;
            }

            Collider[] colliders = Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !Overlap(a.WorldBounds, b.WorldBounds))
                        continue;
                    now.Add((a, b));
                    string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                    Send(a, b, message);
                    Send(b, a, message);
                }
            touching = now;
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (to.destroyed)
                return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed)
                    Engine.Message(c, message, other);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 d = a.center - b.center;
            return Math.Abs(d.x) * 2f <= a.size.x + b.size.x && Math.Abs(d.y) * 2f <= a.size.y + b.size.y && Math.Abs(d.z) * 2f <= a.size.z + b.size.z;
        }

        internal static void Reset()
        {
            touching.Clear();
        }
    }

    public struct RaycastHit2D
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        /// <summary>The first collider on the ray (a point when direction is zero), looked at in the x-y plane.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            Collider[] colliders = Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().ToArray();
            int steps = direction == Vector2.zero ? 1 : 1000;
            Vector2 step = direction == Vector2.zero ? Vector2.zero : direction * (1f / (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y));
            for (int i = 0; i < steps; i++)
            {
                Vector2 p = origin + step * i;
                foreach (Collider c in colliders)
                {
                    Bounds b = c.WorldBounds;
                    if (Math.Abs(p.x - b.center.x) * 2f <= b.size.x && Math.Abs(p.y - b.center.y) * 2f <= b.size.y)
                        return new RaycastHit2D { collider = c };
                }
            }
            return new RaycastHit2D();
        }
    }
}
