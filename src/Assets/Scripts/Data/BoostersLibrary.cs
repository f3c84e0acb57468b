using System.Collections.Generic;
using Assets.Scripts.Framework;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Library of all booster definitions.
    /// </summary>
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
            for (int i = 0; i < _definitions.Count; i++)
            {
                if (_definitions[i].Reward.Type == type)
                {
                    return _definitions[i];
                }
            }

            return null;
        }
    }
}
