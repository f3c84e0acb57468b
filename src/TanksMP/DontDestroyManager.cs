/*
 * Keeps the first instance alive across scene loads and destroys every later copy, so only one
 * such object persists.
 */
using UnityEngine;

namespace TanksMP
{
    public class DontDestroyManager : MonoBehaviour
    {
        private static DontDestroyManager instance;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }
    }
}
