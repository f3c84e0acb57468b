/*
 * A decoration colour choice, given as a material, with its price.
 */
using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class TankDecorationColorDefinition
    {
        public Material Material;
        public Price Price;
    }
}
