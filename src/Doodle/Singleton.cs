using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Singleton base of the Doodle UI manager: the subclass keeps _instance itself; Instance is null until one wakes.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T _instance;

        public static T Instance
        {
            get { return _instance; }
        }

        protected virtual void Awake()
        {
            if (_instance == null)
            {
                _instance = this as T;
                InitOnAwake();
            }
        }

        /// <summary>
        /// Hook for concrete managers, called once when this becomes the instance.
        /// </summary>
        protected virtual void InitOnAwake()
        {
        }
    }
}
