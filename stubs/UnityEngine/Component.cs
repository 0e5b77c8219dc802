// Stands in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour (Invoke, coroutines), WaitForSeconds.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enableCalled;

        public override string name { get { return go.name; } set { go.name = value; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public string tag { get { return go.tag; } }
        public Renderer renderer { get { return go.renderer; } }
        public Collider collider { get { return go.collider; } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        /// <summary>OnEnable/OnDisable follow changes while the object is active.</summary>
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; Host.Refresh(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the named method after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Host.CancelInvokes(this, methodName); }

        /// <summary>
        /// Returns nothing here; Unity's StartCoroutine returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) { Host.StartRoutine(this, routine, null); }
        public void StartCoroutine(string methodName) { StartByName(methodName, false, null); }
        public void StartCoroutine(string methodName, object value) { StartByName(methodName, true, value); }

        void StartByName(string methodName, bool hasArg, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName, hasArg ? 1 : 0) ?? Host.FindMethod(GetType(), methodName, hasArg ? 0 : 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return; }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator e;
            try { e = m.Invoke(this, args) as IEnumerator; }
            catch (TargetInvocationException ex) { Host.LogException(ex.InnerException); return; }
            if (e != null) Host.StartRoutine(this, e, methodName);
        }

        /// <summary>Stops the coroutines started by this name.</summary>
        public void StopCoroutine(string methodName) { Host.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { Host.StopRoutines(this, null); }
    }

    /// <summary>
    /// Unlike Unity, this class does not derive from YieldInstruction.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
