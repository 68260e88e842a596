// Stand-in for Unity's UnityEngine.Object (no native side): name, instance id, Instantiate as a copy of the serialized
// fields of a GameObject tree, Destroy at the end of the frame, and Unity's rule that a destroyed object equals null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = Interlocked.Increment(ref lastId);
        string m_Name;
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) EngineHost.toDestroy.Add((obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? ((Component)target).gameObject;
            if (g.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false) =>
            EngineHost.objects.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var from = original as GameObject ?? (original as Component)?.gameObject;
            // A null original fails here with a NullReferenceException from original.GetType();
            // Unity's Instantiate throws an ArgumentException for a null original.
            if (from == null)
            {
                var copy = (Object)Create(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = CopyTree(from, map);
            foreach (var pair in map) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            root.name = from.name + "(Clone)";
            var t = root.transform;
            if (position != null) { t.localPosition = position.Value; t.localRotation = rotation; }
            else if (worldStays && parent != null) { t.localPosition = from.transform.position; t.localRotation = from.transform.rotation; }
            if (parent != null) t.SetParent(parent, worldStays);
            if (!parent || !parent.gameObject.dormant) EngineHost.GoLive(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject from, Dictionary<Object, Object> map)
        {
            var g = new GameObject(from.name, true) { tag = from.tag, layer = from.layer };
            g.activeSelf = from.activeSelf;
            map[from] = g;
            map[from.transform] = g.transform;
            foreach (var c in from.components)
                if (!(c is Transform))
                {
                    var copy = (Component)Create(c.GetType());
                    g.Attach(copy);
                    map[c] = copy;
                }
            foreach (Transform child in from.transform) CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static object Create(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            if (serialized.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        list.Add(f);
            return serialized[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested containers such as int[][] or List<int[]> pass this test and get copied,
            // though Unity's serializer does not serialize such fields.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System") || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0 || t.IsValueType && t.Namespace == "UnityEngine";
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var v = f.GetValue(from);
                f.SetValue(to, v != null || typeof(Object).IsAssignableFrom(f.FieldType) ? CopyValue(v, map, depth) : Empty(f.FieldType, depth));
            }
        }

        // Unity's serialized data holds no null strings, arrays, lists or plain classes: a copy gets empty ones.
        static object Empty(Type t, int depth) =>
            t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : depth >= 10 ? null : Create(t);

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var c) ? c : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, map, depth));
                    return list;
            }
            if (v.GetType().IsValueType) return v;
            if (depth >= 10) return null;
            var copy = Create(v.GetType());
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
