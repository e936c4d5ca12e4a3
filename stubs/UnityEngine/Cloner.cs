// Stand-in for the Unity engine: Instantiate's deep clone of a hierarchy and the serializer's defaults for new components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, bool> structNeedsCopy = new Dictionary<Type, bool>();

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        // An inactive root stands for a prefab asset: its clone comes out active.
        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src is null && original is Component comp) src = comp.gameObject;
            if (src is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(src, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                // Copies every instance field declared below the engine base types, private and
                // [NonSerialized] ones too; Unity's Instantiate copies only serialized fields and
                // leaves the rest as the constructor set them.
                foreach (FieldInfo f in InstanceFields(p.Key.GetType()))
                    f.SetValue(p.Value, Copy(f.GetValue(p.Key), map));
                if (p.Key is Behaviour b) ((Behaviour)p.Value).en = b.en;
            }
            clone.name = src.name + "(Clone)";
            Transform ct = clone.transform;
            ct.lp = place ? position : src.transform.position;
            ct.lr = place ? rotation : src.transform.rotation;
            // Unity keeps the source root's active state, so an inactive original clones inactive
            // there; here the root is always set active.
            clone.selfActive = true;
            foreach (GameObject g in Lifecycle.Subtree(clone))
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray()) if (!c.destroyed && g.activeInHierarchy) Lifecycle.Wake(c);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            g.selfActive = src.selfActive;
            map[src] = g;
            Transform st = src.transform, gt = g.transform;
            map[st] = gt;
            gt.lp = st.lp; gt.lr = st.lr; gt.ls = st.ls;
            if (parent is object) { gt.par = parent; parent.kids.Add(gt); }
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                EngineHost.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform k in st.kids) if (!k.destroyed) CloneTree(k.go, gt, map, pairs);
            return g;
        }

        // Objects inside the copied hierarchy map to their clones, other Objects are shared;
        // arrays, collections and plain classes are copied so the clone owns its state.
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object || v is string || v is Delegate || v is Type || v is MemberInfo || t.IsPrimitive || t.IsEnum || t.IsPointer) return v;
            if (t.IsValueType)
            {
                if (!NeedsCopy(t)) return v;
                object box = memberwiseClone.Invoke(v, null);
                foreach (FieldInfo f in AllFields(t)) f.SetValue(box, Copy(f.GetValue(v), map));
                return box;
            }
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                Type et = t.GetElementType();
                // Arrays of rank above one are shallow-cloned here, though Unity's serializer does
                // not serialize them at all.
                if (a.Rank == 1 && !(et == typeof(string) || et.IsValueType && !NeedsCopy(et)))
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            bool system = t.Assembly == typeof(object).Assembly || t.Namespace != null && t.Namespace.StartsWith("System");
            if (system)
            {
                if (t.GetConstructor(Type.EmptyTypes) == null) return v;
                // Unity's serializer leaves Dictionary fields out, so there a clone's dictionary
                // keeps its constructed value rather than this copy.
                if (v is IDictionary d)
                {
                    var nd = (IDictionary)Activator.CreateInstance(t);
                    map[v] = nd;
                    foreach (DictionaryEntry e in d) nd[Copy(e.Key, map)] = Copy(e.Value, map);
                    return nd;
                }
                if (v is IList l)
                {
                    var nl = (IList)Activator.CreateInstance(t);
                    map[v] = nl;
                    foreach (object e in l) nl.Add(Copy(e, map));
                    return nl;
                }
                return v;
            }
            object o = memberwiseClone.Invoke(v, null);
            map[v] = o;
            foreach (FieldInfo f in AllFields(t)) f.SetValue(o, Copy(f.GetValue(v), map));
            return o;
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        static bool NeedsCopy(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return false;
            if (structNeedsCopy.TryGetValue(t, out bool r)) return r;
            structNeedsCopy[t] = false;
            foreach (FieldInfo f in AllFields(t))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft.IsPointer) continue;
                if (!ft.IsValueType || NeedsCopy(ft)) { r = true; break; }
            }
            structNeedsCopy[t] = r;
            return r;
        }

        // Serializer defaults where still null: arrays empty, List<T> new, strings "", [Serializable] classes constructed.
        internal static void ApplyDefaults(object obj, Type type, int depth)
        {
            foreach (FieldInfo f in InstanceFields(type))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (f.GetValue(obj) != null) continue;
                Type ft = f.FieldType;
                object value = null;
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                else if (depth < 7 && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft)
                         && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly)
                {
                    value = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                    ApplyDefaults(value, ft, depth + 1);
                }
                if (value != null) f.SetValue(obj, value);
            }
        }
    }
}
