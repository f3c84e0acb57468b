using UnityEngine;
using Assets.Scripts.Framework;

namespace Assets.Scripts.IAP
{
    /// <summary>
    /// Definition for IAP item.
    /// </summary>
    [System.Serializable]
    public class IAPItemDefinition
    {
        /// <summary>
        /// Display name of iap
        /// </summary>
        [Header("Presentation & Data")]
		public string Name;

		/// <summary>
		/// Can hold several amount rewards, and all of them are awarded on purchase.
		/// </summary>
		public CompositeAmountReward Reward;

        /// <summary>
        /// Icon of iap product
        /// </summary>
        public Sprite Image;

		public bool BestPrice;
		public bool MostPopular;
	    public bool IsOffer;

        /// <summary>
        /// BaseID is what IAPItem.ID reports; the fields below hold per-store ids for the same
        /// product.
        /// </summary>
        [Header("Store IDs")]
		public string 	BaseID;

    	/// <summary>
    	/// The app-store specific id for MacOS Store.
    	/// </summary>
    	public string MacOSXID;

        /// <summary>
        /// The app-store specific id for Apple Store.
        /// </summary>
        public string IosID;

        /// <summary>
        /// The app-store specific id.
        /// </summary>
        public string WindowsID;

        /// <summary>
        /// The google play specific id.
        /// </summary>
        public string GoogleID;
    }
}
