// Stand-in for Unity's UnityEngine.Events: UnityEvent with runtime listeners and persistent (scene-wired) calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T arg);

    public abstract class UnityEventBase
    {
        // Calls wired in the scene: a target object and a method name, kept (and remapped) by Instantiate.
        protected List<(Object target, string method, object[] args)> persistent = new List<(Object, string, object[])>();

        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add((target, method, args));

        protected void InvokePersistent(object[] args)
        {
            // Only Behaviour targets are called here; a persistent call on a GameObject is
            // skipped, which Unity would invoke.
            foreach (var (target, method, fixedArgs) in persistent.ToArray())
                if (target is Behaviour b && b) EngineLoop.Call(b, method, fixedArgs.Length > 0 ? fixedArgs : args);
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)System.Activator.CreateInstance(GetType());
            copy.persistent = persistent.Select(p => (map.TryGetValue(p.target, out var t) ? t : p.target, p.method, p.args)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var l in listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T> : UnityEventBase
    {
        readonly List<UnityAction<T>> listeners = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => listeners.Add(call);

        public void Invoke(T arg)
        {
            InvokePersistent(new object[] { arg });
            foreach (var l in listeners.ToArray()) l(arg);
        }
    }
}
