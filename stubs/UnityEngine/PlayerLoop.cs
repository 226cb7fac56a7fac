// Stand-in for the Unity player loop (the Unity engine is not here). The host (run/ or a test) calls RunFrame:
// one call runs one frame with a fixed time step — Start, Update, Invoke, coroutines, LateUpdate, then the
// objects destroyed during the frame and a level load asked for by Application.LoadLevel. Messages are sent by
// reflection, as Unity does. Also the stand-in's version of deserialization: a component's serialized
// GameObject/Component fields that are still null get blank placeholder children named after the field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        class InvokeEntry
        {
            public MonoBehaviour m_owner;
            public string m_method;
            public float m_time;
        }

        const BindingFlags k_instanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly Stack<Type> s_wiring = new Stack<Type>();
        static readonly List<string> s_levelNames = new List<string>();
        static string s_levelToLoad;

        /// <summary>Exceptions thrown by the game's messages and coroutines: logged and kept, as Unity goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>
        /// True while no coroutine, Invoke, level load or destroy is waiting. A coroutine that woke from a timed wait
        /// only to wait again (a poll or a repeating timer) is not work waiting: it never ends.
        /// </summary>
        public static bool IsIdle
        {
            get { return s_coroutines.TrueForAll(co => co.m_repeating) && s_invokes.Count == 0 && s_levelToLoad == null && s_destroyQueue.Count == 0; }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_awakened && !mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    Call(mb, "Start", null, false);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                    Call(mb, "Update", null, false);
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_started && mb.isActiveAndEnabled)
                    Call(mb, "LateUpdate", null, false);
            }
            while (s_destroyQueue.Count > 0)
            {
                Object obj = s_destroyQueue[0];
                s_destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (s_levelToLoad != null)
                LoadLevelNow();
            Input.EndFrame();
            Time.Advance();
        }

        /// <summary>Sends a message to every object, as the player does with OnApplicationPause or OnApplicationQuit.</summary>
        public static void SendToAll(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_awakened)
                    Call(mb, methodName, value, true);
            }
        }

        /// <summary>Ends the program as the player does: OnApplicationQuit, then the objects are gone.</summary>
        public static void Quit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and starts time, input and the level over: a new run of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.parent == null)
                    DestroyNow(go);
            }
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_levelNames.Clear();
            s_levelToLoad = null;
            Exceptions.Clear();
            Application.loadedLevelName = string.Empty;
            Application.loadedLevel = 0;
            Input.Clear();
            Time.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static GameObject[] AllObjects()
        {
            return s_objects.ToArray();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var result = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                        result.Add(mb);
                }
            }
            return result;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_awakened || !mb.gameObject.activeInHierarchy)
                return;
            mb.m_awakened = true;
            Call(mb, "Awake", null, false);
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
                Call(mb, "OnEnable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed)
                    continue;
                if (nowActive && !mb.m_awakened)
                    Awaken(mb);
                else if (mb.m_awakened && mb.enabled)
                    Call(mb, nowActive ? "OnEnable" : "OnDisable", null, false);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.m_activeSelf)
                    ActiveChanged(child.gameObject, nowActive);
            }
        }

        /// <summary>Calls a method by name with no argument or the one given; true when the object has it.</summary>
        internal static bool Call(MonoBehaviour mb, string methodName, object value, bool passValue)
        {
            // A message reaches a public static method too, as NGUI's button delegates did.
            MethodInfo method = FindMethod(mb.GetType(), methodName) ?? (passValue ? mb.GetType().GetMethods(BindingFlags.Static | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1) : null);
            if (method == null)
                return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = null;
            if (parameters.Length == 1)
            {
                object arg = passValue ? value : null;
                // Unity's SendMessage does none of the following conversions: here a string sent
                // to an enum parameter is parsed as a member name, and another convertible value
                // of the wrong type is changed to the parameter's type with the invariant culture.
                if (arg == null && parameters[0].ParameterType.IsValueType)
                    arg = Activator.CreateInstance(parameters[0].ParameterType);
                else if (arg is string name && parameters[0].ParameterType.IsEnum)
                    arg = Enum.Parse(parameters[0].ParameterType, name);
                else if (arg != null && !parameters[0].ParameterType.IsInstanceOfType(arg) && arg is IConvertible)
                    arg = Convert.ChangeType(arg, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                args = new[] { arg };
            }
            else if (parameters.Length > 1)
            {
                return false;
            }
            try
            {
                object result = method.Invoke(mb, args);
                if (result is IEnumerator routine)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            if (!s_methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(k_instanceMembers | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                        .OrderBy(m => m.GetParameters().Length)
                        .FirstOrDefault();
                }
                s_methods[key] = method;
            }
            return method;
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_owner == (object)owner && (routine == null || co.m_stack.Contains(routine)))
                    co.m_done = true;
            }
        }

        static void Step(Coroutine co)
        {
            bool wokeFromTimer = co.m_waitFor is float;
            co.m_waitFor = null;
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.m_done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                        co.m_done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_repeating = wokeFromTimer && current is WaitForSeconds;
                // Every other yielded value resumes on a later frame, once the frame count has
                // moved past the current one; Unity resumes a yielded WaitForEndOfFrame later in
                // the same frame instead.
                if (current is WaitForSeconds wait)
                    co.m_waitFor = Time.time + wait.m_seconds;
                else if (current is Coroutine other)
                    co.m_waitFor = other;
                else
                    co.m_waitFor = Time.frameCount;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (!co.m_done && (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy))
                    co.m_done = true;
                if (co.m_done)
                {
                    s_coroutines.Remove(co);
                    continue;
                }
                object wait = co.m_waitFor;
                bool ready = wait is float until ? Time.time >= until - 0.0001f
                    : wait is Coroutine other ? other.m_done
                    : !(wait is int frame) || Time.frameCount > frame;
                if (ready)
                    Step(co);
                if (co.m_done)
                    s_coroutines.Remove(co);
            }
        }

        // Invoke

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            s_invokes.Add(new InvokeEntry { m_owner = owner, m_method = methodName, m_time = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_invokes.RemoveAll(e => e.m_owner == (object)owner && (methodName == null || e.m_method == methodName));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (entry.m_owner.m_destroyed)
                {
                    s_invokes.Remove(entry);
                    continue;
                }
                if (entry.m_time > Time.time + 0.0001f || !s_invokes.Contains(entry))
                    continue;
                s_invokes.Remove(entry);
                Call(entry.m_owner, entry.m_method, null, false);
            }
        }

        // Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!s_destroyQueue.Contains(obj))
                s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                    DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_awakened)
                    {
                        if (wasActive && mb.enabled)
                            Call(mb, "OnDisable", null, false);
                        Call(mb, "OnDestroy", null, false);
                    }
                    c.m_destroyed = true;
                }
                go.transform.SetParent(null, false);
                go.m_destroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Component component && !(obj is Transform))
            {
                if (component is MonoBehaviour mb && mb.m_awakened)
                {
                    if (mb.isActiveAndEnabled)
                        Call(mb, "OnDisable", null, false);
                    Call(mb, "OnDestroy", null, false);
                }
                component.m_destroyed = true;
                component.gameObject.m_components.Remove(component);
            }
            else
            {
                // A Transform reaching here is only marked destroyed and stays in its object's
                // component list, while Unity refuses to destroy a Transform and logs an error.
                obj.m_destroyed = true;
            }
        }

        // Levels

        internal static void RequestLevel(string levelName)
        {
            s_levelToLoad = levelName;
        }

        static void LoadLevelNow()
        {
            string levelName = s_levelToLoad;
            s_levelToLoad = null;
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
                    DestroyNow(go);
            }
            if (!s_levelNames.Contains(levelName))
                s_levelNames.Add(levelName);
            Application.loadedLevelName = levelName;
            // The number is the order in which level names were first loaded (the first name gets
            // 1, a second new name 2), not the level's index in the build settings as in Unity.
            Application.loadedLevel = s_levelNames.IndexOf(levelName) + 1;
            Debug.Log("Loaded level " + levelName);
            SendToAll("OnLevelWasLoaded", Application.loadedLevel);
        }

        // Serialized references

        internal static void WireSerializedReferences(Component component)
        {
            // A component type already being wired higher up, or a nesting deeper than six, gets
            // no placeholders, so a placeholder that adds the same type again ends instead of
            // recursing.
            if (s_wiring.Contains(component.GetType()) || s_wiring.Count > 6)
                return;
            s_wiring.Push(component.GetType());
            try
            {
                for (Type t = component.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(k_instanceMembers | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerialized(field) || field.GetValue(component) != null)
                            continue;
                        object value = Placeholder(component, field);
                        if (value != null)
                            field.SetValue(component, value);
                    }
                }
            }
            finally
            {
                s_wiring.Pop();
            }
        }

        static Dictionary<string, Type[]> s_sceneObjects;
        static readonly HashSet<string> s_hiddenSceneObjects = new HashSet<string>();

        /// <summary>
        /// A field's object in the scene was an instance of the prefab of that name, when
        /// Resources/Prefabs.txt lists one (its name, then the component types on its root; the word
        /// "inactive" among them marks an object that the scene holds hidden).
        /// </summary>
        static Type[] SceneObjectComponents(string objectName)
        {
            if (s_sceneObjects == null)
            {
                s_sceneObjects = new Dictionary<string, Type[]>();
                var list = Resources.Load("Prefabs") as TextAsset;
                foreach (string line in list == null ? new string[0] : list.text.Split('\n'))
                {
                    string[] words = line.Split(new[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length > 1)
                        s_sceneObjects[words[0]] = words.Skip(1).Select(n => typeof(PlayerLoop).Assembly.GetType(n)).Where(t => t != null).ToArray();
                    if (words.Contains("inactive"))
                        s_hiddenSceneObjects.Add(words[0]);
                }
            }
            return s_sceneObjects.TryGetValue(objectName, out Type[] types) ? types : Type.EmptyTypes;
        }

        static bool IsSerialized(FieldInfo field)
        {
            // A [HideInInspector] field is left alone here, while Unity still serializes such a
            // field and only hides it in the editor.
            if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(HideInInspector)))
                return false;
            return field.IsPublic || field.IsDefined(typeof(SerializeField));
        }

        static object Placeholder(Component owner, FieldInfo field)
        {
            Type type = field.FieldType;
            if (type.IsArray)
                return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return Activator.CreateInstance(type);
            bool isComponent = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
            if (type != typeof(GameObject) && !isComponent)
                return null;
            if (isComponent && s_wiring.Contains(type))
                return null;
            var child = new GameObject(field.Name);
            child.transform.SetParent(owner.transform, false);
            Type[] listedTypes = SceneObjectComponents(field.Name);
            if (s_hiddenSceneObjects.Contains(field.Name))
                child.SetActive(false);
            if (type == typeof(GameObject))
            {
                foreach (Type listed in listedTypes)
                    child.AddComponent(listed);
                return child;
            }
            if (type == typeof(Transform))
                return child.transform;
            // The listed subtype of the field's type, if any, is the component the field holds.
            Component added = child.AddComponent(SceneObjectComponents(field.Name).FirstOrDefault(type.IsAssignableFrom) ?? type);
            foreach (Type listed in SceneObjectComponents(field.Name))
            {
                if (child.GetComponent(listed) == null)
                    child.AddComponent(listed);
            }
            return added;
        }
    }
}
