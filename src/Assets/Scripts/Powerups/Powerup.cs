/*
 * Base class for collectible pickups. Init must supply the spawner and ID first. When a player
 * touches the pickup, the master client checks CanApply, calls Apply and asks the spawner to
 * despawn the pickup by its ID. The base CanApply returns false, so a plain Powerup is never
 * collected, and subclasses override both methods. Despawn spawns an optional effect and returns
 * the object to the pool.
 */
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Powerups
{
    public class Powerup : MonoBehaviour
    {
        public AudioSource Audio;
        public AudioClip UseClip;
        public GameObject CollectionEffect;

        public int ID { get; private set; }

        private PowerupSpawner _spawner;
        private GameManager _gameManager;

        public void Init(PowerupSpawner spawner, int id)
        {
            this._spawner = spawner;
            ID = id;
            _gameManager = GameManager.GetInstance();
        }

        void OnTriggerEnter(Collider col)
        {
            var player = col.gameObject.GetComponent<TanksMP.Player>();
            if (player == null)
            {
                return;
            }
            
            if (PhotonNetwork.isMasterClient && CanApply(player))
            {
                Apply(player);
                // The spawner takes the ID as a byte, so only IDs from 0 to 255 pass through
                // unchanged.
                _spawner.DespawnPowerup((byte)ID);
            }
        }

        public void Despawn()
        {
            if (CollectionEffect != null)
            {
                PoolManager.Spawn(CollectionEffect, transform.position + Vector3.up, Quaternion.LookRotation(Vector3.up));
            }
            PoolManager.Despawn(gameObject, 0f);
        }

        public virtual void Apply(TanksMP.Player p)
        {

        }

        public virtual bool CanApply(TanksMP.Player p)
        {
            return false;
        }

        void Update()
        {
            if (PhotonNetwork.connected && _gameManager != null && _gameManager.IsGameOver() && Audio != null)
            {
                Audio.Stop();
                // Clearing the reference makes the game-over check fail afterwards, so the audio
                // is stopped once.
                _gameManager = null;
            }
        }

        void OnDespawn()
        {
            if ((bool)UseClip)
            {
                AudioManager.Play3D(UseClip, transform.position, 0f, 1f);
            }
            _gameManager = null;
        }    
    }
}
