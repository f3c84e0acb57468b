/*
 * Shows one player's name, kill count and death count in the score dialog, and tracks that
 * player's team. Init must run first: it stores the player, resolves the team through GameManager,
 * turns on the row highlight for the local player and sets the two team header labels from that
 * player's side. The row then refreshes whenever Photon reports a change to the room's custom
 * properties.
 */
using ExitGames.Client.Photon;
using TanksMP;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Game
{
	public class ScoreDialogItem : Photon.MonoBehaviour
	{
		public Text NickName;
		public Text KillAmount;
		public Text DeadAmount;
		public Image BackPlayer;

		private PhotonPlayer _player;
		private bool _isMine;
		
		public Team Team { get; private set; }

		/// <summary>
		/// Only the local player's row rewrites the shared header texts, so the headers follow the
		/// viewer's team. For example, a Blue local player gets "Opposing team" on the red header
		/// and "Your team" on the blue one.
		/// </summary>
		public void Init( PhotonPlayer player, Text redTeamHeadText, Text blueTeamHeadText, bool isMine )
		{
			_player				= player;


			int teamId = _player.GetTeamNew();
			Team = GameManager.GetInstance().GetTeamByIndex(teamId);

			_isMine				= isMine;
			BackPlayer.enabled = _isMine;

			if (_isMine)
			{
                redTeamHeadText.text = Team.Type == TeamType.Blue ? "Opposing team" : "Your team";
                blueTeamHeadText.text = Team.Type == TeamType.Red ? "Opposing team" : "Your team";
			}

			UpdateView();
		}

		public void UpdateView()
		{
			NickName.text		= _player.NickName;
			KillAmount.text		= _player.GetKillAmount().ToString();
			DeadAmount.text		= _player.GetDeadAmount().ToString();
		}

		/// <summary>
		/// Photon callback: any change to a room property re-reads all three values, whichever key
		/// changed.
		/// </summary>
		private void OnPhotonCustomRoomPropertiesChanged( Hashtable propertiesThatChanged )
		{
			UpdateView();
		}
	}
}
