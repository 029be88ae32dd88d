// Stand-in for the Unity engine (not Unity's code): what the engine's serializer does for Instantiate and for new
// components: serialized fields copied, references inside the copy re-pointed, no serialized string or
// [Serializable] class left null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.building;
            Engine.building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
                copy.name = source.name + "(Clone)";
                // When a parent is given, position and rotation are ignored here, so the copy
                // keeps the source's local placement under that parent. Unity's Instantiate
                // overload that takes position, rotation and parent places the copy at that world
                // position and rotation instead.
                if (parent != null) copy.transform.SetParent(parent, false);
                else if (position.HasValue) copy.transform.SetPositionAndRotation(position.Value, rotation.Value);
            }
            finally { Engine.building = wasBuilding; }
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.tag = source.tag;
            g.layer = source.layer;
            if (!source.activeSelf) g.SetActive(false);
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetLocalPositionAndRotation(source.transform.localPosition, source.transform.localRotation);
            g.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) ((RectTransform)g.transform).anchoredPosition = r.anchoredPosition;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = g.AddComponent(c.GetType());
                if (c is Behaviour b && !b.enabled) ((Behaviour)n).enabled = false;
                map[c] = n;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(g.transform, false);
            return g;
        }

        static bool IsSerializedType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            // Jagged arrays and lists of lists pass this check, because each level's element type
            // is tested in turn. Unity does not serialize nested arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializedType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializedType(t.GetGenericArguments()[0]);
            if (t.Assembly == engine) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
            && t.GetConstructor(Type.EmptyTypes) != null && IsSerializedType(t);

        /// <summary>A serialized value with fields of its own: a [Serializable] struct or class of the scripts.</summary>
        static bool HasOwnFields(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
            && !typeof(IList).IsAssignableFrom(t) && t.Assembly != engine;

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && IsSerializedType(f.FieldType)));
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case UnityEventBase e: return e.CloneWith(map);
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in l) list.Add(Copy(item, map));
                    return list;
            }
            Type t = v.GetType();
            if (!HasOwnFields(t)) return v;
            object copy = t.IsValueType ? v : Activator.CreateInstance(t);
            CopyFields(v, copy, map);
            return copy;
        }

        /// <summary>Gives every serialized string, list, array and [Serializable] class a value, as the engine does.</summary>
        internal static void Fill(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsPlainClass(t)) v = Activator.CreateInstance(t);
                    else continue;
                    f.SetValue(target, v);
                }
                if (v is Array a)
                {
                    Type e = t.GetElementType();
                    for (int i = 0; i < a.Length; i++)
                    {
                        object item = a.GetValue(i) ?? (e == typeof(string) ? "" : IsPlainClass(e) ? Activator.CreateInstance(e) : null);
                        if (item != null && HasOwnFields(e)) Fill(item, depth + 1);
                        a.SetValue(item, i);
                    }
                }
                else if (HasOwnFields(t))
                {
                    Fill(v, depth + 1);
                    if (t.IsValueType) f.SetValue(target, v);
                }
            }
        }
    }
}
