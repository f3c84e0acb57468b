// Stand-in for Photon PUN: Photon.MonoBehaviour and Photon.PunBehaviour, the bases of networked scripts.
namespace Photon
{
    /// <summary>
    /// A script that reaches the PhotonView on its GameObject.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    /// <summary>
    /// A script that receives PUN's callbacks by name (they are sent to every script anyway).
    /// </summary>
    public class PunBehaviour : MonoBehaviour
    {
    }
}
