// Stand-in for the Unity engine's player loop: the registry of scene objects, messages sent by name
// through reflection, coroutines, Invoke, Destroy at the end of the frame and level loading.
// Engine is the entry point that the host and the tests drive: one Step() is one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Step runs one whole frame in order. It sends OnLevelWasLoaded and starts new
    /// behaviours, then sends FixedUpdate, runs the physics and sends Update. It then fires due
    /// Invoke calls, resumes coroutines, sends LateUpdate, destroys what is due and loads a pending
    /// level. Messages are found by name through reflection in the script's own classes up to
    /// MonoBehaviour. An exception in a message is logged and the frame goes on, while one in a
    /// coroutine also ends that coroutine. Reset also clears the clock, the level state, the
    /// resources and the asset bundles.
    /// </summary>
    public static class Engine
    {
        // Runs one frame: Start (of scripts made during it too), FixedUpdate, Update, Invoke, coroutines, LateUpdate, then destroys and loads levels.
        public static void Step()
        {
            Scene.Step();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Scene.Step();
        }

        // Empties the scene and restarts the clock, so that a test begins from nothing.
        public static void Reset()
        {
            Scene.Reset();
        }
    }

    internal static class Scene
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static string pendingLevel;
        internal static int pendingLevelIndex;
        static int levelWasLoaded = -1;   // sent at the next frame, once the new level's objects are in, before their Start (as Unity does)

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float when;
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Objects.Clear();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
            pendingLevel = null;
            levelWasLoaded = -1;
            Time.Reset();
            Application.ResetLevel();
            Resources.Reset();
            AssetBundle.Reset();
        }

        internal static Type TypeNamed(string name)
        {
            if (!types.TryGetValue(name, out Type type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type == null) throw new ArgumentException("AddComponent: class '" + name + "' not found");
                types[name] = type;
            }
            return type;
        }

        // As Unity's serializer does for a new component: the public fields that it serializes are
        // never null: strings are empty, arrays and lists empty, [Serializable] classes made, and so
        // are those of a [Serializable] object that a field already holds.
        internal static void Serialized(object target, int depth)
        {
            if (depth > 7) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields marked [SerializeField] are skipped and stay null here,
                    // though Unity's serializer fills them as it does public ones.
                    if (f.IsInitOnly || f.IsNotSerialized || !f.IsPublic) continue;
                    Type ft = f.FieldType;
                    object held = f.GetValue(target);
                    // Only classes declared outside any namespace count as plain, so a null field
                    // of a [Serializable] class in a namespace stays null here, where Unity makes
                    // it.
                    bool plain = ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null
                        && !typeof(System.Collections.ICollection).IsAssignableFrom(ft) && ft.Namespace == null;
                    if (held != null)
                    {
                        if (plain) Serialized(held, depth + 1);
                    }
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, System.Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (plain)
                    {
                        object value = Activator.CreateInstance(ft);
                        Serialized(value, depth + 1);
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methods[key] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == args) ?? found.FirstOrDefault();
        }

        // Calls a method by name as Unity does for its messages; an exception is logged and the frame goes on.
        internal static object Call(Component target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name, value == null ? 0 : 1);
            if (m == null) return null;
            object result;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
                return null;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            return result;
        }

        internal static bool Send(Component target, string name, object value)
        {
            if (Find(target.GetType(), name, value == null ? 0 : 1) == null) return false;
            Call(target, name, value);
            return true;
        }

        internal static void Enabled(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
                Call(c, "Main", null);
            }
            if (mb.enabled && !c.enableSent && !c.destroyed)
            {
                c.enableSent = true;
                Call(c, "OnEnable", null);
            }
        }

        internal static void Disabled(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            Call(c, "OnDisable", null);
        }

        // A deactivated object's behaviours stop their coroutines too (a behaviour disabled alone keeps them).
        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disabled(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivated(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) Disabled(c);
                foreach (Component c in go.components.ToArray())
                    if (c.awoken) Call(c, "OnDestroy", null);
                go.transform.SetParentRaw(null);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component of '" + c.name + "'.");
                Disabled(c);
                if (c.awoken) Call(c, "OnDestroy", null);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return Objects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray());
        }

        static void SendToLive(string message)
        {
            foreach (MonoBehaviour mb in Live().ToArray())
                if (!mb.destroyed && mb.enabled && mb.started && mb.gameObject.activeInHierarchy) Call(mb, message, null);
        }

        internal static void Step()
        {
            Time.Advance();
            if (levelWasLoaded >= 0) foreach (MonoBehaviour mb in Live().ToArray()) Send(mb, "OnLevelWasLoaded", levelWasLoaded);
            levelWasLoaded = -1;
            // Start goes over again until no script made during this pass is left unstarted (Unity's delayed start, before this frame's physics).
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in Live().ToArray())
                {
                    if (mb.destroyed || !mb.enabled || mb.started || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = again = true;
                    Call(mb, "Start", null);
                }
            }
            // FixedUpdate and the physics run exactly once per Step here, where Unity runs them at
            // a fixed timestep, zero or several times in one frame.
            SendToLive("FixedUpdate");
            Physics.Simulate();
            SendToLive("Update");
            foreach (Invocation inv in invocations.ToArray())
            {
                if (inv.when > Time.time) continue;
                invocations.Remove(inv);
                if (!inv.target.destroyed) Call(inv.target, inv.method, null);
            }
            foreach (Coroutine co in coroutines.ToArray()) Resume(co);
            coroutines.RemoveAll(c => c.done);
            SendToLive("LateUpdate");
            foreach (var d in destroys.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel != null) LoadLevel();
        }

        static void LoadLevel()
        {
            string level = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in Objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToArray()) DestroyNow(go);
            Application.LevelLoaded(level, pendingLevelIndex);
            levelWasLoaded = pendingLevelIndex;
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invocations.Add(new Invocation { target = target, method = method, when = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invocations.RemoveAll(i => i.target == target && i.method == method);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Run(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.done = true;
        }

        static void Resume(Coroutine co)
        {
            if (co.done) return;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            if (!co.Ready()) return;
            Run(co);
        }

        // Steps a coroutine until it yields something to wait for, or ends.
        static void Run(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(yielded);
                if (yielded is Coroutine c && c.done) continue;
                return;
            }
        }
    }
}
