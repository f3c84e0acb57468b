/*
 * Modal dialog that looks up the Everyplay thumbnail pool, logs its count and shows itself, and
 * whose share button calls UnityEveryplayManager.Share.
 */
using Assets.Scripts.Framework.UI;
using TanksMP;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class SharingDialog : ModalDialog
    {
   
        EveryplayThumbnailPool ThumbnailPool;
        public bool ShowIfRecording()
        {
            ThumbnailPool = FindObjectOfType<EveryplayThumbnailPool>();
            Debug.LogError(ThumbnailPool.availableThumbnailCount);

            Show();

            // Returns true on every path that reaches this line.
            return true;
        }

        public void OnShareClick()
        {
            ShowEveryplayShare();
        }


        private void ShowEveryplayShare()
        {
            UnityEveryplayManager.Share();
        }
    }
}
