/*
 * Reacts to bullet hits on the master client. While Health is above 1, each hit broadcasts a
 * damage RPC. The hit that finds Health at 1 or below broadcasts the explosion and a buffered
 * disable, so clients that join later also see the object disabled.
 */
using UnityEngine;
using TanksMP;

namespace Assets.Scripts.TriggerObjects.ExplosionObjects
{
    public class ExplosionObjectBullet : ExplosionObject
    {
        protected override void Trigger(Collider col)
        {
            if (IsExploded)
            {
                return;
            }

            base.Trigger(col);

            var bullet = col.gameObject.GetComponent<Bullet>();
            if (bullet == null)
            {
                return;
            }

            if (Health > 1)
            {
                this.photonView.RPC("RpcTakeDamage", PhotonTargets.AllViaServer);
                return;
            }

            // This is set before sending the RPCs so that any further triggers on the master
            // return immediately.
            IsExploded = true;
            this.photonView.RPC("RpcExplosion", PhotonTargets.AllViaServer);
            this.photonView.RPC("RpcDisable", PhotonTargets.AllBufferedViaServer);           
        }

        [PunRPC]
        void RpcExplosion()
        {
            Explosion(0.5f);
        }

        [PunRPC]
        void RpcTakeDamage()
        {
            TakeDamage();
        }

        [PunRPC]
        void RpcDisable()
        {
            base.StartCoroutine(Disable(1.0f));
        }
    }
}
