/*
 * Checks the options panel. The sound button toggles soundsEnabled, sets AudioListener.volume to 0
 * or 1, and shows its "off" child when muted. The shadow button is clicked from inside the prefs
 * callback, where the menu's Options panel is still reachable, and the level's light then has no
 * shadows instead of hard ones. The panel opens and closes through its Animator's "visible" bool,
 * from the menu and from the game-over panel's right button.
 */
using Calretro.Example;
using Calretro.Game.Preferences;
using Calretro.Game.UI;
using Calretro.Game.UI.MenuMain.Start;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class OptionsTests : EngineTest
    {
        static Transform Options(string path)
        {
            // Paths are appended to "Options", so an empty string returns the panel itself.
            return MenuTransitions.instance.transform.FindChild("Options" + path);
        }

        [Fact]
        public void SoundButtonFlipsListener()
        {
            Playing.Menu();
            var sound = Options("/Sound");
            Scenes.Click(sound.gameObject);
            Assert.False(PreferencesManager.instance.soundsEnabled);
            Assert.Equal(0f, AudioListener.volume);
            Assert.True(sound.FindChild("off").gameObject.activeSelf);

            Scenes.Click(sound.gameObject);
            Assert.True(PreferencesManager.instance.soundsEnabled);
            Assert.Equal(1f, AudioListener.volume);
        }

        [Theory]
        [InlineData(false, LightShadows.Hard)]
        [InlineData(true, LightShadows.None)]
        public void ShadowButtonSetsLevelLight(bool click, LightShadows shadows)
        {
            Playing.Level(prefs: p =>
            {
                if (click)
                    Scenes.Click(Options("/Shadow").gameObject);
                // Without a click isShadowLight stays set; one click clears it and shows the "off"
                // child.
                Assert.Equal(!click, p.isShadowLight);
                Assert.Equal(click, Options("/Shadow/off").gameObject.activeSelf);
            });
            // Reads the first Light found in the loaded level, assumed to be the one the shadow
            // setting applies to.
            Assert.Equal(shadows, Object.FindObjectOfType<Light>().shadows);
        }

        [Fact]
        public void PanelFromMenuAndGameOver()
        {
            Playing.Menu();
            var anim = Options("").GetComponent<Animator>();
            Scenes.Click(GameObject.Find("b_options"));
            Assert.True(anim.GetBool("visible"));
            Scenes.Click(Options("/b_close").gameObject);
            Assert.False(anim.GetBool("visible"));

            Application.LoadLevel(Scenes.LEVEL_DESERT);
            EngineHost.Tick(2);
            Calretro.Game.Car.Car.instance.OnTriggerKill();
            var over = UIMain.instance.transform.FindChild("GameOver").gameObject;
            Assert.True(EngineHost.RunUntil(() => over.activeSelf, 2f));
            Scenes.Click(over, "B_Right");
            // In a level, the right game-over button opens the Options panel under UIMain, not the
            // menu's.
            Assert.True(UIMain.instance.transform.FindChild("Options").GetComponent<Animator>().GetBool("visible"));
        }
    }
}
