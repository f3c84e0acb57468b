using System;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Item price description
    /// </summary>
    [Serializable]
    public class Price
    {
        /// <summary>
        /// Currency type
        /// </summary>
        public PriceCurrency Currency;

        /// <summary>
        /// Corresponding cost
        /// </summary>
        public int Cost;
    }
}
