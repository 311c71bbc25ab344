/*
 * A theory run with knifeAttach 1 and 0: a zombie placed 4.2 ahead of the car is cut only when the
 * knife is equipped. A cut shows as a cutDoll clone, the destroyed zombie, a Hits text of "1" and
 * one coin credited after a further 0.5 s. Without the knife, all of these stay at zero.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Calretro.Game.Tests
{
    public class KnifeTests : EngineTest
    {
        [Theory]
        [InlineData(1, true)]
        [InlineData(0, false)]
        public void EquippedKnifeCutsAZombieItTouches(int knife, bool cuts)
        {
            var car = Playing.Level(prefs: p => p.knifeAttach = knife);
            Assert.Equal(cuts, car.transform.FindChild("knifes/knife").gameObject.activeSelf);

            var zombie = ZombieTests.Put(car, 4.2f);
            EngineHost.Run(0.2f);
            Assert.Equal(cuts, GameObject.Find("cutDoll(Clone)") != null);
            Assert.Equal(cuts, !zombie);
            Assert.Equal(cuts ? "1" : "0", UIMain.instance.transform.FindChild("Hits").GetComponent<Text>().text);
            EngineHost.Run(0.5f);
            Assert.Equal(cuts ? 1 : 0, PreferencesManager.instance.coinsCount);
        }
    }
}
