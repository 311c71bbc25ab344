/*
 * Tests the core helpers without a scene where it can. States runs state methods as enumerators,
 * and this class's First and Second log their runs in ran. LayersManager builds a layer mask from
 * names. PreferencesManager handles the ammo bonus and the heatsink unlock.
 */
using System.Collections.Generic;
using System.IO;
using Calretro.Game.Preferences;
using Calretro.Game.UI.MenuMain.Shop;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class CoreTests : EngineTest
    {
        States states;
        string ran = "";

        /// <summary>
        /// First records its run, makes Second the next state, then yields true.
        /// </summary>
        IEnumerator<bool> First()
        {
            ran += "1";
            states.SetState(Second);
            yield return true;
        }

        IEnumerator<bool> Second()
        {
            ran += "2";
            yield return false;
        }

        [Fact]
        public void StatesSwitchWhenStateEnds()
        {
            states = new States(First);
            states.Update();
            // A States compares equal to the delegate of its current state method.
            Assert.True(states == new States.StateMethod(First));
            Assert.False(states == new States.StateMethod(Second));

            // By the second Update First has run and its SetState has made Second current; Second
            // itself only runs on a later Update.
            states.Update();
            Assert.True(states == new States.StateMethod(Second));
            Assert.Equal("1", ran);

            states.Update();
            states.Update();
            Assert.Equal("12", ran);
            // Once Second yields false, the States no longer equals Second.
            Assert.False(states == new States.StateMethod(Second));
        }

        [Fact]
        public void MarkersAndStorageClearOnRead()
        {
            var s = new States(Second);
            s.SetMarkerBool("kill", true);
            // Reading a marker clears it, so a second read gives false; storage read twice gives
            // null the second time.
            Assert.True(s.GetMarkerBoolAndClean("kill"));
            Assert.False(s.GetMarkerBoolAndClean("kill"));

            s.SetStorage("hit", "bullet");
            Assert.Equal("bullet", s.GetStorageAndClean("hit"));
            Assert.Null(s.GetStorageAndClean("hit"));
        }

        [Fact]
        public void LayerMaskSkipsUnknownNames()
        {
            var log = new StringWriter();
            // Console.Error is swapped for a writer to catch the warning and is put back before
            // the asserts.
            var error = System.Console.Error;
            System.Console.SetError(log);
            int mask = LayersManager.GetLayerMask(new[] { "Default", "enemy", "Enemy" });
            System.Console.SetError(error);
            // "Default" is bit 0 (1) and "Enemy" is layer 8 here (256); the lowercase "enemy"
            // matches no layer, adds nothing, and is reported in brackets.
            Assert.Equal(1 | 256, mask);
            Assert.Contains("[enemy]", log.ToString());
        }

        [Fact]
        public void AmmoBonusAddsHeatsinkChargedOnce()
        {
            Playing.Menu();
            var prefs = PreferencesManager.instance;
            // Setting iIncluded adds to it, so two sets of 0.25 give 0.5.
            prefs.iIncluded = 0.25f;
            prefs.iIncluded = 0.25f;
            Assert.Equal(0.5f, prefs.iIncluded);

            var heatsink = Object.FindObjectOfType<UIItemHeadsink>();
            prefs.coinsCount = 200;
            Assert.False(prefs.isUnlockHeadsink);
            // Unlocking twice charges the price only once: 200 - price coins remain.
            prefs.UnlockHeatsink(heatsink);
            prefs.UnlockHeatsink(heatsink);
            Assert.True(prefs.isUnlockHeadsink);
            Assert.Equal(200 - heatsink.price, prefs.coinsCount);
        }
    }
}
