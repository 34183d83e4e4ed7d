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
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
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

        static void Remap(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object && map.TryGetValue(v, out object mapped)) f.SetValue(c, mapped);
                    else if (v is Array a && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)a.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is object e && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                        f.SetValue(c, copy);
                    }
                }
            }
        }
    }
}
