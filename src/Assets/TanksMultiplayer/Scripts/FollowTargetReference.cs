/*
 * Component holding one serialized reference to a FollowTarget camera follower.
 */
using UnityEngine;
using TanksMP;

namespace Assets.TanksMultiplayer.Scripts
{
    public class FollowTargetReference : MonoBehaviour
    {
        public FollowTarget FollowTarget;
    }
}
