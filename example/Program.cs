/*
 * Plays a MIDI file through a SoundFont for a set number of seconds. It builds settings, then a
 * synthesizer with the SoundFont loaded, then a player for the file and an audio driver that
 * renders the synthesizer. It starts the player, sleeps, and then disposes all four objects in the
 * reverse order of their creation.
 */
using System;
using System.Globalization;
using System.Threading;
using FluidSynthWrapper;

namespace FluidSynthWrapper.Example
{
    /// <summary>
    /// Plays a MIDI file with a SoundFont through an audio driver for a number of seconds.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example <soundfont> <midi file> <seconds> [audio driver]");
                return 1;
            }

            var settings = new Settings();
            if (args.Length > 3)
            {
                settings.AudioDriver = args[3];
            }
            var synth = new Synthesizer(settings);
            synth.SFontLoad(args[0]);
            var player = new Player(synth, args[1]);
            var driver = new AudioDriver(settings, synth);
            player.Play();
            // Invariant culture makes "2.5" mean two and a half seconds under any locale; text
            // that is not a number throws here.
            Thread.Sleep(TimeSpan.FromSeconds(double.Parse(args[2], CultureInfo.InvariantCulture)));

            driver.Dispose();
            player.Dispose();
            synth.Dispose();
            settings.Dispose();
            return 0;
        }
    }
}
