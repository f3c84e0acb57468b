/*
 * Effect prefabs for one map theme: track marks, a tank explosion and four sizes of explosion,
 * keyed by MapType.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class EffectGroup
    {
        public MapType Type;
        public GameObject TankTrackEffect;
        public GameObject TankExplosion;
        public GameObject SmallExplosion;
        public GameObject MediumExplosion;
        public GameObject LargeExplosion;
        public GameObject ExtraLargeExplosion;
    }
}
