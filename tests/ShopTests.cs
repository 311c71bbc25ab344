/*
 * Checks the shop screen. Item finds an entry by kind and number under Shop/Items, and Shown reads
 * whether a named child is active. Starting with 100 coins, buying gun 1 costs 50 and swaps its
 * buy button for got_it, the attach button and the buy animation. Afterwards some kinds hide their
 * buy buttons while Knives and Ammo keep theirs. Ammo and heatsink purchases set their bonuses and
 * together spend all 100 coins, and attaching keeps one item per kind.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.UI.MenuMain.Shop;
using Calretro.Game.UI.MenuMain.Start;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class ShopTests : EngineTest
    {
        public static Transform Item(string kind, string number = "1")
        {
            // Item numbers are child names under List, so "1" is the first entry by name rather
            // than by index.
            return MenuTransitions.instance.transform.FindChild("Shop/Items/" + kind + "/List/" + number);
        }

        public static bool Shown(Transform item, string child)
        {
            return item.FindChild(child).gameObject.activeSelf;
        }

        [Fact]
        public void PurchaseIsChargedOwnedAndOtherBuyButtonsFollowTheCoins()
        {
            PlayerPrefs.SetInt("pref_coins_count", 100);
            Playing.Menu();
            Scenes.Click(MenuTransitions.instance.gameObject, "Menu_Start/b_shop");
            Assert.True(MenuTransitions.instance.transform.FindChild("Shop").GetComponent<Animator>().GetBool("visible"));
            var gun = Item("Guns");
            Assert.True(Shown(gun, "b_buy"));
            Assert.False(Shown(gun, "b_attach"));

            Scenes.Click(gun.gameObject, "b_buy");
            Assert.Equal(50, PreferencesManager.instance.coinsCount);
            Assert.False(Shown(gun, "b_buy"));
            Assert.True(Shown(gun, "got_it"));
            Assert.True(Shown(gun, "b_attach"));
            Assert.True(Shown(gun, "buy_anim"));
            // With 50 coins left, Rear, HandBrake and Heatsink show no buy button. Per the test
            // name, those buttons follow the remaining coins.
            foreach (var kind in new[] { "Rear", "HandBrake", "Heatsink" })
                Assert.False(Shown(Item(kind), "b_buy"));
            foreach (var kind in new[] { "Knives", "Ammo" })
                Assert.True(Shown(Item(kind), "b_buy"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AmmoAndHeatsinkPurchasesSetTheirBonus()
        {
            PlayerPrefs.SetInt("pref_coins_count", 100);
            Playing.Menu();
            Scenes.Click(Item("Ammo").gameObject, "b_buy");
            Scenes.Click(Item("Heatsink").gameObject, "b_buy");
            var prefs = PreferencesManager.instance;
            // The two purchases set iIncluded to 0.25 and Heatsink to 0.5 and leave 0 coins from
            // the starting 100.
            Assert.Equal(0.25f, prefs.iIncluded);
            Assert.Equal(0.5f, prefs.Heatsink);
            Assert.True(Shown(Item("Ammo"), "got_it") && Shown(Item("Heatsink"), "got_it"));
            Assert.Equal(0, prefs.coinsCount);
        }

        [Fact]
        public void OneEquippedItemPerKind()
        {
            // Setting these prefs to 1 marks gun 1, gun 2 and knife 1 as owned, so their attach
            // buttons work without a purchase.
            foreach (var key in new[] { "UIGun1", "UIGun2", "UIKnife1" })
                PlayerPrefs.SetInt(key, 1);
            Playing.Menu();
            var gun1 = Item("Guns");
            var gun2 = Item("Guns", "2");
            var prefs = PreferencesManager.instance;

            Scenes.Click(gun1.gameObject, "b_attach");
            Scenes.Click(Item("Knives").gameObject, "b_attach");
            Assert.Equal(1, prefs.gAttach);
            // Attaching gun 2 replaces gun 1 and moves t_mounted to it. The knife stays attached
            // at 1, so each kind keeps its own slot.
            Scenes.Click(gun2.gameObject, "b_attach");
            Assert.Equal(2, prefs.gAttach);
            Assert.False(Shown(gun1, "t_mounted"));
            Assert.True(Shown(gun2, "t_mounted"));
            Assert.Equal(1, prefs.knifeAttach);
            Assert.True(Shown(Item("Knives"), "t_mounted"));

            // Clicking attach on the gun already mounted unmounts it, setting gAttach to 0.
            Scenes.Click(gun2.gameObject, "b_attach");
            Assert.Equal(0, prefs.gAttach);
            Assert.False(Shown(gun2, "t_mounted"));
        }
    }
}
