/*
 * Checks that the "file" audio driver renders the synth into a WAV. It works in a fresh temp
 * folder because the driver writes fluidsynth.wav into the current directory. The driver runs 0.3
 * s of silence before middle C starts, and the test then compares the loudness of the file's last
 * and first tenth of a second.
 */
using System;
using System.IO;
using System.Threading;
using FluidSynthWrapper;
using Xunit;
using static FluidSynthWrapper.Tests.Sound;

namespace FluidSynthWrapper.Tests
{
    public class AudioDriverTests
    {
        [Fact]
        public void FileDriverPlaysTheSynthIntoAWav()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(folder);
            try
            {
                using (var settings = new Settings())
                using (var synth = new Synthesizer(settings))
                {
                    settings.AudioDriver = "file";
                    synth.SFontLoad(SoundFont);
                    using (new AudioDriver(settings, synth))
                    {
                        Thread.Sleep(300);
                        synth.NoteOn(0, 60, 100);
                        Thread.Sleep(500);
                    }
                }

                byte[] wav = File.ReadAllBytes(Path.Combine(folder, "fluidsynth.wav"));
                var samples = new short[(wav.Length - 44) / 2];
                // Skips the 44-byte canonical WAV header and reads the rest as 16-bit samples.
                Buffer.BlockCopy(wav, 44, samples, 0, samples.Length * 2);
                // 44100 / 10 = 4410 frames, times 2 interleaved channels, gives 8820 samples.
                int tenth = Rate / 10 * 2;
                AssertLouder(Level(samples[^tenth..]), Level(samples[..tenth]));
            }
            finally
            {
                // Restores the previous directory first, since the folder being deleted is still
                // the current one.
                Directory.SetCurrentDirectory(previous);
                Directory.Delete(folder, true);
            }
        }
    }
}
