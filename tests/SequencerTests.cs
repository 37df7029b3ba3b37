/*
 * Drives a synth through a sequencer whose ticks advance only as the synth renders. The tests
 * measure loudness over rendered slices to see when events take effect, and compare sample buffers
 * from identical setups to see whether an event changed the sound. Each helper builds a fresh
 * synth and sequencer, so no test leaks state into another.
 */
using System;
using FluidSynthWrapper;
using Xunit;
using static FluidSynthWrapper.Tests.Sound;

namespace FluidSynthWrapper.Tests
{
    public class SequencerTests
    {
        /// <summary>
        /// Makes a synth with the SoundFont and a sequencer that it drives, and runs act on them.
        /// The sequencer is disposed before the synth.
        /// </summary>
        private static void WithSequencer(Action<Synthesizer, Sequencer> act)
        {
            using var settings = new Settings();
            using var synth = new Synthesizer(settings);
            synth.SFontLoad(SoundFont);
            using var sequencer = new Sequencer();
            // Registering the synth makes its rendering advance the sequencer's ticks and deliver
            // the events that are due.
            sequencer.AddSynthesizer(synth);
            act(synth, sequencer);
        }

        /// <summary>
        /// Plays the event through the sequencer, then middle C, and renders half a second.
        /// </summary>
        private static short[] RenderAfter(Func<Event> make)
        {
            short[] samples = null;
            WithSequencer((synth, sequencer) =>
            {
                // A null factory gives the baseline: middle C alone.
                if (make != null)
                {
                    using Event ev = make();
                    sequencer.PlayEvent(ev);
                }
                using Event note = Event.NoteOn(0, 60, 100);
                sequencer.PlayEvent(note);
                // Rate / 2 is 22050 frames, returned as 44100 interleaved samples.
                samples = synth.FillBuffer(Rate / 2);
            });
            return samples;
        }

        [Fact]
        public void ScheduledNoteSoundsAtItsTick()
        {
            WithSequencer((synth, sequencer) =>
            {
                sequencer.SetTickScale(2000);
                Assert.Equal(2000, sequencer.GetTickScale());
                uint start = sequencer.GetCurrentTick();
                double quiet = Render(synth, 0.5);
                // At 2000 ticks a second, half a second is 1000 ticks; the range allows slack in
                // how rendering advances ticks.
                Assert.InRange(sequencer.GetCurrentTick() - start, 900u, 1100u);

                // 400 ticks is 0.2 s at this scale, so the next 0.15 s stays silent, the following
                // 0.1 s straddles the start, and the last slice is fully after it.
                sequencer.SendNoteOn(0, 64, sequencer.GetCurrentTick() + 400);
                double before = Render(synth, 0.15);
                Render(synth, 0.1);
                AssertLouder(Render(synth, 0.1), before + quiet);
            });
        }

        [Fact]
        public void EventsPlayNowAtTheirTimeAndEnd()
        {
            WithSequencer((synth, sequencer) =>
            {
                double quiet = Render(synth, 0.1);
                using Event on = Event.NoteOn(0, 60, 100);
                sequencer.PlayEvent(on);
                double loud = Render(synth, 0.1);
                AssertLouder(loud, quiet);
                using Event off = Event.NoteOff(0, 60);
                sequencer.PlayEvent(off);
                Render(synth, 1);
                AssertLouder(loud, Render(synth, 0.1));

                // Relative 200 ticks is 0.2 s at the default 1000 ticks a second, so the first
                // 0.15 s is quiet and the next 0.1 s is loud.
                sequencer.PlayEventAt(on, 200, false);
                AssertLouder(loud, Render(synth, 0.15));
                AssertLouder(Render(synth, 0.1), quiet);
                sequencer.PlayEventAt(off, 0, false);
                Render(synth, 1);

                // The same delay expressed as an absolute tick.
                sequencer.PlayEventAt(on, sequencer.GetCurrentTick() + 200, true);
                AssertLouder(loud, Render(synth, 0.15));
                AssertLouder(Render(synth, 0.1), quiet);
                sequencer.PlayEvent(off);
                Render(synth, 1);

                using Event note = Event.Note(0, 60, 100, 100);
                sequencer.PlayEvent(note);
                AssertLouder(Render(synth, 0.05), quiet);
                Render(synth, 1);
                AssertLouder(loud, Render(synth, 0.1));
            });
        }

        [Fact]
        public void OtherEventsReachTheSynth()
        {
            short[] plain = RenderAfter(null);
            // Identical setups render identical samples, so any inequality below comes from the
            // event alone.
            Assert.Equal(plain, RenderAfter(null));
            Assert.NotEqual(plain, RenderAfter(() => Event.ProgChange(0, 40)));
            Assert.NotEqual(plain, RenderAfter(() => Event.PitchBend(0, 16383)));
            Assert.NotEqual(plain, RenderAfter(() => Event.Pan(0, 0)));
            AssertLouder(Level(plain), Level(RenderAfter(() => Event.ControlChange(0, 7, 0))));
            AssertLouder(Level(plain), Level(RenderAfter(() => Event.Volume(0, 0))));
        }
    }
}
