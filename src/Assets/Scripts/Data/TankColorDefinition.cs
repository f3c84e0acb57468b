/*
 * A tank colour the player can pick, with its price.
 */
using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class TankColorDefinition
    {
        public Color Color;
        public Price Price;
    }
}
