using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    // rewards given at the end of a match
    public class BattleRewardLibrary : PersistentSingleton<BattleRewardLibrary>
    {
        [SerializeField]
        private CurrencyReward ParticipationReward;

        [SerializeField]
        private CurrencyReward WinReward;

        [SerializeField]
        private CurrencyReward KillReward;

        [SerializeField]
        private CurrencyReward DoubleKillReward;

        [SerializeField]
        private CurrencyReward TripleKillReward;

        [SerializeField]
        private ExperienceReward ExperienceReward;      // its Amount is the base experience of a match

        private int _baseExperience;

        protected override void Awake()
        {
            base.Awake();
            _baseExperience = ExperienceReward.GetAmount();
        }

        public IReward GeParticipationReward()
        {
            return ParticipationReward;
        }

        public IReward GetWinReward()
        {
            return WinReward;
        }

        public IReward GetKillReward()
        {
            return KillReward;
        }

        public IReward GetDoubleReward()
        {
            return DoubleKillReward;
        }

        public IReward GetTripleReward()
        {
            return TripleKillReward;
        }

        /// <summary>
        /// The experience reward with its base amount put back: GameOverDialog writes the match
        /// total onto it.
        /// </summary>
        public IReward GetExpercienceReward()
        {
            ExperienceReward.SetAmount(_baseExperience);
            return ExperienceReward;
        }
    }
}
