/*
 * End-of-battle dialog with a rewards tab and a score tab. Init stores the player's team and kill
 * count and subscribes to ad results; Show decides victory, defeat or draw, then fills both tabs
 * and plays the closing sound. Rewards appear one by one from a coroutine, each row granting its
 * own reward, and only after the last row are the gold and experience totals shown and the score
 * tab unlocked. A fully watched rewarded video adds a fixed gold bonus to the total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using Assets.Scripts.Framework.UI;
using Assets.Scripts.IAP;
using TanksMP;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Game
{
    public class GameOverDialog : ModalDialog
    {
        /// <summary>
        /// Experience per kill, added on top of the library's base experience reward.
        /// </summary>
        public int ExpKillReward;
        public int ExpVictoryReward;

        public Text HeadText;
        public GameObject BodyReward;
        public Image ButtonRewardBackSelected;
        public GameObject BodyScore;
        public Image ButtonScoreBackSelected;

        public Transform RewardsParent;
        public Transform RedTeamParent;
        public Transform BlueTeamParent;
        public Button ScoreButton;

        public ScoreDialogItem ScoreItemPrefab;
        public BattleRewardItem RewardItemPrefab;
        public Text RedTeamHeadText;
        public Text BlueTeamHeadText;
        public Text TotalGoldReward;
        public Text TotalExpReward;

        public AudioClip ShowSound;
        public Animation TotalGridAnimation;

        public Text WatchVideoRewardAmountText;
        public GameObject BonusButton;

        /// <summary>
        /// Gold granted, and added to the shown total, when a rewarded video finishes.
        /// </summary>
        public GoldReward WatchVideoReward;

        private int _winTeamIndex;
        /// <summary>
        /// Stays false on a draw or defeat, which selects the participation reward over the win
        /// reward and leaves out ExpVictoryReward.
        /// </summary>
        private bool _victory;
        private List<BattleRewardItem> _rewardItems;

        private int _playerTeam;
        private int _playerKillAmount;
        private bool _isMine;
        /// <summary>
        /// Sum of the rows' Reward values plus any video bonus, starting from the field default of
        /// zero.
        /// </summary>
        private int _totalGoldReward;

        /// <summary>
        /// Must run before Show, which reads _playerTeam and the kill count; the ad subscription
        /// made here is removed in OnDestroy.
        /// </summary>
        public void Init(int playerTeam, int killAmount, bool isMine)
        {
            _playerTeam = playerTeam;
            _playerKillAmount = killAmount;
            _isMine = isMine;

            UnityAdsManager.adResultEvent += HandleAdResult;
        }

        public void Show(int winTeamIndex)
        {
            base.Show();

            _winTeamIndex = winTeamIndex;

            // Kept disabled until PopulateRewards finishes, so the score tab cannot be opened
            // mid-animation.
            ScoreButton.interactable = false;

            WatchVideoRewardAmountText.text = "+" + WatchVideoReward.GetAmount();

            // A winner index of -1 means a draw.
            if (_winTeamIndex == -1)
            {
                HeadText.text = "DEAD HEAT!";
            }
            else
            {
                GameManager gameManager = GameManager.GetInstance();
                // Victory compares team types rather than indices, so a winning team of the same
                // type as the player's counts as a win.
                if (gameManager.teams[_playerTeam].Type == gameManager.teams[_winTeamIndex].Type)
                {
                    HeadText.text = "VICTORY!";
                    _victory = true;
                }
                else
                {
                    HeadText.text = "DEFEAT!";
                }
            }

            PopulateScreen();

            AudioManager.StopMusic();
            AudioManager.Play2D(ShowSound);
        }

        private void PopulateScreen()
        {
            // 1 selects the rewards tab; the score tab uses -1.
            SelectCategory(1);
            StartCoroutine(PopulateRewards());
            PopulateScore();
        }

        /// <summary>
        /// The first row appears after 0.3 s; the kill, double and triple rows follow at 0.5 s
        /// intervals only when their count is above zero, and 1 s passes before the totals.
        /// </summary>
        private IEnumerator PopulateRewards()
        {
            var rewards = Singleton<BattleRewardLibrary>.Instance;
            _rewardItems = new List<BattleRewardItem>();

            GameManager gm = GameManager.GetInstance();
            // Double and triple kill counts come from GameManager, while plain kills come from
            // Init.
            var doubleKillAmount = gm.DoubleKillAmount;
            var tripleKillAmount = gm.TripleKillAmount;

            yield return new WaitForSeconds(0.3f);

            BattleRewardItem item = Instantiate<BattleRewardItem>(RewardItemPrefab);
            item.transform.SetParent(RewardsParent, false);
            // A count of 0 makes this a single grant of the win or participation reward.
            item.Init((!_victory ? rewards.GeParticipationReward() : rewards.GetWinReward()) as AmountReward , 0);

            _rewardItems.Add(item);

            if (_playerKillAmount > 0)
            {
                yield return new WaitForSeconds(0.5f);

                item = Instantiate<BattleRewardItem>(RewardItemPrefab);
                item.transform.SetParent(RewardsParent, false);
                item.Init(rewards.GetKillReward() as AmountReward , _playerKillAmount);

                _rewardItems.Add(item);
            }

            if (doubleKillAmount > 0)
            {
                yield return new WaitForSeconds(0.5f);

                item = Instantiate<BattleRewardItem>(RewardItemPrefab);
                item.transform.SetParent(RewardsParent, false);
                item.Init(rewards.GetDoubleReward() as AmountReward, doubleKillAmount);

                _rewardItems.Add(item);
            }

            if (tripleKillAmount > 0)
            {
                yield return new WaitForSeconds(0.5f);

                item = Instantiate<BattleRewardItem>(RewardItemPrefab);
                item.transform.SetParent(RewardsParent, false);
                item.Init(rewards.GetTripleReward() as AmountReward, tripleKillAmount);

                _rewardItems.Add(item);
            }

            yield return new WaitForSeconds(1f);

            TotalGridAnimation.Play();

            foreach (BattleRewardItem rewardItem in _rewardItems)
            {
                // Each row's Reward already includes its count, so kill rows add their multiplied
                // totals.
                _totalGoldReward += rewardItem.Reward;
            }

            TotalGoldReward.text = _totalGoldReward.ToString();

            var expReward = rewards.GetExpercienceReward() as AmountReward;
            int amount = expReward.GetAmount();
            // Example: a base of 20, 3 kills at ExpKillReward 5 and a victory bonus of 30 give 20
            // + 15 + 30 = 65.
            amount += _playerKillAmount*ExpKillReward;
            if (_victory)
            {
                amount += ExpVictoryReward;
            }
            // The computed amount is written into the library's reward object before it is granted
            // and displayed.
            expReward.SetAmount(amount);
            expReward.Award();

            TotalExpReward.text = amount.ToString();

            // Everything has been granted and shown by now, so the score tab can be opened.
            ScoreButton.interactable = true;
        }

        private void PopulateScore()
        {
            foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
            {
                ScoreDialogItem item = Instantiate(ScoreItemPrefab);
                item.Init(photonPlayer, RedTeamHeadText, BlueTeamHeadText, photonPlayer.ID == PhotonNetwork.player.ID);
                // Team is read after Init, which sets it; blue players go to the blue column and
                // all others to red.
                item.transform.SetParent(item.Team.Type == TeamType.Blue ? BlueTeamParent : RedTeamParent, false);
            }
        }

        /// <summary>
        /// 1 shows rewards, -1 shows the score, and any other value hides both tabs.
        /// </summary>
        public void SelectCategory(int value)
        {
            BodyReward.SetActive(value == 1);
            BodyScore.SetActive(value == -1);

            ButtonRewardBackSelected.enabled = value == 1;
            ButtonScoreBackSelected.enabled = value == -1;
        }

        /// <summary>
        /// The outcome arrives later through HandleAdResult.
        /// </summary>
        public void GetBonus()
        {
            UnityAdsManager.ShowAd(true);
        }

        private void HandleAdResult(ShowResult result)
        {
            switch (result)
            {
                // Only a fully watched ad pays out; other results change nothing.
                case ShowResult.Finished:
                    _totalGoldReward += WatchVideoReward.GetAmount();
                    TotalGoldReward.text = _totalGoldReward.ToString();
                    WatchVideoReward.Award();
                    // Hiding the button keeps the bonus from being claimed again from this dialog.
                    BonusButton.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        private void OnDestroy()
        {
            // adResultEvent is a static event of UnityAdsManager, so without this the destroyed
            // dialog would keep receiving ad results.
            UnityAdsManager.adResultEvent -= HandleAdResult;
        }
    }
}
