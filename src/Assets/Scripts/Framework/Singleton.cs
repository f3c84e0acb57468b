using UnityEngine;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Generic singleton component; the last instance to wake is the one reached through Instance.
    /// </summary>
    /// <typeparam name="T">Type of inheriting class.</typeparam>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        /// <summary>
        /// The registered instance, or null while none exists.
        /// </summary>
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(Instance, this))
            {
                Instance = null;
            }
        }
    }
}
