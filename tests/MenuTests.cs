/*
 * Exercises the main menu through clicks on named UI paths and direct calls on its panels and
 * dialogs, then checks the Progress values each action changes. Item finds garage entries by
 * category and index. Most purchases follow one path: an item's Unlock opens the confirm dialog,
 * and its confirm button spends the price or, when gold is short, opens a message or conversion
 * dialog. Restart begins a later run, so tests can check what is kept. Amounts count from 1000
 * gold, 50 crystals and 10 energy, and missing gold is priced at 100 per crystal, rounded up.
 */
using System;
using System.Linq;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Boosters;
using Assets.Scripts.UI.Garage;
using Assets.Scripts.UI.Upgrade;
using TanksMP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main menu's jobs, run through its panels and dialogs as the host builds them.
    /// </summary>
    public class MenuTests : GameTest
    {
        private static string TextAt(string path)
        {
            return Engine.Find(path).GetComponent<Text>().text;
        }

        private static GarageItem Item(GarageCategory category, int index)
        {
            // Searches every root, including inactive children, since garage items may be hidden.
            // First throws if no item has that category and index.
            return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<GarageItem>(true))
                .First(i => i.Category == category && i.ItemIndex == index);
        }

        [Fact]
        public void TopBarShowsTheStartingBalances()
        {
            var top = Find<MainMenuTopPanel>();
            // These are the starting balances the other tests count from.
            Assert.Equal("1000", top.GoldAmount.text);
            Assert.Equal("50", top.CrystalAmount.text);
            Assert.Equal("10/10", top.EnergyAmount.text);

            Progress.AddGold(250, true);
            // The label shows the new total, 1000 + 250, without another frame running.
            Assert.Equal("1250", top.GoldAmount.text);
        }

        [Fact]
        public void GarageColourNeedsTheGoldAndTakesThePrice()
        {
            // Leaves 100 gold and no crystals.
            Progress.RemoveCurrency(PriceCurrency.Gold, 900);
            Progress.RemoveCurrency(PriceCurrency.Crystals, 50);
            Click("UI/GarageButton");
            // Colour 0 is free and is shown unlocked.
            Assert.False(Item(GarageCategory.Color, 0).LockedObject.activeSelf);

            // 500 gold with 100 held and no crystals to convert.
            Item(GarageCategory.Color, 2).Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            Assert.True(Engine.Find("UI/MessageDialog").activeSelf);
            Assert.Equal("NOT ENOUGH RESOURCES", Find<MessageDialog>().Description.text);
            Assert.False(Progress.IsTankColorUnlocked(2));

            // 600 gold now covers the 500 price, leaving 100.
            Progress.AddGold(500, true);
            Item(GarageCategory.Color, 2).Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            Assert.True(Progress.IsTankColorUnlocked(2));
            Assert.Equal(100, Progress.GoldAmount);

            // a confirm answers once, with true
            var answers = new System.Collections.Generic.List<bool>();
            // Shows the dialog with an empty Price and a callback. One click on confirm should
            // call the callback once, with true.
            Find<ConfirmDialog>().Show(new Price(), answers.Add);
            Click("UI/ConfirmDialog/ConfirmButton");
            Assert.Equal(new[] { true }, answers);
        }

        [Fact]
        public void ShortGoldIsBoughtWithCrystalsBeforeTheUnlock()
        {
            // Leaves 100 gold with all 50 crystals, so the 500 price is 400 short.
            Progress.RemoveCurrency(PriceCurrency.Gold, 900);
            Click("UI/GarageButton");

            Item(GarageCategory.Color, 2).Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            var convert = Engine.Find("UI/ConvertResourceDialog").GetComponent<MessageDialog>();
            Assert.True(convert.gameObject.activeSelf);
            // 400 gold short, at 100 gold per crystal, costs 4 crystals, the number on the convert
            // button.
            Assert.Equal("4", convert.ButtonText.text);

            // OK buys the missing gold and the colour in one step. Gold goes 100 + 400 - 500 = 0,
            // and crystals go 50 - 4 = 46.
            convert.OnOkClick();
            Assert.True(Progress.IsTankColorUnlocked(2));
            Assert.Equal(0, Progress.GoldAmount);
            Assert.Equal(46, Progress.CrystalsAmount);
        }

        [Fact]
        public void DecorationAndItsColourAreBoughtThenSaved()
        {
            Click("UI/GarageButton");
            Item(GarageCategory.Decoration, 1).Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            // Buying decoration 1 unlocks its first colour along with it.
            Assert.True(Progress.IsDecorationUnlocked(1));
            Assert.True(Progress.IsColourUnlockedForDecoration(1, 0));

            var colours = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<DecorationColorItem>()).ToArray();
            // Only active colour rows are found, three for this decoration, and index 1 is the
            // second colour.
            Assert.Equal(3, colours.Length);
            colours[1].Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            Assert.True(Progress.IsColourUnlockedForDecoration(1, 1));
            // The decoration and its colour together took 550 of the 1000 gold.
            Assert.Equal(450, Progress.GoldAmount);

            // Save stores the decoration and its colour choice as the selection.
            Click("UI/GarageDialog/SaveButton");
            Assert.Equal(1, Progress.SelectedTankDecoration);
            Assert.Equal(1, Progress.GetSelectedMaterialForDecoration(1));

            // saving a new tank colour in a later run keeps the decoration's colour
            Restart();
            Click("UI/GarageButton");
            // Colour 0 is already unlocked, so no purchase dialog opens before saving.
            Item(GarageCategory.Color, 0).OnItemClick();
            Click("UI/GarageDialog/SaveButton");
            Assert.Equal(1, Progress.GetSelectedMaterialForDecoration(1));
        }

        [Fact]
        public void ProgressIsKeptAcrossTwoRuns()
        {
            Click("UI/GarageButton");
            Item(GarageCategory.Color, 1).Unlock();
            Click("UI/ConfirmDialog/ConfirmButton");
            // Colour 1 cost 300, taking gold from 1000 to 700, and one energy unit is spent. Both
            // are read back after Restart.
            Progress.RemoveEnergy(1);

            Restart();

            Assert.True(Progress.IsTankColorUnlocked(1));
            Assert.Equal(700, Progress.GoldAmount);
            Assert.Equal(9, Progress.GetEnergy());
            // The top bar shows the restored gold in the later run.
            Assert.Equal("700", Find<MainMenuTopPanel>().GoldAmount.text);
        }

        [Fact]
        public void LockedTankIsUnlockedOnlyWithItsPrice()
        {
            Click("UI/TanksButton");
            var panel = Find<TankPreviewPanel>();
            panel.ChangeTank(1);
            // Tank 1 is not owned, so its locked panel shows.
            Assert.True(panel.LockedPanel.activeSelf);

            // The medium tank costs 1500 gold.
            Click("UI/TankPreviewPanel/LockedPanel/UnlockButton");
            Click("UI/ConfirmDialog/ConfirmButton");
            // 1000 gold is short of 1500, so nothing unlocks and a message opens instead.
            Assert.False(Progress.IsTankUnlocked(1));
            Assert.True(Engine.Find("UI/MessageDialog").activeSelf);

            // 1600 gold covers the price, leaving 100, and the unlocked tank becomes the selected
            // one.
            Progress.AddGold(600, true);
            Click("UI/TankPreviewPanel/LockedPanel/UnlockButton");
            Click("UI/ConfirmDialog/ConfirmButton");
            Assert.True(Progress.IsTankUnlocked(1));
            Assert.Equal(1, Progress.SelectedTank);
            Assert.Equal(100, Progress.GoldAmount);

            // leaving on a locked tank shows the saved selection again
            panel.ChangeTank(1);
            Click("UI/TankPreviewPanel/CloseButton");
            Assert.Equal("Medium Tank", panel.CharacteristicPanel.TankName.text);
        }

        [Fact]
        public void TimedTankUpgradeRaisesTheLevelWhenItEnds()
        {
            Click("UI/UpgradeButton");
            Click("UI/UpgradeDialog/UpgradeButton");
            Assert.Equal(1, Progress.GetTankLevel(0));
            // The first upgrade completes at once for 200 gold.
            Assert.Equal(800, Progress.GoldAmount);
            // health 110 now, 120 at the next level
            var health = Find<UpgradeDialog>().HealthItems;
            // The new-level bar runs ahead of the current one, showing the health gain.
            Assert.True(health.NewProgressSlider.value > health.CurrentProgressSlider.value);

            // Level 2 takes 60 s.
            Click("UI/UpgradeDialog/UpgradeButton");
            Assert.True(Progress.IsTankGrading());
            // Level 2 costs 500, taking gold from 800 to 300, and starts a timed upgrade.
            Assert.Equal(300, Progress.GoldAmount);
            Engine.Run(30f);
            // At 30 s the level is unchanged; after 61 s in all, the upgrade is done.
            Assert.Equal(1, Progress.GetTankLevel(0));
            Engine.Run(31f);
            Assert.False(Progress.IsTankGrading());
            Assert.Equal(2, Progress.GetTankLevel(0));
        }

        [Fact]
        public void SpeedingUpAnUpgradeCostsCrystalsByTheTimeLeft()
        {
            // Starting at level 1 makes the next upgrade the timed one to level 2.
            Progress.SetTankLevel(0, 1);
            Click("UI/UpgradeButton");
            Click("UI/UpgradeDialog/UpgradeButton");
            Engine.Run(1f);
            // With 59 s left, the speed-up costs 1 crystal.
            Assert.Equal(1, Progress.GetCostTankSpeedUp(0));

            // Speeding up finishes the upgrade at once for that crystal, taking crystals from 50
            // to 49.
            Click("UI/UpgradeDialog/SpeedUpButton");
            Assert.Equal(2, Progress.GetTankLevel(0));
            Assert.Equal(49, Progress.CrystalsAmount);
        }

        [Fact]
        public void BoosterUpgradeTakesItsPrice()
        {
            var dialog = Find<BoosterUpgradeDialog>();
            // Opens the dialog directly for the rocket definition, without a menu click.
            dialog.Show(BoostersLibrary.Instance.GetDefinitionByType(WeaponType.Rocket));
            Click("UI/BoosterUpgradeDialog/UpgradeButton");

            Assert.Equal(1, Progress.GetBoosterLevel(WeaponType.Rocket));
            // One rocket level costs 300 gold, and other boosters stay at level 0.
            Assert.Equal(700, Progress.GoldAmount);
            Assert.Equal(0, Progress.GetBoosterLevel(WeaponType.Mortar));
        }

        [Fact]
        public void EnergyIsRefilledForCrystalsByWhatIsMissing()
        {
            Progress.RemoveEnergy(4);
            Click("UI/TopPanel/AddEnergy");
            // Four missing units at 2 crystals each show a price of 8.
            Assert.Equal("8", Find<RefillEnergyDialog>().PriceText.text);

            Click("UI/RefillEnergyDialog/RefillButton");
            Assert.Equal(10, Progress.GetEnergy());
            // Energy is back to full, and crystals are 50 - 8 = 42.
            Assert.Equal(42, Progress.CrystalsAmount);
        }

        [Fact]
        public void EnergyComesBackOverTimeAndWhileTheGameIsClosed()
        {
            Progress.RemoveEnergy(3);
            // One unit comes back within 301 s, taking energy from 7 to 8.
            Engine.Run(301f);
            Assert.Equal(8, Progress.GetEnergy());

            // A save written 650 s ago: two more units and the countdown carried on.
            Engine.Broadcast("OnApplicationQuit");
            var data = JsonUtility.FromJson<ProgressData>(PlayerPrefs.GetString("progress"));
            // Backdates the logout by 650 s, so the next run counts that time as offline.
            data.LogOutTime = DateTime.Now.AddSeconds(-650).ToString();
            PlayerPrefs.SetString("progress", JsonUtility.ToJson(data));
            Restart(false);

            // Eight units plus the two earned offline reach the cap of 10.
            Assert.Equal(10, Progress.GetEnergy());
            Assert.True(Progress.EnergyIsMax());
        }

        [Fact]
        public void ExperienceRaisesTheLevelWithItsRewardsAndTheDialogShowsIt()
        {
            Progress.RemoveEnergy(5);
            // 350 experience lifts the level index to 2, adds 300 gold and refills energy from 5
            // to 10.
            Progress.AddExperience(350);
            Assert.Equal(2, Progress.GetPlayerLevel());
            Assert.Equal(1300, Progress.GoldAmount);
            Assert.Equal(10, Progress.GetEnergy());

            Restart();
            var dialog = Find<PlayerLevelUpDialog>();
            Assert.True(dialog.gameObject.activeSelf);
            // In the next run, the dialog shows level index 2 as "3", and the panel shows 350 of
            // 600 experience.
            Assert.Equal("3", dialog.NewLevel.text);
            Assert.Equal("350/600", Find<PlayerPanel>().Experience.text);

            Restart();
            // A third run does not show the dialog again.
            Assert.False(Find<PlayerLevelUpDialog>().gameObject.activeSelf);
        }

        [Fact]
        public void DraggingThePreviewTurnsItAndItSpinsOnTheDragsWay()
        {
            Transform preview = Find<TankPreview>().transform;
            float yaw = preview.rotation.eulerAngles.y;
            // Wraps the yaw change into -180 to 180. For example, a raw change of 350 gives (350 +
            // 540) % 360 - 180 = -10, a turn of 10 the other way.
            float Turned() => (preview.rotation.eulerAngles.y - yaw + 540f) % 360f - 180f;
            Engine.Run(0.5f);
            // Left alone for half a second, the preview spins towards negative yaw.
            Assert.True(Turned() < 0f);

            // leftwards from 100 to 0: factor 0.5 gives +50 degrees, then the spin goes that way
            var drag = Engine.Find("UI/PreviewDrag").GetComponent<TankDragPreview>();
            var end = new PointerEventData { position = new Vector2(0f, 0f) };
            // The baseline is reset before the drag, so only the drag's turn is measured.
            yaw = preview.rotation.eulerAngles.y;
            drag.OnBeginDrag(new PointerEventData { position = new Vector2(100f, 0f) });
            drag.OnDrag(end);
            // Assert.Equal with precision 2 compares to two decimal places.
            Assert.Equal(50f, Turned(), 2);

            drag.OnEndDrag(end);
            // Reset again, so the check measures only the spin after the drag ends.
            yaw = preview.rotation.eulerAngles.y;
            Engine.Run(0.5f);
            Assert.True(Turned() > 0f);
        }

        [Fact]
        public void CrystalPricesFollowTheCurrencyRate()
        {
            // 150 gold at 100 per crystal, rounded up, is 2 crystals. A price already in crystals
            // needs no conversion, so its crystal price is null.
            Assert.Equal(2, Progress.GetPriceInCrystals(PriceCurrency.Gold, 150));
            Assert.Null(Progress.GetPriceInCrystals(PriceCurrency.Crystals, 10));

            // Converting buys the 150 gold for those 2 crystals, leaving 1150 gold and 48
            // crystals.
            Progress.ConvertToCrystals(PriceCurrency.Gold, 150);
            Assert.Equal(1150, Progress.GoldAmount);
            Assert.Equal(48, Progress.CrystalsAmount);
        }
    }
}
