/*
 * Tests that coins gate shop items and levels. Coins are seeded in PlayerPrefs before the menu
 * loads, then clicks are made through the real UI. The checks read the coin count back from
 * PreferencesManager, along with which child views show.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.UI.MenuMain.Shop;
using Calretro.Game.UI.MenuMain.Start;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class CoinsTests : EngineTest
    {
        [Fact]
        public void ItemCostingMoreThanTheCoinsIsRefusedAndAtItsPriceIsCharged()
        {
            const int price = 80;
            // One coin short of the 80 price: the buy button is hidden and a click on it charges
            // nothing.
            PlayerPrefs.SetInt("pref_coins_count", price - 1);
            Playing.Menu();
            var item = ShopTests.Item("Rear");
            Assert.False(ShopTests.Shown(item, "b_buy"));
            Scenes.Click(item.gameObject, "b_buy");
            Assert.Equal(price - 1, PreferencesManager.instance.coinsCount);

            PreferencesManager.instance.coinsCount = price;
            // Called by hand after coinsCount is set, so the shop checks again which items can be
            // bought.
            MenuTransitions.instance.GetComponentInChildren<UIShop>().OnCheckAll();
            Assert.True(ShopTests.Shown(item, "b_buy"));
            Scenes.Click(item.gameObject, "b_buy");
            // Buying at exactly the price leaves 80 - 80 = 0 coins and shows the item as got.
            Assert.Equal(0, PreferencesManager.instance.coinsCount);
            Assert.True(ShopTests.Shown(item, "got_it"));
        }

        [Fact]
        public void LevelCostingMoreThanTheCoinsStaysLocked()
        {
            // One coin short of the port level's cost: a click leaves the main menu loaded, the
            // lock showing and the coins untouched.
            PlayerPrefs.SetInt("pref_coins_count", Scenes.LevelCost(Scenes.LEVEL_PORT) - 1);
            Playing.Menu();
            var button = MenuTests.LevelButton(Scenes.LEVEL_PORT);
            Scenes.Click(button);
            EngineHost.Run(2f);
            Assert.Equal(Scenes.MENU_MAIN, Application.loadedLevelName);
            Assert.True(button.transform.FindChild("lock").gameObject.activeSelf);
            Assert.Equal(Scenes.LevelCost(Scenes.LEVEL_PORT) - 1, PreferencesManager.instance.coinsCount);
        }
    }
}
