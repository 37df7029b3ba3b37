/*
 * Exercises the synthesizer end to end: settings, SoundFont loading, notes, channel messages and
 * the gain, interpolation and reverb parameters. RenderNote builds a fresh synth for each call and
 * renders middle C after a setup step, so whole sample buffers can be compared. Loudness checks
 * use the shared Render, Level and AssertLouder helpers, where louder means more than ten times
 * the other level.
 */
using System;
using FluidSynthWrapper;
using Xunit;
using static FluidSynthWrapper.Tests.Sound;

namespace FluidSynthWrapper.Tests
{
    public class SynthesizerTests
    {
        /// <summary>
        /// Makes a synth with the SoundFont, runs setup on it, then renders half a second of
        /// middle C. Two synths that are set up alike render the same samples.
        /// </summary>
        private static short[] RenderNote(Action<Synthesizer, int> setup)
        {
            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            // The id lets setups address this SoundFont explicitly.
            int id = synth.SFontLoad(SoundFont);
            setup(synth, id);
            synth.NoteOn(0, 60, 100);
            return synth.FillBuffer(Rate / 2);
        }

        [Fact]
        public void SettingsReadDefaultsAndReachTheSynth()
        {
            using var settings = new Settings();
            Assert.True(settings.SynthReverbActive);
            Assert.True(settings.SynthChorusActive);
            Assert.False(settings.SynthLadspaActive);
            Assert.False(settings.SynthVerbose);
            Assert.False(settings.SynthDump);

            settings.SynthGain = 0.5;
            using var synth = new Synthesizer(settings);
            Assert.Equal(0.5f, synth.Gain);
        }

        [Fact]
        public void SoundFontsLoadCountAndUnload()
        {
            // The test assembly serves as a file that is certainly not a SoundFont.
            string other = typeof(SynthesizerTests).Assembly.Location;
            Assert.True(Synthesizer.IsSoundFont(SoundFont));
            Assert.False(Synthesizer.IsSoundFont(other));

            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            int id = synth.SFontLoad(SoundFont);
            Assert.True(id > 0);
            Assert.Equal(1, synth.SoundFontCount);
            // Unloading with preset reset leaves no SoundFont, so the count drops back to 0.
            synth.SFontUnload((uint)id, true);
            Assert.Equal(0, synth.SoundFontCount);

            var error = Assert.Throws<Exception>(() => synth.SFontLoad(other));
            Assert.Equal("Not a valid soundfont filename.", error.Message);
        }

        [Fact]
        public void NotesSoundAndDieAwayAfterNoteOffAndReset()
        {
            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            synth.SFontLoad(SoundFont);

            // 441 frames come back as 882 interleaved stereo samples, rendered before any note as
            // a silent baseline.
            short[] quiet = synth.FillBuffer(441);
            Assert.Equal(882, quiet.Length);
            synth.NoteOn(0, 60, 100);
            double loud = Render(synth, 0.1);
            AssertLouder(loud, Level(quiet));

            synth.NoteOff(0, 60);
            // The second of rendering lets the release tail die away before the level is measured.
            Render(synth, 1);
            AssertLouder(loud, Render(synth, 0.1));

            synth.NoteOn(0, 60, 100);
            AssertLouder(Render(synth, 0.1), Level(quiet));
            // Reset must silence the sounding note without a note off.
            synth.Reset();
            Render(synth, 1);
            AssertLouder(loud, Render(synth, 0.1));
        }

        [Fact]
        public void ChannelControlChangesWhatIsRendered()
        {
            short[] plain = RenderNote((s, id) => { });
            Assert.Equal(plain, RenderNote((s, id) => { }));

            short[] violin = RenderNote((s, id) => s.ProgChange(0, 40));
            Assert.NotEqual(plain, violin);
            // Naming bank 0 and the loaded SoundFont id explicitly must give the same sound as the
            // plain program change.
            Assert.Equal(violin, RenderNote((s, id) => s.ProgChange(0, 40, 0, id)));

            Assert.NotEqual(plain, RenderNote((s, id) =>
            {
                s.SelectSoundFont(0, id);
                // Bank 128 is the SoundFont percussion bank, and the program reset applies the
                // selection.
                s.BankSelect(0, 128);
                s.ProgReset();
            }));
            Assert.NotEqual(plain, RenderNote((s, id) => s.PitchBend(0, 16383)));
            // Controller 7 at 0 zeroes channel volume, so the plain render must be far louder.
            AssertLouder(Level(plain), Level(RenderNote((s, id) => s.ControllerChange(0, 7, 0))));
        }

        [Fact]
        public void SynthParametersChangeOnlyTheirOwnValue()
        {
            short[] plain = RenderNote((s, id) => { });
            AssertLouder(Level(plain), Level(RenderNote((s, id) => s.Gain = 0)));
            // Turning interpolation off changes the samples without silencing them.
            Assert.NotEqual(plain, RenderNote((s, id) => s.InterpolationMethod = InterpolationMethod.None));

            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            var reverb = new (Func<double> Get, Action<double> Set)[]
            {
                (() => synth.ReverbRoomSize, v => synth.ReverbRoomSize = v),
                (() => synth.ReverbDamp, v => synth.ReverbDamp = v),
                (() => synth.ReverbWidth, v => synth.ReverbWidth = v),
                (() => synth.ReverbLevel, v => synth.ReverbLevel = v),
            };
            for (int i = 0; i < reverb.Length; i++)
            {
                double[] before = Array.ConvertAll(reverb, p => p.Get());
                // Each parameter gets a distinct value (0.35, 0.45, 0.55, 0.65) that differs from
                // the others already set.
                double value = 0.35 + 0.1 * i;
                reverb[i].Set(value);
                for (int j = 0; j < reverb.Length; j++)
                {
                    // Setting one reverb value must leave the other three as they were read
                    // before, to 5 decimal places.
                    Assert.Equal(i == j ? value : before[j], reverb[j].Get(), 5);
                }
            }
        }
    }
}
