/*
 * The three currencies: gold, crystals and energy.
 */
namespace Assets.Scripts.Framework
{
    public enum PriceCurrency
    {
        Gold,
        Crystals,
        Energy
    }
}
