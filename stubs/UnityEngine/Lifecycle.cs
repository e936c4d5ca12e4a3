// Stand-in for the Unity engine: Awake/OnEnable/OnDisable/OnDestroy on activation, enabling and destruction.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static bool IsActiveAndEnabled(Component c)
        {
            return !c.destroyed && c.go.activeInHierarchy && (!(c is Behaviour b) || b.en);
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.go);
                for (int i = t.kids.Count - 1; i >= 0; i--) stack.Push(t.kids[i]);
            }
            return list;
        }

        // Awake once, then OnEnable if enabled; the object must be active.
        internal static void Wake(Component c)
        {
            if (c is Transform) return;
            if (!c.lcAwake)
            {
                c.lcAwake = true;
                EngineHost.pendingStarts.Add(c);
                Messages.Call(c, "Awake");
            }
            if (!c.lcEnabled && IsActiveAndEnabled(c))
            {
                c.lcEnabled = true;
                Messages.Call(c, "OnEnable");
            }
        }

        internal static void Disable(Component c)
        {
            if (!c.lcEnabled) return;
            c.lcEnabled = false;
            Messages.Call(c, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || b.go is null || !b.go.activeInHierarchy || !b.lcAwake) return;
            if (b.en) Wake(b); else Disable(b);
        }

        internal static HashSet<GameObject> ActiveSet(GameObject root)
        {
            var set = new HashSet<GameObject>();
            foreach (GameObject g in Subtree(root)) if (g.activeInHierarchy) set.Add(g);
            return set;
        }

        // Runs the callbacks for every object of the subtree whose activeInHierarchy changed.
        internal static void ApplyActivation(GameObject root, HashSet<GameObject> before)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool now = g.activeInHierarchy;
                if (now == before.Contains(g) || g.destroyed) continue;
                foreach (Component c in g.comps.ToArray())
                {
                    if (c.destroyed) continue;
                    if (now) { if (g.activeInHierarchy) Wake(c); }
                    else
                    {
                        Disable(c);
                        if (c is MonoBehaviour mb) EngineHost.StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g) DestroyObject(g);
            else if (o is Transform t) Debug.LogError("Can't destroy Transform component of '" + t.name + "'. Destroy the game object instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyObject(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform k in g.transform.kids.ToArray()) DestroyObject(k.go);
            Component[] cs = g.comps.ToArray();
            foreach (Component c in cs) { Disable(c); if (c is MonoBehaviour mb) EngineHost.StopCoroutines(mb); }
            foreach (Component c in cs) if (c.lcAwake && !c.destroyed) Messages.Call(c, "OnDestroy");
            foreach (Component c in g.comps) c.destroyed = true;
            Transform tr = g.transform;
            if (tr.par is object) { tr.par.kids.Remove(tr); tr.par = null; }
            g.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c is MonoBehaviour mb) EngineHost.StopCoroutines(mb);
            if (c.lcAwake) Messages.Call(c, "OnDestroy");
            c.destroyed = true;
            c.go.comps.Remove(c);
        }
    }
}
