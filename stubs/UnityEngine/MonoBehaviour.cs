// Stand-in for UnityEngine's MonoBehaviour (the Unity engine is not available here).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    // Messages (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy, OnTriggerEnter2D/Exit2D,
    // OnMouseEnter/Over/Exit/Down/Up/UpAsButton, OnApplicationFocus) are found by name through reflection (see Messages).
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Keeps per-script lifecycle flags and a lazily built reflection table of message methods,
        /// and hands coroutines and invokes to the Coroutines and Invokes schedulers, keyed by this
        /// script.
        /// </summary>
        internal bool m_Awoken;
        internal bool m_Started;
        Messages.Table m_Table;
        internal Messages.Table Table => m_Table ??= Messages.For(GetType());

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("Coroutine 'routine' is null"); return null; }
            if (m_GameObject is null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, null, routine);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);
        public void CancelInvoke() => Invokes.Cancel(this, null);
        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);
        public bool IsInvoking() => Invokes.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            Messages.InitAsset(so);
            return so;
        }

        public void SetDirty() { }
    }
}
