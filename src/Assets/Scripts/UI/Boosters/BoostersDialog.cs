/*
 * Lists every booster from BoostersLibrary as a row each time the dialog opens, and destroys all
 * rows on close so reopening never stacks duplicates. Each row receives this dialog so its buttons
 * can reach the shared shop and upgrade dialogs.
 */
using System.Collections.Generic;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Shop;

namespace Assets.Scripts.UI.Boosters
{
    public class BoostersDialog : ModalDialog
    {
        public Transform ItemsParent;
        public BoostersDialogItem ItemPrefab;
        public ShopDialog Shop;
        public BoosterUpgradeDialog UpgradeDialog;

        public override void Show()
        {
            base.Show();
            PopulateScreen();
        }

        private void PopulateScreen()
        {
            List<BoosterDefinition> definitions = Singleton<BoostersLibrary>.Instance.GetAllDefinitions();

            foreach (BoosterDefinition definition in definitions)
            {
                BoostersDialogItem item = Instantiate<BoostersDialogItem>(ItemPrefab);
                item.Init(this, definition);
                // worldPositionStays false keeps the prefab's layout values under the container
                // instead of preserving its world position.
                item.transform.SetParent(ItemsParent, false);
            }
        }

        public override void CloseModal()
        {
            foreach (Transform item in ItemsParent)
            {
                // Destroying a row also runs its OnDestroy, which removes its ProgressManager
                // subscriptions.
                Destroy(item.gameObject);
            }

            base.CloseModal();
        }
    }
}
