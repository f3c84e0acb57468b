/*
 * Grants nitro to a colliding player, but only while that player's nitro is not already active.
 */
namespace Assets.Scripts.Powerups
{
    public class NitroPowerup : Powerup
    {
        public override void Apply(TanksMP.Player p)
        {
            p.ActivateNitro();
        }

        public override bool CanApply(TanksMP.Player p)
        {
            return !p.IsNitroActive();
        }
    }
}
