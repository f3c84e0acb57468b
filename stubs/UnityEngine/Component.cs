// Part of the headless Unity engine stand-in for this project: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [ThreadStatic]
        internal static GameObject constructingOwner;

        internal GameObject go;
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public Component() => go = constructingOwner;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    // No Start/Update while disabled.
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enabledValue && go is object && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs routine up to its first yield now, then once per frame as it asks.
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }
}
