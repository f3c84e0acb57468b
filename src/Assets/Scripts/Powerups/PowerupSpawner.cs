using System.Collections;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Powerups
{
    /// <summary>
    /// Places power-ups at its points (point i gets prefab i, wrapping round the prefabs). The
    /// master decides when one appears or goes; every client follows by RPC.
    /// </summary>
    public class PowerupSpawner : Photon.PunBehaviour
    {
        public Powerup[] Prefabs;
        public Transform[] Points;
        public float RespawnDelay = 10f;    //seconds until a collected power-up comes back

        private Powerup[] _powerups;

        void Awake()
        {
            _powerups = new Powerup[Points.Length];
        }

        void Start()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            for (int i = 0; i < Points.Length; i++)
            {
                // buffered, so clients joining later get the power-ups too
                photonView.RPC("RpcSpawn", PhotonTargets.AllBuffered, (byte)i);
            }
        }

        // master: a power-up was collected
        public void DespawnPowerup(byte id)
        {
            photonView.RPC("RpcDespawn", PhotonTargets.All, id);
            StartCoroutine(Respawn(id));
        }

        IEnumerator Respawn(byte id)
        {
            yield return new WaitForSeconds(RespawnDelay);
            photonView.RPC("RpcSpawn", PhotonTargets.AllBuffered, id);
        }

        [PunRPC]
        void RpcSpawn(byte id)
        {
            Powerup prefab = Prefabs[id % Prefabs.Length];
            Powerup powerup = PoolManager.Spawn(prefab.gameObject, Points[id].position, Points[id].rotation).GetComponent<Powerup>();
            powerup.Init(this, id);
            _powerups[id] = powerup;
        }

        [PunRPC]
        void RpcDespawn(byte id)
        {
            _powerups[id].Despawn();
        }
    }
}
