using UnityEngine;
using UnityEngine.Purchasing;
using Assets.Scripts.Framework;

namespace Assets.Scripts.IAP
{
	/// <summary>
	/// One IAP item from store.
	/// </summary>
	public class IAPItem
	{
        /// <summary>
        /// ID, name, image, reward, etc
        /// </summary>
        public IAPItemDefinition Definition;

	    /// <summary>
	    /// Description and PriceString read this product's store metadata, so it must be assigned
	    /// before they are used.
	    /// </summary>
	    public Product InternalProduct;

		public string ID
		{
			get
			{
				// Reports the cross-store BaseID, not a platform-specific id.
				return Definition.BaseID;
			}
		}

        public string Description
        {
            get
            {
                return this.InternalProduct.metadata.localizedDescription;
            }
        }

        /// <summary>
        /// Already formatted by the store for the player's locale.
        /// </summary>
        public string PriceString
	    {
	        get
	        {
	            return InternalProduct.metadata.localizedPriceString;
	        }
	    }

		public string Name
		{
			get
			{
				return Definition.Name;
			}
		}

		public int RewardAmount
		{
			get
			{
				return Definition.Reward.GetAmount();
			}
		}

		/// <summary>
		/// Gets the asset image
		/// </summary>
		public Sprite GetImage()
		{
			return Definition.Image;
		}

	    /// <summary>
	    /// Check if this item is offer one.
	    /// </summary>
	    public bool IsOffer()
	    {
	        return Definition.IsOffer;
	    }

		/// <summary>
		/// Award user for purchased IAP
		/// </summary>
		public void Award()
		{
			Definition.Reward.Award();
		}
    }
}
