// Stand-in for the Unity engine (not the real engine): Component, Transform, RectTransform, Behaviour
// and MonoBehaviour with its invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's component and transform hierarchy. Component forwards its lookups and
    /// messages to its GameObject. Transform keeps a parent link and an ordered child list, and
    /// gets world position, rotation and scale by walking up through its parents. MonoBehaviour
    /// hands invokes and coroutines to Engine, with Coroutine and WaitForSeconds as plain data
    /// holders.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObject_;
        internal bool awoken;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }

        public string tag
        {
            get { return gameObject_.tag; }
            set { gameObject_.tag = value; }
        }

        public override string name
        {
            get { return gameObject_ == null ? base.name : gameObject_.name; }
            set { if (gameObject_ == null) base.name = value; else gameObject_.name = value; }
        }

        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }

        /// <summary>The first component of the type on this object or its parents (never added).</summary>
        public T GetComponentInParent<T>()
        {
            // Unlike Unity, whose default call skips components on inactive GameObjects, this loop
            // returns a matching component whatever its object's active state, passing over only
            // destroyed ones.
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.gameObject.components)
                    if (!c.destroyed && c is T)
                        return (T)(object)c;
            return default(T);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject_.BroadcastMessage(methodName, parameter, options);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject_.SendMessage(methodName, value, options);
        }
    }

    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parent_ == null ? this : parent_.root; }
        }

        public int childCount { get { return children.Count; } }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        static float Divide(float value, float by)
        {
            return by == 0f ? 0f : value / by;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>Moves under newParent; worldPositionStays keeps the world position, rotation and scale.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parent_))
                return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            if (parent_ != null)
                parent_.children.Remove(this);
            parent_ = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            if (wasActive != gameObject.activeInHierarchy)
                Engine.ActivationChanged(gameObject, !wasActive);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.children.FirstOrDefault(c => !c.destroyed && c.gameObject.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            return parent_ == null ? 0 : parent_.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parent_ == null)
                return;
            parent_.children.Remove(this);
            parent_.children.Insert(Math.Max(0, Math.Min(index, parent_.children.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }
    }

    /// <summary>A UI transform: the anchored position is the local position, anchors at the parent's pivot.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        /// <summary>
        /// This stub builds the rect from sizeDelta and pivot alone and ignores anchors, whereas in
        /// Unity the rect size equals sizeDelta only when the anchors meet at one point.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value)
                    return;
                enabled_ = value;
                if (gameObject_ != null && gameObject_.activeInHierarchy && this is MonoBehaviour)
                    Engine.Message(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabled_ && gameObject_ != null && gameObject_.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutines(this, c => c.routine == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, c => c.methodName == methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, c => true);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal int lastStepFrame = -1;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
