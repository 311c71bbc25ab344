/*
 * Runs the example program end to end in a temporary working folder, with the console captured.
 * Program.Main is given the desert level and 10. The test then checks the exit code, the lines it
 * printed and the best count saved in PreferencesManager, and that the main menu is loaded at the
 * end.
 */
using System;
using System.IO;
using Calretro.Example;
using Calretro.Game.Preferences;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class ExampleTests : EngineTest
    {
        [Fact]
        public void ExamplePlaysFromTheFirstSceneToTheGameOverSave()
        {
            var output = new StringWriter();
            var console = Console.Out;
            var folder = Directory.GetCurrentDirectory();
            // a folder of its own: no saved preferences before, no file left after
            var temp = Directory.CreateTempSubdirectory().FullName;
            Directory.SetCurrentDirectory(temp);
            Console.SetOut(output);
            int code;
            try
            {
                // The arguments are the level to play and 10.
                code = Program.Main(new[] { Scenes.LEVEL_DESERT, "10" });
            }
            finally
            {
                // The finally puts back the console and the folder and deletes the temporary
                // folder even if Main throws.
                Console.SetOut(console);
                Directory.SetCurrentDirectory(folder);
                Directory.Delete(temp, true);
            }
            var text = output.ToString();
            var prefs = PreferencesManager.instance;
            int best = prefs.GetBestCountInLevel(Scenes.LEVEL_DESERT);

            Assert.Equal(0, code);
            Assert.Contains("scene: " + Scenes.LEVEL_DESERT, text);
            Assert.Contains("game-over view shown: True", text);
            // The printed best must match the stored one, followed by a space.
            Assert.Contains("best saved for " + Scenes.LEVEL_DESERT + ": " + best + " ", text);
            Assert.True(best > 0);
            // The saved best equals the preferences' allHitCount.
            Assert.Equal(best, prefs.allHitCount);
            Assert.Equal(Scenes.MENU_MAIN, Application.loadedLevelName);
        }
    }
}
