// Stand-in for UnityEngine.Object (Unity engine): the base of everything the scene holds, with
// Unity's "destroyed objects compare equal to null", Instantiate as a deep copy and Destroy at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return !Alive(a);
            if (ReferenceEquals(a, null)) return !Alive(b);
            return false;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null) return !Alive(this);
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            Scene.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (Alive(obj)) Scene.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent == null) go.keptOnLoad = true;
            else Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Scene.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
            }
            var typed = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(typed);
            return typed;
        }

        public static Object Instantiate(Object original)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                // A non-scene object is copied field by field, so arrays and other reference
                // fields stay shared with the original. Unity copies the object's serialized data
                // instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(go, null, map);
            clone.name = go.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>().ToArray()) Remap(c, map);
            clone.Activate();
            return original is GameObject ? clone : (Object)map[original];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            // The clone has already run Awake and OnEnable at the original's position before it is
            // moved here. Unity places the new object at the given position and rotation before
            // its Awake runs.
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        static GameObject CloneTree(GameObject go, Transform parent, Dictionary<object, object> map)
        {
            var clone = new GameObject(go.name, go.activeSelf, go);
            map[go] = clone;
            map[go.transform] = clone.transform;
            clone.tag = go.tag;
            clone.layer = go.layer;
            clone.transform.CopyLocal(go.transform);
            if (parent != null) clone.transform.SetParentRaw(parent);
            foreach (Component c in go.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)c.MemberwiseClone();
                cc.Reset(clone);
                if (cc is Renderer r && r.material != null) r.material = new Material(r.material); // each copy's own material, as renderer.material is
                map[c] = cc;
                clone.components.Add(cc);
            }
            foreach (Transform child in go.transform.children.ToArray()) CloneTree(child.gameObject, clone.transform, map);
            return clone;
        }

        // As Unity's serializer copies a component: the fields that it serializes (public ones, and the engine's
        // own) are copied, with the copy's own objects in place of the original's and its own arrays, lists and
        // [Serializable] values; the others take the values that a new component starts with.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            Component fresh = null;
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly) continue;
                    if (t.Namespace == "UnityEngine" || f.IsPublic && !f.IsNotSerialized) f.SetValue(c, Copied(f.GetValue(c), map, 0));
                    else f.SetValue(c, f.GetValue(fresh = fresh ?? (Component)Activator.CreateInstance(c.GetType())));
                }
            }
        }

        static object Copied(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type type = v.GetType();
            // A [Serializable] class declared in a namespace falls through to the final branch and
            // is returned shared, because that branch needs a null namespace. Unity copies
            // serializable classes from any namespace.
            if (v is Object || v is string || v is Delegate || type.IsValueType || depth > 7) return v;
            object copy;
            if (v is Array a)
            {
                Array items = (Array)a.Clone();
                map[v] = copy = items;
                for (int i = 0; i < items.Length; i++) items.SetValue(Copied(items.GetValue(i), map, depth + 1), i);
            }
            else if (v is IList list && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var items = (IList)Activator.CreateInstance(type);
                map[v] = copy = items;
                foreach (object item in list) items.Add(Copied(item, map, depth + 1));
            }
            else if (type.IsSerializable && type.Namespace == null)
            {
                map[v] = copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                for (Type t = type; t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(copy, Copied(f.GetValue(copy), map, depth + 1));
            }
            else return v;
            return copy;
        }
    }
}
