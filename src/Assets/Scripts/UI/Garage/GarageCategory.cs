/*
 * Garage categories: the tank's colour or its decoration.
 */
namespace Assets.Scripts.UI.Garage
{
    public enum GarageCategory
    {
        Color,
        Decoration
    }
}
