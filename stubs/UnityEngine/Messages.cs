// Stand-in for the Unity engine: script messages found by name through reflection (SendMessage and the callbacks).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    internal static class Messages
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> callCache = new Dictionary<(Type, string), MethodInfo>();

        // Methods of that name taking 0 or 1 parameter, most-derived class first.
        internal static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        // The method that takes this argument (null = none sent); "exists" tells whether any method has the name.
        internal static MethodInfo Pick(Type type, string name, object arg, out bool exists)
        {
            MethodInfo[] ms = Find(type, name);
            exists = ms.Length > 0;
            if (arg != null)
                foreach (MethodInfo m in ms)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
                }
            foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
            if (arg == null)
                foreach (MethodInfo m in ms)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    if (!pt.IsValueType || Nullable.GetUnderlyingType(pt) != null) return m;
                }
            return null;
        }

        // Calls the method, starting a coroutine when it returns an IEnumerator; exceptions are logged.
        internal static object Invoke(Component target, MethodInfo m, object arg)
        {
            object result;
            try
            {
                result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
            if (result is IEnumerator routine && target is MonoBehaviour mb) return mb.StartCoroutine(routine);
            return result;
        }

        // A callback with no parameter (Awake, Start, Update...), if the component declares it.
        internal static void Call(Component c, string name)
        {
            if (!callCache.TryGetValue((c.GetType(), name), out MethodInfo m))
            {
                foreach (MethodInfo f in Find(c.GetType(), name))
                    if (f.GetParameters().Length == 0) { m = f; break; }
                callCache[(c.GetType(), name)] = m;
            }
            if (m != null) Invoke(c, m, null);
        }

        // mode: 0 this object, 1 upwards, 2 broadcast to children.
        internal static void Send(GameObject go, string name, object arg, SendMessageOptions options, int mode)
        {
            if (go is null || go.destroyed) return;
            var targets = new List<GameObject>();
            if (mode == 2) targets.AddRange(Lifecycle.Subtree(go));
            else if (mode == 1) for (Transform t = go.transform; t is object; t = t.par) targets.Add(t.go);
            else targets.Add(go);
            bool received = false;
            foreach (GameObject g in targets)
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = Pick(c.GetType(), name, arg, out bool exists);
                    if (!exists) continue;
                    received = true;
                    if (m == null)
                    {
                        Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name + ": wrong parameters for " + (arg == null ? "no argument" : arg.GetType().Name));
                        continue;
                    }
                    Invoke(c, m, arg);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
