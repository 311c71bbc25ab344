/*
 * Checks SoundMusicManager's fades. After build its source plays at 0.8. OnVolumeDown reaches 0.2
 * to 0.6 at 0.5 s and is silent and stopped by 1.3 s. OnVolumeUp restarts it and climbs to 0.75 to
 * 0.8 over the same time. OnVolumeDownAndDestroy destroys it, and when the menu reloads, the new
 * manager becomes the instance and plays while the old one fades and is destroyed.
 */
using Calretro.Example;
using UnityEngine;
using Xunit;

namespace Calretro.Game.Tests
{
    public class MusicTests : EngineTest
    {
        [Fact]
        public void FadesDownAndUp()
        {
            SoundMusicManager music = null;
            EngineHost.Build(() => music = Scenes.Music());
            var audio = music.GetComponent<AudioSource>();
            // Two ticks let the manager start playing before its volume is read.
            EngineHost.Tick(2);
            Assert.True(audio.isPlaying);
            Assert.Equal(0.8f, audio.volume);

            music.OnVolumeDown();
            EngineHost.Run(0.5f);
            Assert.InRange(audio.volume, 0.2f, 0.6f);
            EngineHost.Run(0.8f);
            // By 1.3 s the fade-down has stopped the source, not just muted it, and OnVolumeUp
            // must start it again.
            Assert.False(audio.isPlaying);
            Assert.InRange(audio.volume, 0f, 0.05f);

            music.OnVolumeUp();
            EngineHost.Run(0.5f);
            Assert.True(audio.isPlaying);
            Assert.InRange(audio.volume, 0.2f, 0.6f);
            EngineHost.Run(0.8f);
            Assert.InRange(audio.volume, 0.75f, 0.8f);
        }

        [Fact]
        public void DestroyedWhenAskedAfterFadingDown()
        {
            SoundMusicManager music = null;
            EngineHost.Build(() => music = Scenes.Music());
            EngineHost.Tick(2);
            music.OnVolumeDown();
            EngineHost.Run(1.5f);
            music.OnVolumeDownAndDestroy();
            EngineHost.Tick(3);
            // Destroyed Unity objects compare equal to null through the overloaded ==, which
            // Assert.Null on the held reference would not detect.
            Assert.True(music == null);
        }

        [Fact]
        public void NextManagerTakesOver()
        {
            Playing.Menu();
            var first = SoundMusicManager.instance;
            var audio = first.GetComponent<AudioSource>();
            // Exactly one manager exists in the menu before the reload, so the one created after
            // it must be a new object.
            Assert.Single(Object.FindObjectsOfType<SoundMusicManager>());

            first.OnVolumeDownAndDestroy();
            Application.LoadLevel(Scenes.MENU_MAIN);
            EngineHost.Tick(2);
            var next = SoundMusicManager.instance;
            Assert.NotSame(first, next);

            EngineHost.Run(0.5f);
            // The old source is still audible mid-fade at 0.2 to 0.7 while the new one already
            // plays, so the two overlap during the handover.
            Assert.InRange(audio.volume, 0.2f, 0.7f);
            Assert.True(next.GetComponent<AudioSource>().isPlaying);
            EngineHost.Run(0.8f);
            Assert.True(first == null);
            Assert.Same(next, SoundMusicManager.instance);
        }
    }
}
