using System;
using System.Linq;
using FluidSynthWrapper;
using Xunit;

// The audio driver test changes the current folder, which every test shares.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FluidSynthWrapper.Tests
{
    /// <summary>
    /// Helpers shared by the tests: the Debian SoundFont, and how loud rendered samples are.
    /// </summary>
    internal static class Sound
    {
        public const string SoundFont = "/usr/share/sounds/sf2/TimGM6mb.sf2";
        public const int Rate = 44100;

        public static double Level(short[] samples)
        {
            return samples.Average(s => Math.Abs((double)s));
        }

        /// <summary>
        /// Renders the given seconds of a synth as FillBuffer does and tells how loud they are.
        /// </summary>
        public static double Render(Synthesizer synth, double seconds)
        {
            return Level(synth.FillBuffer((int)(Rate * seconds)));
        }

        public static void AssertLouder(double loud, double quiet)
        {
            Assert.True(loud > 10 * quiet, $"{loud} is not well above {quiet}");
        }
    }
}
