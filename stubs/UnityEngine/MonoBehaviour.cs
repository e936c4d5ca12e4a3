// Stand-in for the Unity engine: MonoBehaviour (Invoke, coroutines, print); it declares none of the script messages.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, due = Time.t + time, repeat = repeatRate });
        }

        public void CancelInvoke() { CancelInvoke(null); }

        public void CancelInvoke(string methodName)
        {
            foreach (EngineHost.Invocation i in EngineHost.invokes)
                if (ReferenceEquals(i.owner, this) && (methodName == null || i.method == methodName)) i.cancelled = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        // An IEnumerator method runs as a coroutine; a void one is called and a finished coroutine returned.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            if (!CanStart()) return null;
            MethodInfo m = Messages.Pick(GetType(), methodName, value, out bool exists);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object result;
            try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return new Coroutine { done = true }; }
            if (result is IEnumerator routine) return Begin(routine);
            return new Coroutine { done = true };
        }

        bool CanStart()
        {
            if (destroyed || go is null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (go is null ? "" : go.name) + "' is inactive!");
                return false;
            }
            return true;
        }

        Coroutine Begin(IEnumerator routine)
        {
            // A null routine returns null here, unlike Unity, which throws a
            // NullReferenceException.
            if (routine == null || !CanStart()) return null;
            var co = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }
    }
}
