// Stand-in for the Unity engine: the host surface (step frames, register levels) and the scene's frame loop, with renderer visibility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static float FrameDelta = 1f / 30f;
        public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
        public static string GraphicsDeviceName = "";

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float repeat;
            internal bool cancelled;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Component> pendingStarts = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<string> levelNames = new List<string>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static HashSet<Renderer> visible = new HashSet<Renderer>();
        internal static string pendingLevel;
        internal static AsyncOperation pendingAsync;
        static double fixedAccumulator;

        public static void RegisterLevel(string name, Action build)
        {
            if (!levels.ContainsKey(name)) levelNames.Add(name);
            levels[name] = build;
        }

        internal static bool HasLevel(string name) { return levels.ContainsKey(name); }

        public static void Reset()
        {
            foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
            objects.Clear();
            components.Clear();
            pendingStarts.Clear();
            foreach (Coroutine c in coroutines) c.done = true;
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            visible.Clear();
            pendingLevel = null;
            pendingAsync = null;
            fixedAccumulator = 0;
            Time.ResetClock();
            Input.Clear();
            Application.loadedLevelName = "";
            Application.loadedLevel = -1;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.BeginFrame(FrameDelta);
            Input.BeginFrame();
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Nothing caps the number of fixed steps in one frame here, unlike Unity, where
            // Time.maximumDeltaTime limits the time a frame hands to physics, so a large
            // FrameDelta runs every fixed step that fits.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Guard(() => Physics.Simulate(Time.fixedDeltaTime));
                ResumeCoroutines(Coroutine.Wait.Fixed);
            }
            Time.deltaTime = frameDelta;

            CallAll("Update");
            RunInvokes();
            ResumeCoroutines(null);
            CallAll("LateUpdate");
            Guard(Render);
            // OnGUI is called once per frame here, with no event, while Unity calls it at least
            // twice a frame, once for layout and once for repaint, and again for each input event.
            CallAll("OnGUI");
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            // Destroys fall due here, after rendering and OnGUI, while Unity finishes them after
            // the Update loop and before rendering, so an object destroyed in Update can still be
            // rendered and seen once more here.
            RunDestroys();
            RunLevelLoad();
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(v => v.cancelled || v.owner.destroyed);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in pendingStarts.ToArray())
                {
                    if (c.destroyed) { pendingStarts.Remove(c); continue; }
                    if (c.lcStarted || !Lifecycle.IsActiveAndEnabled(c)) continue;
                    pendingStarts.Remove(c);
                    c.lcStarted = true;
                    any = true;
                    Messages.Call(c, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Component c in components.ToArray())
                if (c.lcStarted && Lifecycle.IsActiveAndEnabled(c)) Messages.Call(c, message);
        }

        // Where rendering would be: a renderer whose bounds centre an enabled camera sees, and no
        // camera saw at the last frame, gets OnBecameVisible; one no camera sees any more, OnBecameInvisible.
        static void Render()
        {
            List<Camera> cams = new List<Camera>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>())
                if (Lifecycle.IsActiveAndEnabled(c)) cams.Add(c);
            HashSet<Renderer> now = new HashSet<Renderer>();
            foreach (Renderer r in Object.FindObjectsOfType<Renderer>())
                if (r.enabled && cams.Exists(c => c.Sees(r.bounds.center))) now.Add(r);
            HashSet<Renderer> before = visible;
            visible = now;
            foreach (Renderer r in before)
                if (!now.Contains(r)) r.gameObject?.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            foreach (Renderer r in now)
                if (!before.Contains(r)) r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
        }

        static void RunInvokes()
        {
            foreach (Invocation v in invokes.ToArray())
            {
                if (v.cancelled || v.owner.destroyed || Time.t < v.due - 1e-6) continue;
                if (v.repeat > 0f) v.due += v.repeat; else v.cancelled = true;
                System.Reflection.MethodInfo m = Messages.Pick(v.owner.GetType(), v.method, null, out bool exists);
                if (m == null) Debug.LogError("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.method + " couldn't be called.");
                else Messages.Invoke(v.owner, m, null);
            }
        }

        static void ResumeCoroutines(Coroutine.Wait? kind)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.done = true; continue; }
                if (kind == null ? c.Ready() : c.wait == kind.Value) c.Step();
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        static void RunDestroys()
        {
            for (int i = 0; i < destroys.Count; i++)
            {
                KeyValuePair<Object, double> d = destroys[i];
                if (d.Value > Time.t + 1e-6) continue;
                destroys.RemoveAt(i--);
                Lifecycle.DestroyNow(d.Key);
            }
        }

        static void RunLevelLoad()
        {
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                LoadLevelNow(name);
            }
            AsyncOperation op = pendingAsync;
            if (op == null) return;
            op.progress = 0.9f;
            if (!op.allowSceneActivation) return;
            pendingAsync = null;
            LoadLevelNow(op.level);
            op.progress = 1f;
            op.isDone = true;
        }

        // Clears the level's objects and builds the named one.
        static void LoadLevelNow(string name)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.par is null) Lifecycle.DestroyNow(g);
            Application.loadedLevelName = name;
            Application.loadedLevel = levelNames.IndexOf(name);
            Guard(levels[name]);
        }
    }
}
