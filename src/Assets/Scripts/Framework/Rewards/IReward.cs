namespace Assets.Scripts.Framework.Rewards
{
    /// <summary>
    /// Something the player can be given, possibly for a price.
    /// </summary>
    public interface IReward
    {
        void Award();

        bool CheckPrice();
    }
}
