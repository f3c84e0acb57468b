// Stand-in for Photon PUN: Photon.MonoBehaviour and Photon.PunBehaviour, the bases of networked scripts.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    // PUN's callbacks reach every script by name anyway.
    public class PunBehaviour : MonoBehaviour
    {
    }
}
