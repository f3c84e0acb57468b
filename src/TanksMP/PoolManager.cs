using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TanksMP
{
    /// <summary>
    /// Reuses instances of often spawned prefabs. The manager persists; the instances die with
    /// their scene.
    /// </summary>
    public class PoolManager : MonoBehaviour
    {
        static PoolManager instance;

        private Dictionary<GameObject, List<GameObject>> _pools = new Dictionary<GameObject, List<GameObject>>();

        // spawns of each instance, so a despawn delayed from an earlier life leaves it alone
        private Dictionary<GameObject, int> _spawnCounts = new Dictionary<GameObject, int>();

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Activates an inactive instance of the prefab at that place, or makes a new one.
        /// </summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            List<GameObject> pool;
            if (!instance._pools.TryGetValue(prefab, out pool))
            {
                pool = new List<GameObject>();
                instance._pools.Add(prefab, pool);
            }

            // instances destroyed with their scene leave the pool
            foreach (GameObject item in pool.FindAll(o => o == null))
            {
                instance._spawnCounts.Remove(item);
            }
            pool.RemoveAll(o => o == null);

            GameObject obj = pool.Find(o => !o.activeSelf);
            if (obj == null)
            {
                obj = Instantiate(prefab, position, rotation);
                pool.Add(obj);
            }
            else
            {
                obj.transform.position = position;
                obj.transform.rotation = rotation;
                obj.SetActive(true);
            }

            instance._spawnCounts[obj] = instance.GetSpawnCount(obj) + 1;
            return obj;
        }

        /// <summary>
        /// After the delay sends OnDespawn and deactivates the instance, unless it is inactive by then.
        /// </summary>
        public static void Despawn(GameObject obj, float delay)
        {
            if (delay > 0f)
            {
                instance.StartCoroutine(instance.DespawnDelayed(obj, delay));
            }
            else
            {
                DespawnNow(obj);
            }
        }

        IEnumerator DespawnDelayed(GameObject obj, float delay)
        {
            int spawnCount = GetSpawnCount(obj);
            yield return new WaitForSeconds(delay);

            if (obj != null && GetSpawnCount(obj) == spawnCount)
            {
                DespawnNow(obj);
            }
        }

        // 0 for objects that were not spawned through the pool
        int GetSpawnCount(GameObject obj)
        {
            int count;
            _spawnCounts.TryGetValue(obj, out count);
            return count;
        }

        static void DespawnNow(GameObject obj)
        {
            if (obj != null && obj.activeSelf)
            {
                obj.SendMessage("OnDespawn");
                obj.SetActive(false);
            }
        }
    }
}
