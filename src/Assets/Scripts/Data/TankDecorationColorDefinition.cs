using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A colour variant of a decoration, bought once per decoration.
    /// </summary>
    [Serializable]
    public class TankDecorationColorDefinition
    {
        public Material Material;
        public Price Price;
    }
}
