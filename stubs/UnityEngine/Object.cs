// Stand-in for the Unity engine (not the real engine): Object and GameObject, with the engine's
// "fake null" for destroyed objects, deferred Destroy, Instantiate and the finds by name, tag and type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string name_;
        internal bool destroyed;

        public virtual string name
        {
            get { return name_; }
            set { name_ = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return ReferenceEquals(this, other) || (other is Object && this == (Object)other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Uses the short type name, giving "Player (Camera)". Unity puts the full type name in
            // the brackets, as in "Player (UnityEngine.Camera)".
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>Destroyed at the end of the frame, with its children when it is a GameObject.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).Cast<Object>().FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        /// <summary>The active objects of the type, as an array of that very type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
                result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transform_;
        internal bool activeSelf_ = true;
        internal bool persistent;
        internal bool placeholder;
        internal bool asset;
        internal string scene;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform_ = new Transform();
            transform_.gameObject_ = this;
            components.Add(transform_);
            Engine.Register(this);
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf_ || asset)
                    return false;
                Transform parent = transform_.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf_ = value;
            if (wasActive != activeInHierarchy)
                Engine.ActivationChanged(this, !wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || typeof(UI.Graphic).IsAssignableFrom(type) || type == typeof(Canvas))
                Engine.MakeRectTransform(this);
            if (type == typeof(Transform) || type == typeof(RectTransform))
                return transform_;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject_ = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        /// <summary>
        /// The first component of the type. A placeholder that stands for a missing prefab answers by
        /// adding the component.
        /// </summary>
        public T GetComponent<T>()
        {
            object found = components.FirstOrDefault(c => !c.destroyed && c is T);
            // Only in this stub can a lookup create a component. In Unity, GetComponent never adds
            // one and gives null when the object has no component of that type.
            if (found == null && placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                found = AddComponent(typeof(T));
            return found == null ? default(T) : (T)found;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject go in SelfAndDescendants(includeInactive))
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T)
                        return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in SelfAndDescendants(includeInactive))
                foreach (Component c in go.components)
                    if (!c.destroyed && c is T)
                        found.Add((T)(object)c);
            return found.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
        }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && transform_.parent != null)
                yield break;
            yield return this;
            foreach (Transform child in transform_.children.ToArray())
                if (includeInactive || child.gameObject.activeSelf_)
                    foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                        yield return go;
        }

        /// <summary>
        /// Calls the method on every MonoBehaviour of this object and its active children. A handler
        /// without parameters is called even when a value is sent.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (GameObject go in SelfAndDescendants(false).ToList())
                go.SendMessage(methodName, parameter, options);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is never passed on, so a message that no behaviour receives
            // passes silently here. Unity logs an error in that case under RequireReceiver, the
            // default.
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed)
                    Engine.SendMessage((MonoBehaviour)c, methodName, value);
        }

        public static GameObject Find(string name)
        {
            // Matches the whole name only. Unity also reads a name containing '/' as a path
            // through the hierarchy, which here finds nothing.
            return Engine.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that no object carries just gives an empty array here. Unity throws a
            // UnityException when the tag is not defined.
            return Engine.LiveObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
