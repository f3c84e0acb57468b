/*
 * Picks the effect prefab set whose type matches the current map and returns its track and
 * explosion prefabs. Each getter repeats the lookup through GetGroup, so results follow whatever
 * map MapsLibrary reports at the time of the call.
 */
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class ThemedLibrary : PersistentSingleton<ThemedLibrary>
    {
        [SerializeField]
        private EffectGroup[] Groups;

        public EffectGroup GetGroup()
        {
            MapDetails currentMap = MapsLibrary.Instance.CurrentMap;

            // A linear scan returns the first group whose Type equals the map's type, so any later
            // group with the same type is never reached.
            for (int i = 0; i < Groups.Length; i++)
            {
                if (Groups[i].Type == currentMap.Type)
                {
                    return Groups[i];
                }
            }

            // An unmatched type is logged as an error and the first group is returned instead; if
            // Groups is empty, that index throws.
            Debug.LogError("Not found type - " + currentMap.Type + " in Themed effect library!");
            return Groups[0];
        }

        public GameObject GetTankTrackEffect()
        {
            return GetGroup().TankTrackEffect;
        }

        public GameObject GetTankExplosionFx()
        {
            return GetGroup().TankExplosion;
        }

        public GameObject GetSmallExplosion()
        {
            return GetGroup().SmallExplosion;
        }

        public GameObject GetMediumExplosion()
        {
            return GetGroup().MediumExplosion;
        }

        public GameObject GetLargeExplosion()
        {
            return GetGroup().LargeExplosion;
        }

        public GameObject GetExtraLargeExplosion()
        {
            return GetGroup().ExtraLargeExplosion;
        }
    }
}
