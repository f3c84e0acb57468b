/*
 * Drives the battle screen from room state and game events. Start hooks the booster buy event and
 * the score button, then fills time and score, and both are refreshed on every room property
 * change. Public methods show or hide the loading screen, set the death, countdown and game over
 * texts, and open the end dialogs. Other methods read GameManager's teams and game over flag, buy
 * boosters through ProgressManager and show tutorial hints through TutorialManager.
 */
using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Game;
using Assets.Scripts.Utilities;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TanksMP
{
    /// <summary>
    /// The battle screen: HUD, score and time, death and game over texts and the end dialogs.
    /// </summary>
    public class UIGame : MonoBehaviour
    {
        public WeaponsController Weapons;
        public KillView KillView;
        public HudText HudText;

        public GameObject LoadingScreen;
        public GameObject DeathScreen;
        public Text DeathText;
        public Text SpawnDelayText;
        public Text GameOverText;

        public Text MatchTimeText;
        public Text RedScoreText;
        public Text BlueScoreText;
        public Button ScoreButton;

        public ScoreDialog ScoreDialog;
        public GameOverDialog GameOverDialog;
        public SharingDialog SharingDialog;

        void Start()
        {
            Weapons.OnBuyBoosterClick += BuyBooster;
            ScoreButton.onClick.AddListener(ScoreDialog.Show);

            UpdateMatchInfo();
            ShowTutorialHint();
        }

        /// <summary>
        /// Photon calls this by name on any room property change, so the time and score texts
        /// follow the room.
        /// </summary>
        void OnPhotonCustomRoomPropertiesChanged(Hashtable propertiesThatChanged)
        {
            UpdateMatchInfo();
        }

        void UpdateMatchInfo()
        {
            MatchTimeText.text = ((float)PhotonNetwork.room.GetCurrentMatchTime()).GetFormatTimeMSFromSeconds();

            Team[] teams = GameManager.GetInstance().teams;
            int[] score = PhotonNetwork.room.GetScore();
            // Score entries line up with GameManager's teams by index, and each team writes to the
            // text of its type: teams [Red, Blue] with score [3, 5] show Red 3 and Blue 5.
            for (int i = 0; i < teams.Length; i++)
            {
                (teams[i].Type == TeamType.Blue ? BlueScoreText : RedScoreText).text = score[i].ToString();
            }
        }

        public void ShowLoadingScreen(bool show)
        {
            LoadingScreen.SetActive(show);
        }

        public void SetDeathText(string killerName, Team killerTeam)
        {
            DeathScreen.SetActive(true);
            DeathText.text = "Killed by " + killerName + " (" + killerTeam.name + ")";
        }

        public void SetSpawnDelay(float secondsLeft)
        {
            // no death countdown under the game over text
            if (!GameManager.GetInstance().GameOver)
            {
                DeathScreen.SetActive(true);
                // Rounded up, so 0.2 s left shows 1, and 0 shows only once no time is left.
                SpawnDelayText.text = ((int)Math.Ceiling(secondsLeft)).ToString();
            }
        }

        public void DisableDeath()
        {
            DeathScreen.SetActive(false);
            DeathText.text = string.Empty;
        }

        /// <summary>
        /// winTeamIndex -1 is a draw.
        /// </summary>
        public void SetGameOverText(int winTeamIndex)
        {
            DeathScreen.SetActive(false);
            GameOverText.gameObject.SetActive(true);
            // With teams [Red, Blue], index 1 shows the name of the second team followed by "
            // wins!".
            GameOverText.text = winTeamIndex == -1 ? "Draw!" : GameManager.GetInstance().teams[winTeamIndex].name + " wins!";
        }

        /// <summary>
        /// The end dialogs; runs before the disconnect, while the room can still be read.
        /// </summary>
        public void ShowShareDialog(int winTeamIndex)
        {
            Player localPlayer = GameManager.GetInstance().localPlayer;

            SharingDialog.ShowIfRecording();
            // The team is read from the local tank's view key, and the kills from the local
            // PhotonPlayer's key.
            GameOverDialog.Init(localPlayer.GetView().GetTeamNew(), PhotonNetwork.player.GetKillAmount(), localPlayer.photonView.isMine);
            GameOverDialog.Show(winTeamIndex);
        }

        /// <summary>
        /// Completes the step if it is the current one and shows the hint of the next.
        /// </summary>
        public void CompleteTutorialStep(TutorialStepType step)
        {
            TutorialManager tutorial = Singleton<TutorialManager>.Instance;
            // IsComplete is checked first, so a finished tutorial never calls CompleteStep.
            if (!tutorial.IsComplete() && tutorial.CompleteStep(step))
            {
                ShowTutorialHint();
            }
        }

        void ShowTutorialHint()
        {
            TutorialManager tutorial = Singleton<TutorialManager>.Instance;
            if (!tutorial.IsComplete())
            {
                HudText.Show(tutorial.CurrentStep.Text, HudTextColor.Yellow);
            }
        }

        // a pack as the shop sells it (the main gun has none)
        void BuyBooster(WeaponType type)
        {
            BoosterDefinition definition = Singleton<BoostersLibrary>.Instance.GetDefinitionByType(type);
            if (definition == null)
            {
                // A type without a definition costs nothing and shows no message.
                return;
            }

            ProgressManager progress = Singleton<ProgressManager>.Instance;
            Price price = definition.Reward.Price;
            // Only when the price is affordable is currency removed, the booster amount added and
            // progress saved, in that order; otherwise a red hint names the missing currency.
            if (progress.CanPurchase(price))
            {
                progress.RemoveCurrency(price);
                progress.AddBooster(definition.Reward.Type, definition.Reward.GetAmount());
                progress.SaveData();
            }
            else
            {
                HudText.Show("Not enough " + Singleton<CurrencyLibrary>.Instance.GetName(price.Currency), HudTextColor.Red);
            }
        }

        // the game over dialog's exit
        public void Exit()
        {
            // Disconnecting clears the room, view ids and offline mode before the menu loads.
            PhotonNetwork.Disconnect();
            SceneManager.LoadScene("Menu");
        }
    }
}
