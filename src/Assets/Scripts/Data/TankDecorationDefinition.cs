using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A decoration put on the tank. Id "none" is the empty choice and sits at index 0.
    /// </summary>
    [Serializable]
    public class TankDecorationDefinition
    {
        public string Id;
        public string Name;
        public Sprite Preview;
        public TankDecoration DecorationPrefab;
        public Price Price;
        public TankDecorationColorDefinition[] AvailableColors;     // empty keeps the prefab material
    }
}
