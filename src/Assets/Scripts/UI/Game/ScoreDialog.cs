/*
 * Scoreboard dialog listing every Photon player in a red or blue team column. Rows are created on
 * each Show and destroyed and forgotten on close, so each opening reflects the current player
 * list.
 */
using System.Collections.Generic;
using Assets.Scripts.Framework.UI;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Game
{
    public class ScoreDialog : ModalDialog
    {
        public ScoreDialogItem ItemPrefab;
        public Transform RedTeamParent;
        public Transform BlueTeamParent;

        public Text RedCommandHead;
        public Text BlueCommandHead;

        /// <summary>
        /// Tracks the created rows so CloseModal can destroy them; created in Awake.
        /// </summary>
        private List<ScoreDialogItem> _items;

        private void Awake()
        {
            _items = new List<ScoreDialogItem>();
        }

        public override void Show()
        {
            base.Show();
            PopulateScreen();
        }

        private void UpdateView()
        {
            foreach (ScoreDialogItem item in _items)
            {
                item.UpdateView();
            }
        }

        private void PopulateScreen()
        {

            foreach (PhotonPlayer photonPlayer in PhotonNetwork.playerList)
            {
                ScoreDialogItem item = Instantiate<ScoreDialogItem>(ItemPrefab);
                // Each row is told whether it is the local player's.
                item.Init(photonPlayer , RedCommandHead, BlueCommandHead, photonPlayer.ID == PhotonNetwork.player.ID);
                // item.Team is set by Init, so parenting must follow it; blue players go to the
                // blue column and all others to red.
                item.transform.SetParent(item.Team.Type == TeamType.Blue ? BlueTeamParent : RedTeamParent, false);
                _items.Add(item);
            }
        }

        public override void CloseModal()
        {
            foreach (ScoreDialogItem item in _items)
            {
                Destroy(item.gameObject);
            }

            // Clearing the list keeps the next close from destroying rows that are already
            // destroyed.
            _items.Clear();

            base.CloseModal();
        }
    }
}
