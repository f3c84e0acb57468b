/*
 * Explosive object that, after a delay, damages players inside a radius in proportion to their
 * distance, shows a large explosion effect and then deactivates itself. Subclasses call Explosion
 * to start this sequence and TakeDamage to lower Health, and both calls flash the damage outline.
 * Every client runs the area scan and the effect, but only the master client applies damage to
 * players.
 */
using System.Collections;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Tanks.Effects;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.TriggerObjects.ExplosionObjects
{
    public class ExplosionObject : TriggerObject
    {
        public int Health = 1;
        public int ExplosionDamage;
        public float ExplosionRadius;
        public LayerMask PhysicsMask;
        public DamageOutlineFlash DamageOutline;

        protected bool IsExploded;

        protected virtual void Explosion(float delay)
        {
            StartCoroutine(ExplosionDelay(delay));
        }

        private IEnumerator ExplosionDelay(float delay)
        {
            DamageOutline.StartDamageFlash();
            yield return new WaitForSeconds(delay);

            // Distance is measured from this object's position to each player's transform
            // position, not to the player's collider surface.
            var cols = Physics.OverlapSphere(transform.position, ExplosionRadius, PhysicsMask);
            for (int i = 0; i < cols.Length; i++)
            {
                var col = cols[i].gameObject;
                var player = col.GetComponent<TanksMP.Player>();
                if (player != null)
                {
                    var dir = (col.transform.position - transform.position);
                    var magnitude = dir.magnitude;
                    // Calculate the normalised distance away from the centre of the explosion.
                    var relativeRange = Mathf.Clamp01((ExplosionRadius - magnitude) / ExplosionRadius);

                    var damageReceived = 0.0f;
                    var maxDamage = ExplosionDamage;
                    damageReceived = relativeRange * maxDamage;

                    if (PhotonNetwork.isMasterClient)
                    {
                        // The cast truncates the value. For example, 0.6 × 25 gives 15, but 0.6 ×
                        // 7 = 4.2 becomes 4.
                        player.TakeDamage(null, (int)damageReceived);
                    }
                }
            }

            PoolManager.Spawn(Singleton<ThemedLibrary>.Instance.GetExtraLargeExplosion(), transform.position, Quaternion.identity);

            StartCoroutine(Disable(0.1f));
        }

        protected IEnumerator Disable(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            gameObject.SetActive(false);
        }

        protected void TakeDamage()
        {
            // Only the counter changes here. Deciding when Health is low enough to explode is up
            // to the caller.
            Health--;
            DamageOutline.StartDamageFlash();
        }
    }
}
