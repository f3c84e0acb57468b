using System.Collections.Generic;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Library that has a reference to all available Tank definitions and their Colors & Decorations.
    /// </summary>
    public class TanksLibrary : PersistentSingleton<TanksLibrary>
    {
        // ---------------------------------------------------------------------
        // Serialized Members
        // ---------------------------------------------------------------------

        [SerializeField]
        private TankTypeDefinition[] _definitions;

        /// <summary>
        /// PlayerDisplay passes positions into Colors and Decorations, so the order of these arrays
        /// in the inspector is part of the data.
        /// </summary>
        [SerializeField]
        private TankColorDefinition[] Colors;

        [SerializeField]
        private TankDecorationDefinition[] Decorations;

        /// <summary>
        /// Initialization method
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // These checks only log, and the lookups below still index the arrays, so an empty
            // array fails at the first lookup that reaches it.
            if (_definitions.Length == 0)
            {
                Debug.Log("<color=red>WARNING: No tanks have been defined in the Tank Library!</color>");
            }

            if (Decorations.Length == 0)
            {
                Debug.Log("<color=red>WARNING: No tank decorations have been defined in the Decorations Library!</color>");
            }

            if (Colors.Length == 0)
            {
                Debug.Log("<color=red>WARNING: No tank colors have been defined in the Decorations Library!</color>");
            }
        }

        /// <summary>
        /// Gets the tank type definition from the library by type
        /// </summary>
        /// <param name="type">Type of tank</param>
        /// <returns>Tank data in the library</returns>
        public TankTypeDefinition GetTankDataForType(TankType type)
        {
            // Linear search returns the first definition whose Type matches, so a duplicate type
            // hides any later entry.
            for (int i = 0; i < _definitions.Length; i++)
            {
                if (_definitions[i].Type == type)
                {
                    return _definitions[i];
                }
            }

            Debug.Log("<color=red>WARNING: Not found definition for type. </color>" + type);
            // Unknown types fall back to the first definition, so at least one definition must
            // exist.
            return _definitions[0];
        }

        /// <summary>
        /// Gets the tank type definition from the library by index
        /// </summary>
        public TankTypeDefinition GetTankDataForIndex(int index)
        {
            // Something is very wrong if this is the case, since the shop only shows
            // tanks in the library.
            if (index < 0 || index + 1 > _definitions.Length)
            {
                Debug.Log("<color=red>WARNING: Requested tank data index exceeds definition array bounds.</color>");
            }

            return _definitions[index];
        }
        
        /// <summary>
        /// List of unlocked tanks.
        /// </summary>
        public List<TankTypeDefinition> GetUnlockedTanks()
        {
            List <TankTypeDefinition> result = new List<TankTypeDefinition>();
            int len = _definitions.Length;
            for (int i = 0; i < len; i++)
            {
                // Unlock state is looked up by array position, not by TankType, so reordering
                // _definitions changes which tanks report as unlocked.
                if (Singleton<ProgressManager>.Instance.IsTankUnlocked(i))
                {
                    result.Add(_definitions[i]);
                }
            }

            return result;
        }

        public int GetNumberOfUnlockedTanks()
        {
            // Builds the full unlocked list on every call.
            return GetUnlockedTanks().Count;
        }

        public int GetNumberOfDefinitions()
        {
            return _definitions.Length;
        }

        /// <summary>
        /// Gets color from available colors
        /// </summary>
        /// <param name="index">index of available colors</param>
        /// <returns>Color definition</returns>
        public TankColorDefinition GetColorByIndex(int index)
        {
            // Something is very wrong if this is the case, since the shop only shows
            // colors in the library.
            if (index < 0 || index + 1 > Colors.Length)
            {
                Debug.Log("<color=red>WARNING: Requested tank data index exceeds definition array bounds.</color>");
            }

            return Colors[index];
        }

        public int GetNumberOfColors()
        {
            return Colors.Length;
        }

        /// <summary>
        /// Decorations
        /// </summary>
        /// <param name="index">library index of decoration</param>
        /// <returns>Definition of decoration</returns>
        public TankDecorationDefinition GetDecorationForIndex(int index)
        {
            if (index >= Decorations.Length)
            {
                Debug.Log("<color=red>WARNING: Requested index exceeds Decorations Library bounds!</color>");
            }

            return Decorations[index];
        }

        public int GetIndexForDecoration(TankDecorationDefinition item)
        {
            for(int i = 0; i < Decorations.Length; i++)
            {
                // Matches by Id, not by reference, and returns the first match, or -1 when no
                // decoration has that Id.
                if (Decorations[i].Id == item.Id)
                {
                    return i;
                }
            }

            return -1;
        }

        public int GetNumberOfDecorations()
        {
            return Decorations.Length;
        }

        /// <summary>
        /// Decorations Colors
        /// </summary>
        /// <param name="index">decoration index</param>
        /// <returns>Number of available decoration colors</returns>
        public int GetMaterialQuantityForIndex(int index)
        {
            // An empty AvailableColors gives 0 here, and PlayerDisplay then skips
            // GetColorForDecoration.
            return Decorations[index].AvailableColors.Length;
        }

        public TankDecorationColorDefinition GetColorForDecoration(int decorationIndex, int materialIndex)
        {
            // Both indices must be in range for their arrays.
            return Decorations[decorationIndex].AvailableColors[materialIndex];
        }
    }
}
