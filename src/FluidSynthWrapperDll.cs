/*
 * Declares the P/Invoke entry points into the native FluidSynth library and the C allocator. The
 * empty structs serve only as opaque pointee types, so each kind of native handle gets a distinct
 * pointer type. Every native object comes from a new_* function and goes back through its matching
 * delete_* function. A synth is made from settings, and a driver and a player are each made from a
 * synth. Most int results follow FluidSynth's FLUID_OK (0) / FLUID_FAILED (-1) convention unless
 * noted.
 */
using System.Runtime.InteropServices;

namespace FluidSynthWrapper
{
    /// <summary>
    /// Native handle types. They are only pointed to, never looked into.
    /// </summary>
    public struct _fluid_hashtable_t { }
    public struct _fluid_synth_t { }
    public struct _fluid_audio_driver_t { }
    public struct _fluid_player_t { }
    public struct _fluid_event_t { }
    public struct _fluid_sequencer_t { }

    /// <summary>
    /// Entry points of the native FluidSynth 2 library (libfluidsynth.so.3) and of the C library.
    /// </summary>
    internal static unsafe class FluidSynthWrapperDll
    {
        /// <summary>
        /// This is a Linux shared-object name, bound lazily, so a missing library only surfaces as
        /// DllNotFoundException at the first call.
        /// </summary>
        private const string Lib = "libfluidsynth.so.3";
        private const string LibC = "libc.so.6";

        /// <summary>
        /// Memory from malloc belongs to the C allocator and must be released with free, not with a
        /// .NET allocator.
        /// </summary>
        [DllImport(LibC)] public static extern void* malloc(nuint size);
        [DllImport(LibC)] public static extern void free(void* ptr);

        // Settings
        [DllImport(Lib)] public static extern _fluid_hashtable_t* new_fluid_settings();
        /// <summary>
        /// The settings must outlive every synth and driver built from them, which is why the
        /// example deletes them last.
        /// </summary>
        [DllImport(Lib)] public static extern void delete_fluid_settings(_fluid_hashtable_t* settings);
        [DllImport(Lib)] public static extern int fluid_settings_setint(_fluid_hashtable_t* settings, char* name, int val);
        [DllImport(Lib)] public static extern int fluid_settings_getint(_fluid_hashtable_t* settings, char* name, int* val);
        [DllImport(Lib)] public static extern int fluid_settings_setnum(_fluid_hashtable_t* settings, char* name, double val);
        [DllImport(Lib)] public static extern int fluid_settings_setstr(_fluid_hashtable_t* settings, char* name, char* str);

