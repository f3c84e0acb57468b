/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;

namespace TanksMP
{
    public class NetworkDiscoveryCustom : MonoBehaviour
    {
    }
}
