// Stand-in for Unity's Component, Behaviour and MonoBehaviour: components forward to their GameObject; MonoBehaviour
// runs coroutines and Invoke timers by method name on the EngineHost frame loop.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>
        /// Still answers after the component is destroyed; Unity throws a MissingReferenceException
        /// when gameObject is read on a destroyed component.
        /// </summary>
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(System.Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, running, started;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject.dormant || !gameObject.activeInHierarchy) return;
                if (value) EngineHost.Enable(this); else EngineHost.Disable(this);
            }
        }
        public bool isActiveAndEnabled => running;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            EngineHost.StartRoutine(this, (IEnumerator)EngineHost.Call(this, methodName, value == null ? null : new[] { value }), methodName);
        public void StopCoroutine(IEnumerator routine) => StopWhere(c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => StopWhere(c => c == routine);
        public void StopCoroutine(string methodName) => StopWhere(c => c.method == methodName);
        public void StopAllCoroutines() => StopWhere(c => true);
        void StopWhere(System.Func<Coroutine, bool> match)
        {
            foreach (var c in EngineHost.routines) if (c.owner == this && match(c)) c.done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.owner == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        public bool IsInvoking() => EngineHost.invokes.Any(i => i.owner == this);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Any(i => i.owner == this && i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
