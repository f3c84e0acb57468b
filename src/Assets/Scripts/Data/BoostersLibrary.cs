using System.Collections.Generic;
using Assets.Scripts.Framework;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class BoostersLibrary : PersistentSingleton<BoostersLibrary>
    {
        [SerializeField]
        private List<BoosterDefinition> _definitions;

        public List<BoosterDefinition> GetAllDefinitions()
        {
            return _definitions;
        }

        /// <summary>
        /// The definition whose reward has this type, or null (e.g. for the main weapon).
        /// </summary>
        public BoosterDefinition GetDefinitionByType(WeaponType type)
        {
            return _definitions.Find(d => d.Reward.Type == type);
        }
    }
}
