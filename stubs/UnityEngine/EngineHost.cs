// Stand-in for the Unity engine (not the real engine): the host's side. A program or a test starts the
// engine on a first scene, runs frames, calls the handler that a button would call, presses keys, reads
// the screen's texts and quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Each step runs on the main thread's task queue (MainThread): what the game continues from the
    /// server's answers runs at the start of the next step.
    /// </summary>
    public static class EngineHost
    {
        /// <summary>
        /// Forgets any earlier run, calls the [RuntimeInitializeOnLoadMethod] methods of the given
        /// assemblies and loads the first scene.
        /// </summary>
        public static void Start(string firstScene, params Assembly[] assemblies)
        {
            Engine.Reset();
            MainThread.Reset();
            SceneManager.Reset();
            Time.Reset();
            Physics.Reset();
            Random.InitState(0);
            PlayerPrefs.Reload();
            Debug.errors.Clear();
            Application.isQuitting = false;
            MainThread.Run(() =>
            {
                foreach (Assembly assembly in assemblies)
                    foreach (Type type in assembly.GetTypes())
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                            if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                                method.Invoke(null, null);
                SceneManager.Load(firstScene);
            });
        }

        public static void Frame()
        {
            MainThread.Run(Engine.Frame);
        }

        /// <summary>Runs frames until that much unscaled time has passed, or the application asks to quit.</summary>
        public static void Wait(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.FrameSeconds - 0.001);
            for (int i = 0; i < frames && !Application.isQuitting; i++)
                Frame();
        }

        /// <summary>
        /// Calls "Type.Method" on the first active component of that type ("Type[2].Method": the third),
        /// with the arguments
        /// converted to the method's parameter types (optional ones may be left out); what a wired
        /// button would do.
        /// </summary>
        public static object Call(string target, params string[] args)
        {
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            int index = 0, bracket = typeName.IndexOf('[');
            if (bracket > 0)
            {
                index = int.Parse(typeName.Substring(bracket + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
                typeName = typeName.Substring(0, bracket);
            }
            Component component = Object.FindObjectsOfType(typeof(Component)).Cast<Component>()
                .Where(c => c.GetType().Name == typeName || c.GetType().FullName == typeName).Skip(index).FirstOrDefault();
            if (component == null)
                throw new InvalidOperationException("No active " + typeName);
            MethodInfo method = null;
            for (Type t = component.GetType(); t != null && method == null; t = t.BaseType)
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == methodName && args.Length <= m.GetParameters().Length
                        && m.GetParameters().Skip(args.Length).All(p => p.IsOptional))
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
                throw new MissingMethodException(typeName, methodName);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (args.Length <= i)
                    values[i] = parameters[i].DefaultValue;
                else
                    values[i] = type.IsEnum ? Enum.Parse(type, args[i]) : Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
            }
            object result = null;
            MainThread.Run(() => result = method.Invoke(component, values));
            return result;
        }

        public static void PressKey(string key)
        {
            Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), key));
        }

        /// <summary>The texts of the active UI, "object name: text", in hierarchy order.</summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            foreach (GameObject root in Engine.LiveObjects().Where(go => go.transform.parent == null && go.activeInHierarchy))
                foreach (GameObject go in root.SelfAndDescendants(false))
                    foreach (Component c in go.components)
                    {
                        string text = c is UI.Text ? ((UI.Text)c).text : c is TMPro.TMP_Text ? ((TMPro.TMP_Text)c).text : null;
                        if (!string.IsNullOrEmpty(text) && ((Behaviour)c).enabled)
                            lines.Add(go.name + ": " + text.Replace("\n", " / "));
                    }
            return lines;
        }

        /// <summary>Sends OnApplicationQuit to the active behaviours and saves PlayerPrefs.</summary>
        public static void Quit()
        {
            Application.isQuitting = true;
            MainThread.Run(() =>
            {
                foreach (Component c in Object.FindObjectsOfType(typeof(MonoBehaviour)))
                    Engine.Message(c, "OnApplicationQuit");
            });
            PlayerPrefs.Save();
        }
    }
}
