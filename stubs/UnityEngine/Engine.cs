// Stand-in for the Unity engine (not the real engine): the runtime behind the stand-in's API. It keeps
// the live objects, calls the life-cycle messages by reflection, runs invokes, coroutines and animators,
// destroys at the end of the frame, fills serialized fields with blank placeholders and clones for
// Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        class PendingInvoke
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static int placeholderDepth;

        internal static int frame;

        /// <summary>Ends an earlier run: its objects are destroyed, so what still points at them reads null.</summary>
        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            frame = 0;
        }

        internal static void Register(GameObject go)
        {
            go.scene = SceneManagement.SceneManager.GetActiveScene().name;
            objects.Add(go);
        }

        /// <summary>A prefab asset: not in the scene, never awake; Instantiate makes scene objects of it.</summary>
        internal static GameObject MakeAsset(GameObject go)
        {
            objects.Remove(go);
            go.asset = true;
            return go;
        }

        internal static List<GameObject> LiveObjects()
        {
            return objects.Where(go => !go.destroyed).ToList();
        }

        // ---- messages -------------------------------------------------------------------------

        /// <summary>The most derived method of that name and arity, public or not, base classes included.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.FullName + "." + name + "/" + parameterCount;
            MethodInfo method;
            if (methods.TryGetValue(key, out method))
                return method;
            for (Type t = type; t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethod);
            methods[key] = method;
            return method;
        }

        /// <summary>Calls a message; an exception is logged, as the engine does, and the frame goes on.</summary>
        internal static object Message(Component target, string name, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name, args.Length);
            if (method == null)
                return null;
            return Call(target, method, args);
        }

        static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>
        /// A message with no matching method is dropped silently here; Unity's SendMessage, with
        /// its default options, logs an error when nothing receives it.
        /// </summary>
        internal static void SendMessage(MonoBehaviour target, string name, object value)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 1);
            if (method != null && (value == null || method.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                Call(target, method, new object[] { value });
            else if ((method = FindMethod(target.GetType(), name, 0)) != null)
                Call(target, method, new object[0]);
        }

        // ---- life cycle -----------------------------------------------------------------------

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour)
                FillSerializedFields(c);
            if (c.gameObject.activeInHierarchy)
                Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (c.awoken || c.destroyed)
                return;
            c.awoken = true;
            if (!(c is MonoBehaviour))
                return;
            Message(c, "Awake");
            if (!c.destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
                Message(c, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive && !c.awoken)
                    Awaken(c);
                else if (c is MonoBehaviour && ((Behaviour)c).enabled)
                    Message(c, nowActive ? "OnEnable" : "OnDisable");
            }
            if (!nowActive)
                coroutines.RemoveAll(co => co.owner.gameObject == go);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    ActivationChanged(child.gameObject, nowActive);
        }

        internal static void MakeRectTransform(GameObject go)
        {
            Transform old = go.transform_;
            if (old is RectTransform)
                return;
            RectTransform rt = new RectTransform();
            rt.gameObject_ = go;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.parent_ = old.parent_;
            if (old.parent_ != null)
                old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
            foreach (Transform child in old.children)
            {
                child.parent_ = rt;
                rt.children.Add(child);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transform_ = rt;
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c == null)
                {
                    obj.destroyed = true;               // an asset, such as a Material
                    return;
                }
                // A Transform is silently left alone here; Unity refuses to destroy a Transform
                // and logs an error instead.
                if (c is Transform)
                    return;
                if (c is MonoBehaviour && c.awoken)
                {
                    if (((Behaviour)c).enabled && c.gameObject.activeInHierarchy)
                        Message(c, "OnDisable");
                    Message(c, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                coroutines.RemoveAll(co => co.owner == c);
                invokes.RemoveAll(i => i.owner == c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                // Destroying a whole object sends only OnDestroy, so enabled behaviours on an
                // active object miss the OnDisable that Unity sends them before OnDestroy.
                if (c is MonoBehaviour && c.awoken)
                    Message(c, "OnDestroy");
                c.destroyed = true;
                coroutines.RemoveAll(co => co.owner == c);
                invokes.RemoveAll(i => i.owner == c);
            }
            go.destroyed = true;
            if (go.transform.parent_ != null)
                go.transform.parent_.children.Remove(go.transform);
            objects.Remove(go);
        }

        static IEnumerable<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed)
                            list.Add((MonoBehaviour)c);
            return list;
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour b in ActiveBehaviours())
                if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.started)
                    Message(b, message);
        }

        /// <summary>One frame: start, fixed update and physics, update, invokes, coroutines, animators, late update, destroy.</summary>
        internal static void Frame()
        {
            frame++;
            Time.Advance();
            Input.BeginFrame();
            SceneManagement.SceneManager.ProcessPending();

            foreach (MonoBehaviour b in ActiveBehaviours())
            {
                if (b.started || b.destroyed || !b.isActiveAndEnabled)
                    continue;
                b.started = true;
                object result = Message(b, "Start");
                if (result is IEnumerator)
                    StartCoroutine(b, (IEnumerator)result, "Start");
            }

            // FixedUpdate and the physics step run exactly once per frame, and physics moves by
            // Time.deltaTime; Unity runs them zero or more times per frame on its fixed timestep.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");

            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.time > Time.time || !invokes.Contains(invoke))
                    continue;
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed)
                    Message(invoke.owner, invoke.methodName);
            }

            foreach (Coroutine co in coroutines.ToArray())
                if (co.lastStepFrame != frame)
                    Step(co);

            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Animator animator in go.components.OfType<Animator>().ToArray())
                        if (animator.enabled && !animator.destroyed)
                            animator.Advance(Time.deltaTime);

            Each("LateUpdate");

            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            Input.EndFrame();
        }

        // ---- invokes and coroutines -----------------------------------------------------------

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == owner && i.methodName == methodName);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && match(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static bool Waiting(Coroutine co)
        {
            object wait = co.waitingFor;
            if (wait is WaitForSeconds)
                return Time.time < co.resumeTime;
            if (wait is Coroutine)
                return !((Coroutine)wait).done;
            if (wait is AsyncOperation)
                return !((AsyncOperation)wait).isDone;
            if (wait is WWW)
                return !((WWW)wait).isDone;
            // Any other yielded value, such as null or WaitForEndOfFrame, resumes on the next
            // frame; in Unity WaitForEndOfFrame resumes at the end of the same frame.
            return false;
        }

        static void Step(Coroutine co)
        {
            if (co.done || Waiting(co))
                return;
            co.lastStepFrame = frame;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    co.stack.Clear();
                    break;
                }
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.waitingFor = current;
                if (current is WaitForSeconds)
                    co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        // ---- scene and prefab data ------------------------------------------------------------

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f))
                        yield return f;
        }

        /// <summary>
        /// What the scene or prefab would have held: a blank placeholder for each serialized engine
        /// object field left null, a new instance for a [Serializable] class, empty lists and arrays.
        /// </summary>
        static void FillSerializedFields(object target, GameObject owner = null)
        {
            owner = owner ?? ((Component)target).gameObject;
            placeholderDepth++;
            try
            {
                foreach (FieldInfo f in SerializedFields(target.GetType()))
                {
                    if (f.GetValue(target) != null)
                        continue;
                    object value = Placeholder(f.FieldType, f.Name, owner);
                    if (value != null)
                        f.SetValue(target, value);
                }
            }
            finally
            {
                placeholderDepth--;
            }
        }

        /// <summary>
        /// Unity leaves an unassigned object reference null, but here a serialized GameObject or
        /// component field gets a new child object named after the field, and a serialized asset
        /// field gets a blank asset, so code finds an object where Unity would give null.
        /// </summary>
        static object Placeholder(Type type, string name, GameObject owner)
        {
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface || type == typeof(string) || placeholderDepth > 3)
                return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.placeholder = true;
                go.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject))
                    return go;
                return go.AddComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
                return blank;
            }
            if (type.IsClass && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object instance = Activator.CreateInstance(type);
                FillSerializedFields(instance, owner);
                return instance;
            }
            return null;
        }

        // ---- Instantiate ----------------------------------------------------------------------

        /// <summary>Deep-clones the hierarchy, its components and their fields, mapping inner references to the clone.</summary>
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneStructure(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
            if (copy.activeInHierarchy)
                foreach (GameObject go in copy.SelfAndDescendants(false).ToList())
                    foreach (Component c in go.components.ToArray())
                        Awaken(c);
            return (Object)map[original];
        }

        static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelf_ = source.activeSelf_;
            go.placeholder = source.placeholder;
            map[source] = go;
            if (source.transform is RectTransform)
                MakeRectTransform(go);
            map[source.transform] = go.transform;
            go.transform.parent_ = parent;
            if (parent != null)
                parent.children.Add(go.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject_ = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneStructure(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Type stop = typeof(Component);
            for (Type t = from.GetType(); t != stop; t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "parent_" || f.Name == "children" || f.Name == "started" || f.IsInitOnly)
                        continue;
                    if (engineType || Serialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsClass && type.IsSerializable && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in SerializedFields(type))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
