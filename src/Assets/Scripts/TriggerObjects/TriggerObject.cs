/*
 * Forwards trigger contacts to the overridable Trigger method, on the master client only, so
 * subclasses decide outcomes from one machine.
 */
using UnityEngine;

namespace Assets.Scripts.TriggerObjects
{
    public class TriggerObject : Photon.PunBehaviour
    {
        void OnTriggerEnter(Collider col)
        {
            if(!PhotonNetwork.isMasterClient)
            {
                return;
            }

            Trigger(col);
        }

        protected virtual void Trigger(Collider col)
        {
            
        }
    }
}
