/*
 * Tank weight classes; Player.Type picks its TanksLibrary definition by this.
 */
namespace Assets.Scripts.Data
{
    public enum TankType
    {
        Light,
        Medium,
        Heavy
    }
}
