/*
 * Shop sections: crystals, gold, boosters and offers.
 */
namespace Assets.Scripts.UI.Shop
{
    public enum ShopCategory
    {
        Crystals,
        Gold,
        Boosters,
        Offers
    }
}