        // Synthesizer
        [DllImport(Lib)] public static extern _fluid_synth_t* new_fluid_synth(_fluid_hashtable_t* settings);
        [DllImport(Lib)] public static extern void delete_fluid_synth(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern int fluid_synth_noteon(_fluid_synth_t* synth, int chan, int key, int vel);
        [DllImport(Lib)] public static extern int fluid_synth_noteoff(_fluid_synth_t* synth, int chan, int key);
        [DllImport(Lib)] public static extern int fluid_synth_cc(_fluid_synth_t* synth, int chan, int ctrl, int val);
        [DllImport(Lib)] public static extern int fluid_synth_pitch_bend(_fluid_synth_t* synth, int chan, int val);
        [DllImport(Lib)] public static extern int fluid_synth_program_change(_fluid_synth_t* synth, int chan, int program);
        [DllImport(Lib)] public static extern int fluid_synth_bank_select(_fluid_synth_t* synth, int chan, uint bank);
        [DllImport(Lib)] public static extern int fluid_synth_sfont_select(_fluid_synth_t* synth, int chan, uint sfont_id);
        [DllImport(Lib)] public static extern int fluid_synth_program_reset(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern int fluid_synth_system_reset(_fluid_synth_t* synth);
        /// <summary>
        /// Returns the new SoundFont id (at least 1, as the tests assert) or FLUID_FAILED. A
        /// non-zero reset_presets reassigns the presets on every channel.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_synth_sfload(_fluid_synth_t* synth, char* filename, int reset_presets);
        [DllImport(Lib)] public static extern int fluid_synth_sfunload(_fluid_synth_t* synth, uint id, int reset_presets);
        [DllImport(Lib)] public static extern int fluid_synth_sfcount(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern double fluid_synth_get_cpu_load(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern float fluid_synth_get_gain(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern void fluid_synth_set_gain(_fluid_synth_t* synth, float gain);
        /// <summary>
        /// Sets all four reverb values at once, so changing one alone means reading the other three
        /// back through the getters below and passing them in unchanged.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_synth_set_reverb(_fluid_synth_t* synth, double roomsize, double damping, double width, double level);
        [DllImport(Lib)] public static extern double fluid_synth_get_reverb_roomsize(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern double fluid_synth_get_reverb_damp(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern double fluid_synth_get_reverb_level(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern double fluid_synth_get_reverb_width(_fluid_synth_t* synth);
        /// <summary>
        /// A channel of -1 applies the method to every channel.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_synth_set_interp_method(_fluid_synth_t* synth, int chan, int interp_method);
        /// <summary>
        /// Writes len stereo frames of 16-bit samples, left to lout[loff + i*lincr] and right to
        /// rout[roff + i*rincr]. For interleaved output into one buffer, use offsets 0 and 1 with
        /// increments 2 and 2, so 441 frames need 882 shorts.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_synth_write_s16(_fluid_synth_t* synth, int len, void* lout, int loff, int lincr, void* rout, int roff, int rincr);
        /// <summary>
        /// Returns non-zero when the file's header marks it as a SoundFont; the file is not loaded.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_is_soundfont(char* filename);
        [DllImport(Lib)] public static extern int fluid_is_midifile(char* filename);

        // Audio driver
        [DllImport(Lib)] public static extern _fluid_audio_driver_t* new_fluid_audio_driver(_fluid_hashtable_t* settings, _fluid_synth_t* synth);
        [DllImport(Lib)] public static extern void delete_fluid_audio_driver(_fluid_audio_driver_t* driver);

        // Player
        [DllImport(Lib)] public static extern _fluid_player_t* new_fluid_player(_fluid_synth_t* synth);
        [DllImport(Lib)] public static extern void delete_fluid_player(_fluid_player_t* player);
        /// <summary>
        /// Only queues the file; playback begins with fluid_player_play.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_player_add(_fluid_player_t* player, char* midifile);
        [DllImport(Lib)] public static extern int fluid_player_play(_fluid_player_t* player);
        [DllImport(Lib)] public static extern int fluid_player_stop(_fluid_player_t* player);
        /// <summary>
        /// The tempo is in microseconds per quarter note: 500000 is 120 beats a minute, so 2000000
        /// plays four times slower.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_player_set_midi_tempo(_fluid_player_t* player, int tempo);

        // Events
        [DllImport(Lib)] public static extern _fluid_event_t* new_fluid_event();
        [DllImport(Lib)] public static extern void delete_fluid_event(_fluid_event_t* evt);
        /// <summary>
        /// Source and destination are sequencer client ids; the destination is the id returned by
        /// fluid_sequencer_register_fluidsynth.
        /// </summary>
        [DllImport(Lib)] public static extern void fluid_event_set_source(_fluid_event_t* evt, short src);
        [DllImport(Lib)] public static extern void fluid_event_set_dest(_fluid_event_t* evt, short dest);
        /// <summary>
        /// Sends a note on now and its note off after duration ticks; with 1000 ticks a second, 100
        /// ticks lasts a tenth of a second.
        /// </summary>
        [DllImport(Lib)] public static extern void fluid_event_note(_fluid_event_t* evt, int channel, short key, short vel, uint duration);
        [DllImport(Lib)] public static extern void fluid_event_noteon(_fluid_event_t* evt, int channel, short key, short vel);
        [DllImport(Lib)] public static extern void fluid_event_noteoff(_fluid_event_t* evt, int channel, short key);
        /// <summary>
        /// Controller 7 is MIDI channel volume, so a value of 0 silences the channel.
        /// </summary>
        [DllImport(Lib)] public static extern void fluid_event_control_change(_fluid_event_t* evt, int channel, short control, int val);
        [DllImport(Lib)] public static extern void fluid_event_program_change(_fluid_event_t* evt, int channel, int preset_num);
        /// <summary>
        /// The value ranges from 0 to 16383 with 8192 as centre, so 16383 is the highest bend.
        /// </summary>
        [DllImport(Lib)] public static extern void fluid_event_pitch_bend(_fluid_event_t* evt, int channel, int val);
        [DllImport(Lib)] public static extern void fluid_event_pan(_fluid_event_t* evt, int channel, int val);
        [DllImport(Lib)] public static extern void fluid_event_volume(_fluid_event_t* evt, int channel, int val);

        // Sequencer
        [DllImport(Lib)] private static extern _fluid_sequencer_t* new_fluid_sequencer2(int use_system_timer);

        /// <summary>
        /// Makes a sequencer without the system timer, so that the synth registered with it
        /// advances its ticks as it renders and delivers the events that are due.
        /// </summary>
        public static _fluid_sequencer_t* new_fluid_sequencer()
        {
            return new_fluid_sequencer2(0);
        }

        [DllImport(Lib)] public static extern void delete_fluid_sequencer(_fluid_sequencer_t* seq);
        /// <summary>
        /// Returns the client id that events must target, or a negative value on failure.
        /// </summary>
        [DllImport(Lib)] public static extern short fluid_sequencer_register_fluidsynth(_fluid_sequencer_t* seq, _fluid_synth_t* synth);
        [DllImport(Lib)] public static extern void fluid_sequencer_send_now(_fluid_sequencer_t* seq, _fluid_event_t* evt);
        /// <summary>
        /// With absolute 0, time counts ticks from the current tick, so 0 means as soon as
        /// possible. Otherwise it is a tick count read from fluid_sequencer_get_tick.
        /// </summary>
        [DllImport(Lib)] public static extern int fluid_sequencer_send_at(_fluid_sequencer_t* seq, _fluid_event_t* evt, uint time, int absolute);
        [DllImport(Lib)] public static extern uint fluid_sequencer_get_tick(_fluid_sequencer_t* seq);
        /// <summary>
        /// The scale is in ticks per second: at 2000, half a second of rendering advances about
        /// 1000 ticks.
        /// </summary>
        [DllImport(Lib)] public static extern void fluid_sequencer_set_time_scale(_fluid_sequencer_t* seq, double scale);
        [DllImport(Lib)] public static extern double fluid_sequencer_get_time_scale(_fluid_sequencer_t* seq);
    }
}
