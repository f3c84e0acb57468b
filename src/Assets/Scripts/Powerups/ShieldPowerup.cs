/*
 * Sets a player's shield to the fixed Amount when collected. A player whose shield is already
 * above zero cannot collect it.
 */
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.Powerups
{
    public class ShieldPowerup : Powerup
    {
        public int Amount;

        public override void Apply(TanksMP.Player p)
        {
            p.GetView().SetShield(Amount);
        }

        public override bool CanApply(TanksMP.Player p)
        {
            var view = p.GetView();
            int shield = view.GetShield();

            if (shield > 0)
            {
                return false;
            }

            return true;
        }
    }
}
