using UnityEngine;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Generic singleton which persists between scene changes.
    /// </summary>
    /// <typeparam name="T">Type of inheriting class.</typeparam>
    public class PersistentSingleton<T> : Singleton<T> where T: Singleton<T>
    {
        protected override void Awake()
        {
            base.Awake();

            // Keeps the whole GameObject alive across scene loads; Unity applies this only to root
            // objects.
            DontDestroyOnLoad(gameObject);
        }
    }
}
