/*
 * Fills in the player's level, experience progress and nickname when the panel starts, and opens
 * the level-up dialog if ProgressManager reports one is due. UpdateNickName reads the name from
 * PlayerPrefs again.
 */
using Assets.Scripts.Framework;
using Assets.Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class PlayerPanel : MonoBehaviour
	{
		public Text CurrenLevel;
		public Text NickName;
		public Text Experience;

		public Slider ExpSlider;
		public PlayerLevelUpDialog LevelUpDialog;

		void Start()
		{
			ProgressManager progress = Singleton <ProgressManager>.Instance;

			int exp = progress.GetExperience();
			int currentPlayerLevel = progress.GetPlayerLevel();
			// Levels are zero-based, so the target is the experience needed for the next index,
			// and the level shown is the stored value plus one.
			int nextLevelExp = PlayerLibrary.Instance.GetExperienceForLevel(currentPlayerLevel + 1);

			CurrenLevel.text = (currentPlayerLevel + 1).ToString();
			Experience.text = exp +"/" + nextLevelExp;
			// The slider shows the fraction of that target reached. For example, 150 out of 300
			// experience gives 0.5.
			ExpSlider.value = exp / (float)nextLevelExp;

			NickName.text = PlayerPrefs.GetString("TM_playerName");
			// The check runs once at Start; PlayerLevelUpDialog.Show is where the dialog is marked
			// as shown.
			if (progress.PlayerLevelUpDialogIsDue()) LevelUpDialog.Show();
        }

        public void UpdateNickName()
        {
	        NickName.text = PlayerPrefs.GetString("TM_playerName");
        }
	}
}
