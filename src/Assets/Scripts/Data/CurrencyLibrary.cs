using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Names, icons and crystal exchange rates of the currencies.
    /// </summary>
    public class CurrencyLibrary : PersistentSingleton<CurrencyLibrary>
    {
        [SerializeField]
        private CurrencyDefinition[] _currencies;

        public Sprite GetIcon(PriceCurrency currency)
        {
            var definition = Find(currency);
            return definition != null ? definition.Icon : null;
        }

        public string GetName(PriceCurrency currency)
        {
            var definition = Find(currency);
            return definition != null ? definition.Name : currency.ToString();
        }

        /// <summary>
        /// True when a shortfall of this currency may be bought with crystals.
        /// </summary>
        public bool CanByForCrystals(PriceCurrency currency)
        {
            var definition = Find(currency);
            return definition != null && definition.CanByForCrystals;
        }

        /// <summary>
        /// Units of the currency that one crystal buys; 0 when it can't be bought.
        /// </summary>
        public int GetCrystalRate(PriceCurrency currency)
        {
            var definition = Find(currency);
            return definition != null ? definition.CrystalRate : 0;
        }

        private CurrencyDefinition Find(PriceCurrency currency)
        {
            return _currencies != null ? Array.Find(_currencies, c => c.Currency == currency) : null;
        }
    }

    [Serializable]
    public class CurrencyDefinition
    {
        public PriceCurrency Currency;
        public string Name;
        public Sprite Icon;
        public bool CanByForCrystals;
        public int CrystalRate;     // units that one crystal buys
    }
}
