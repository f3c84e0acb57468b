/*
 * Something that can be granted; CheckPrice says whether Award may go ahead.
 */
namespace Assets.Scripts.Framework.Rewards
{
    public interface IReward
    {
        void Award();

        bool CheckPrice();
    }
}
