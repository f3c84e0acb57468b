using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using UnityEngine;

namespace TanksMP
{
    // This component handles the bullet controll collision and despawning
    public class Bullet : Photon.MonoBehaviour
    {
        public AudioClip explosionClip; // Play when the bullet hits anything
        public GameObject explosionFX; // The explosion		
        public float speed = 10f; // Movement speed
        public float despawnDelay = 1; // Delay after the bullet despawns
        public int bounce; // Bounce count, 0 = no bounce

        private Rigidbody myRigidbody; // Our rigidbody
        private SphereCollider sphereCol;

        /// <summary>
        /// Keeps the Inspector bounce count so a pooled bullet gets it back on despawn.
        /// </summary>
        private int maxBounce;

        private Player _owner;

        private TankTypeDefinition _definition;

        private void Awake()
        {
            myRigidbody = GetComponent<Rigidbody>();
            sphereCol = GetComponent<SphereCollider>();

            maxBounce = bounce;
        }

        /// <summary>
        /// Must be called after each spawn from the pool. Speed and damage come from the owner's
        /// tank type and level, not from the speed field.
        /// </summary>
        public void Init(Player owner)
        {
            _owner = owner;
            _definition = Singleton<TanksLibrary>.Instance.GetTankDataForType(_owner.Type);

            myRigidbody.velocity = transform.forward * _definition.GetSpeedBullet(_owner.CurrentLevel); // Set the velocity based on the speed and direction

            // Acts as the bullet's lifetime; a hit despawns it earlier.
            PoolManager.Despawn(gameObject, despawnDelay); // Despawn the bullet after a certain time
        }

        private void OnTriggerEnter(Collider col) // When we hit something
        {
            GameObject obj = col.gameObject;

            Player player = obj.GetComponent<Player>(); // Try to get a hit player

            if (player != null) // We hit a player
            {
                // The owner and teammates are passed through without despawning, so the bullet
                // keeps flying.
                if (player.gameObject == _owner.gameObject) // Its us
                {
                    return; // Do nothing
                }

                if (player.GetView().GetTeamNew() == _owner.GetView().GetTeamNew()) // Same team
                {
                    return; // Do nothing
                }

                // killedBy is set on every client, but damage is applied only on the master
                // client, so it lands once.
                player.killedBy = _owner.gameObject; // Set the attacker

                if (player) // Player isnt null
                {
                    int damage = _definition.GetDamageForLevel(_owner.CurrentLevel); // Bullet damage

                    if (PhotonNetwork.isMasterClient)
                    {
                        player.TakeDamage(_owner.gameObject, damage); // Damage the player
                    }
                }
            }

            // Anything else hit, walls included, despawns the bullet at once.
            PoolManager.Despawn(gameObject, 0);
        }

        /// <summary>
        /// Called by the pool on every despawn, lifetime expiry included. Zeroing the motion keeps
        /// a reused bullet from carrying old velocity.
        /// </summary>
        private void OnDespawn()
        {
            PoolManager.Spawn(Singleton<ThemedLibrary>.Instance.GetSmallExplosion(), transform.position, transform.rotation); // Spawn a explosion on hit

            if (explosionClip) // Play explosion clip
                AudioManager.Play3D(explosionClip, transform.position, 0f, 1f);

            myRigidbody.velocity = Vector3.zero; // Reset the rigidbody velocity
            myRigidbody.angularVelocity = Vector3.zero; // Reset the rigidbody angular velocity

            bounce = maxBounce;
        }
    }
}
