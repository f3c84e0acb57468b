using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A body colour for tanks, bought once.
    /// </summary>
    [Serializable]
    public class TankColorDefinition
    {
        public Color Color;
        public Price Price;
    }
}
