/*
 * The four colours HUD text can take.
 */
namespace Assets.Scripts.UI.Game
{
    public enum HudTextColor
    {
        White,
        Yellow,
        Red,
        Green
    }
}
