/*
 * Drives the shop dialog, the in-app tank products and the free energy ad from the test side, then
 * checks Progress and PlayerPrefs after each purchase. A paid purchase through UnityPurchasing
 * awards nothing unless ApproveNextPurchaseForTests was called just before it, so several tests
 * buy once unpaid and once approved. The outcome of a rewarded ad comes from the TANKS_AD_RESULT
 * environment variable.
 */
using System;
using System.Linq;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Shop;
using TanksMP;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shop, the tank products and the rewarded ad, through the store and ads stand-ins.
    /// </summary>
    public class StoreTests : GameTest
    {
        private static T Row<T>(Func<T, bool> match) where T : Component
        {
            // Without the includeInactive flag, only active components are searched. First throws
            // if none matches.
            return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).First(match);
        }

        [Fact]
        public void GoldIsBoughtWithCrystalsOnlyWhenThereAreEnough()
        {
            var shop = Find<ShopDialog>();
            shop.Show(ShopCategory.Gold);
            var gold = Row<ShopGoldItem>(i => i.gameObject.activeInHierarchy);

            // gold_small: 500 gold for 10 crystals.
            Progress.RemoveCrystals(45, true);
            // With 5 of the 10 crystals needed, the buy changes no balance and the shop switches
            // to its crystals section.
            gold.Buy();
            Assert.Equal(1000, Progress.GoldAmount);
            Assert.Equal(5, Progress.CrystalsAmount);
            Assert.True(Engine.Find("UI/ShopDialog/ItemCrystalsParent").activeSelf);
            Assert.False(Engine.Find("UI/ShopDialog/ItemGoldParent").activeSelf);

            Progress.AddCrystals(5, true);
            // Ten crystals are now enough: 500 gold is added and all 10 crystals are spent.
            gold.Buy();
            Assert.Equal(1500, Progress.GoldAmount);
            Assert.Equal(0, Progress.CrystalsAmount);
        }

        [Fact]
        public void UnpaidPackAwardsNothingAndAPaidOneAwardsEveryReward()
        {
            Find<ShopDialog>().Show(ShopCategory.Offers);
            var offer = Find<ShopOfferItem>();

            // Without an approved payment, the offer only opens a message.
            offer.Buy();
            Assert.Equal(50, Progress.CrystalsAmount);
            Assert.False(Progress.StarterPackIsBouth());
            Assert.True(Engine.Find("UI/MessageDialog").activeSelf);

            UnityPurchasing.ApproveNextPurchaseForTests();
            offer.Buy();
            // The paid pack adds 100 crystals, 1000 gold and rocket and mortar boosters. It also
            // marks the starter pack as bought and hides its button.
            Assert.Equal(150, Progress.CrystalsAmount);
            Assert.Equal(2000, Progress.GoldAmount);
            Assert.Equal(30, Progress.GetAmountBooster(WeaponType.Rocket));
            Assert.Equal(25, Progress.GetAmountBooster(WeaponType.Mortar));
            Assert.True(Progress.StarterPackIsBouth());
            Assert.False(Find<StarterPackButton>().gameObject.activeSelf);
        }

        [Fact]
        public void CrystalPackIsListedWithItsStorePrice()
        {
            Find<ShopDialog>().Show(ShopCategory.Crystals);
            var pack = Row<ShopItem>(i => i.gameObject.activeInHierarchy);
            // There are three active crystal rows. The approved buy of the first adds 50 crystals,
            // taking the total from 50 to 100.
            Assert.Equal(3, Engine.Roots.SelectMany(r => r.GetComponentsInChildren<ShopItem>()).Count());

            UnityPurchasing.ApproveNextPurchaseForTests();
            pack.Buy();
            Assert.Equal(100, Progress.CrystalsAmount);
        }

        [Fact]
        public void TankProductIsOwnedOnlyAfterAPaidPurchase()
        {
            var product = Engine.Find("UI/TankProducts/tank_medium").GetComponent<IAPProduct>();
            product.Purchase();
            Assert.True(product.buyButton.activeSelf);
            // Ownership is saved under the encrypted product id, and an unpaid purchase writes no
            // key.
            Assert.False(PlayerPrefs.HasKey(Encryptor.Encrypt("tank_medium")));

            UnityPurchasing.ApproveNextPurchaseForTests();
            product.Purchase();
            Assert.False(product.buyButton.activeSelf);
            Assert.True(product.sold.activeSelf);

            Restart();
            // After Restart the medium tank still shows as owned, while the heavy tank still
            // offers its buy button.
            Assert.False(Engine.Find("UI/TankProducts/tank_medium").GetComponent<IAPProduct>().buyButton.activeSelf);
            Assert.True(Engine.Find("UI/TankProducts/tank_heavy").GetComponent<IAPProduct>().buyButton.activeSelf);
        }

        [Theory]
        [InlineData("Finished", 9)]
        [InlineData("Skipped", 7)]
        public void OnlyAWatchedAdGivesEnergy(string result, int energy)
        {
            // Sets the ad outcome for this case. The finally block clears it, so later tests see
            // no outcome set.
            Environment.SetEnvironmentVariable("TANKS_AD_RESULT", result);
            try
            {
                Progress.RemoveEnergy(3);
                Find<RefillEnergyDialog>().Show();
                Engine.Step();
                Click("UI/RefillEnergyDialog/FreeButton");
                // From 7, a finished ad gives 2 units to reach 9, and a skipped one gives none.
                Assert.Equal(energy, Progress.GetEnergy());
            }
            finally
            {
                Environment.SetEnvironmentVariable("TANKS_AD_RESULT", null);
            }
        }
    }
}
