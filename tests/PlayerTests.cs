using System;
using System.IO;
using FluidSynthWrapper;
using Xunit;
using static FluidSynthWrapper.Tests.Sound;

namespace FluidSynthWrapper.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// A MIDI file of one track, 480 ticks a quarter note, whose middle C starts after one
        /// quarter note (half a second at the default 120 beats a minute) and lasts another.
        /// </summary>
        private static readonly byte[] Midi =
        {
            (byte)'M', (byte)'T', (byte)'h', (byte)'d', 0, 0, 0, 6, 0, 0, 0, 1, 0x01, 0xE0,
            (byte)'M', (byte)'T', (byte)'r', (byte)'k', 0, 0, 0, 14,
            0x83, 0x60, 0x90, 60, 100,
            0x83, 0x60, 0x80, 60, 0,
            0x00, 0xFF, 0x2F, 0x00,
        };

        /// <summary>
        /// Plays the file, runs act a tenth of a second in, and tells how loud the rest of the
        /// first 1.2 seconds and the 1.4 seconds after them are.
        /// </summary>
        private static (double Early, double Late) Play(Action<Player> act)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, Midi);
            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            synth.SFontLoad(SoundFont);
            using var player = new Player(synth, path);
            player.Play();
            Render(synth, 0.1);
            act(player);
            var levels = (Render(synth, 1.1), Render(synth, 1.4));
            File.Delete(path);
            return levels;
        }

        [Fact]
        public void PlaysAtItsTempoUntilStopped()
        {
            var plain = Play(p => { });
            var slow = Play(p => p.Tempo = 2000000);
            var stopped = Play(p => p.Stop());

            AssertLouder(plain.Early, slow.Early);
            AssertLouder(slow.Late, slow.Early);
            AssertLouder(plain.Early, stopped.Early + stopped.Late);
        }

        [Fact]
        public void RefusesAFileThatIsNotMidi()
        {
            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            var error = Assert.Throws<Exception>(() => new Player(synth, SoundFont));
            Assert.Equal("Not a valid MIDI file.", error.Message);
        }
    }
}
