using System;
using System.Runtime.InteropServices;

   //////////////////////////
  // FluidSynth C# Wrapper//
 //////////////////////////

namespace FluidSynthWrapper
{

    public partial class Settings : IDisposable
    {

        private unsafe _fluid_hashtable_t* settings;

   // Helper Functions

        private unsafe void SetInt(string settingName, int settingValue)
        {
            // Every setting is addressed by its FluidSynth name string, which is converted to a
            // char pointer for the native call.
            FluidSynthWrapperDll.fluid_settings_setint(settings, InteropHelper.StringToChar(settingName), settingValue);
        }
 
        private unsafe void SetStr(string settingName, string settingValue)
        {
            FluidSynthWrapperDll.fluid_settings_setstr(settings, InteropHelper.StringToChar(settingName),
                                          InteropHelper.StringToChar(settingValue));
        }
 
        private unsafe void SetNum(string settingName, double settingValue)
        {
            FluidSynthWrapperDll.fluid_settings_setnum(settings, InteropHelper.StringToChar(settingName), settingValue);
        }

   // Constructors/Destructor

        public unsafe Settings()
        {
            settings = FluidSynthWrapperDll.new_fluid_settings();
        }
 
        private unsafe void RealDispose()
        {
            FluidSynthWrapperDll.delete_fluid_settings(settings);
            settings = null;
        }

        private unsafe void Release()
        {
            FluidSynthWrapperDll.delete_fluid_settings(settings);
            settings = null;
        }

   // Settings

    /// <summary>
        /// Synth gain setting (can be from 0.0 to 10.0) (default 0.2)
        /// </summary>
        public unsafe double SynthGain
        {
            set
            {
                // The write is passed to FluidSynth unchecked. The documented range is 0.0 to
                // 10.0.
                char* ch = InteropHelper.StringToChar("synth.gain");
                FluidSynthWrapperDll.fluid_settings_setnum(settings, ch, value);
            }
        }

        /// <summary>
        /// Synth sample rate (default 44100.0)
        /// </summary>
        public unsafe double SynthSampleRate
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.sample-rate");
                FluidSynthWrapperDll.fluid_settings_setnum(settings, ch, value);
            }
        }

        /// <summary>
        /// Synth polyphony (can be from 1 to 65535) (default 256)
        /// </summary>
        public unsafe int SynthPolyphony
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.polyphony");
                // The documented range is 1 to 65535. Values outside it are still passed to
                // FluidSynth unchecked.
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }
 
        /// <summary>
        /// Total number of MIDI channels in the synth (default 16)
        /// </summary>
        public unsafe int SynthMidiChannels
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.midi-channels");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }

        /// <summary>
        /// Whether the reverb unit is enabled by default (default yes)
        /// </summary>
        public bool SynthReverbActive
        { get { return GetBool("synth.reverb.active"); } }

        /// <summary>
        /// Whether the chorus unit is enabled by default (default yes)
        /// </summary>
        public bool SynthChorusActive
        { get { return GetBool("synth.chorus.active"); } }

        /// <summary>
        /// Whether the LADSPA unit is enabled by default (default no)
        /// </summary>
        public bool SynthLadspaActive
        { get { return GetBool("synth.ladspa.active"); } }

        /// <summary>
        /// Number of audio groups, individual SoundFont instances (default 1)
        /// </summary>
        public unsafe int SynthAudioGroups
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.audio-groups");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }

        /// <summary>
        /// Number of individual audio channels, for the synthesizer's output (default 1)
        /// </summary>
        public unsafe int SynthAudioChannels
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.audio-channels");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }

        /// <summary>
        /// Number of channels (mono, stereo) that will be send to the effects processing modules. 
        /// If you use 'fluid_synth_process' or receive data from a callback function, set this to 1 to receive all the 
        /// data from the synth as mono. Setting it to 2, will turn the synth into a stereo device (default 2).
        /// </summary>
        public unsafe int SynthEffectsChannels
        {
            set
            {
                char* ch = InteropHelper.StringToChar("synth.effects-channels");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }

        /// <summary>
        /// Whether to print out a banner and various stats (default no)
        /// </summary>
        public bool SynthVerbose
        { get { return GetBool("synth.verbose"); } }

        /// <summary>
        /// Whether to dump all midi and synthesis output to stdout (default no)
        /// </summary>
        public bool SynthDump
        { get { return GetBool("synth.dump"); } }

        /// <summary>
        /// Name of the audio driver to use for the audio thread (default null)
        /// This can be "alsa", "oss", "jack", "pulseaudio", "coreaudio", 
        /// "dsound", "portaudio", "sndman", "dart", "file". Removing this setting 
        /// (set to null) will advise FluidSynth to automatically choose a 
        /// suitable driver for your system.
        /// </summary>
        public unsafe string AudioDriver
        {
            set
            {
                char* ch = InteropHelper.StringToChar("audio.driver");
                FluidSynthWrapperDll.fluid_settings_setstr(settings, ch, InteropHelper.StringToChar(value));
            }
        }

        /// <summary>
        /// Number of audio periods the synthesizer should fill (default 16)
        /// </summary>
        public unsafe int AudioPeriods
        {
            set
            {
                char* ch = InteropHelper.StringToChar("audio.periods");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }     

        /// <summary>
        /// The size of each fill-buffer period (default 64)
        /// </summary>
        public unsafe int AudioPeriodSize
        {
            set
            {
                char* ch = InteropHelper.StringToChar("audio.period-size");
                FluidSynthWrapperDll.fluid_settings_setint(settings, ch, value);
            }
        }

        /// <summary>
        /// Sample format for storing audio (default "16bits") "16bits", "float"
        /// </summary>
        public unsafe string AudioSampleFormat
        {
            set
            {
                char* ch = InteropHelper.StringToChar("audio.sample-format");
                FluidSynthWrapperDll.fluid_settings_setstr(settings, ch, InteropHelper.StringToChar(value));
             }
        }

        /// <summary>
        /// Gets the underlying fluid_settings object. Unless you really know
        /// what you're doing, don't use this function.
        /// </summary>
        public unsafe _fluid_hashtable_t* GetSettingsObject()
        {
            // The pointer stays owned by this Settings object. Dispose deletes it, after which the
            // returned value is invalid.
            return settings;
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches free the native settings. Setting the field to null afterwards
                // means any later call passes null to native code.
                FluidSynthWrapperDll.delete_fluid_settings(settings);
                settings = null;
            }
            else
            {
                RealDispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public class AudioDriver : IDisposable
    {

        internal unsafe _fluid_audio_driver_t* driver;
        internal unsafe _fluid_synth_t* synth;

        /// <summary>
        /// Creates the audio driver named by the settings, playing the given synthesizer.
        /// </summary>
        /// <param name="settings">Settings to make the driver with</param>
        /// <param name="synthesizer">Synthesizer to play</param>
        public unsafe AudioDriver(Settings settings, Synthesizer synthesizer)
        {
            synth = synthesizer.synth;
            driver = FluidSynthWrapperDll.new_fluid_audio_driver(settings.GetSettingsObject(), synth);
        }

        private unsafe void Release()
        {
            FluidSynthWrapperDll.delete_fluid_audio_driver(driver);
            driver = null;
        }

        private unsafe void RealDispose()
        {
            FluidSynthWrapperDll.delete_fluid_audio_driver(driver);
            driver = null;
        }

   // Disposal methods

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the driver is deleted here. The synth field is never freed by this class.
                FluidSynthWrapperDll.delete_fluid_audio_driver(driver);
                driver = null;
            }
            else
            {
                RealDispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class Synthesizer : IDisposable
    {
        internal unsafe _fluid_synth_t* synth;
        internal bool shareSF;
        internal Settings settingsObj;

 // Helper function for realdispose:
        private void RealDispose()
        {
            do_destruct();
        }
 
 // Internal functions 
        public unsafe void NoteOn(int channel, short pitch, short velocity)
        {
            FluidSynthWrapperDll.fluid_synth_noteon(synth, channel, pitch, velocity);
        }
 
        public unsafe void NoteOff(int channel, short pitch)
        {
            FluidSynthWrapperDll.fluid_synth_noteoff(synth, channel, pitch);
        }
        
        /// <summary>
        /// Select an instrument on a channel with bank and preset (optionally) specified.
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <param name="prog">Preset Number</param>
        /// <param name="bank">Bank Number</param>
        /// <param name="id">SoundFont ID Number</param>
        public unsafe void ProgChange(int channel, int prog, int bank, int id)
        {
            // All four native calls run in this order on every call. The bank and SoundFont
            // selections are stored on the channel after the program number has already been sent.
            FluidSynthWrapperDll.fluid_synth_program_change(synth, channel, prog);
            // A negative bank or id wraps to a large unsigned value through the cast.
            FluidSynthWrapperDll.fluid_synth_bank_select(synth, channel, (uint)bank);
            FluidSynthWrapperDll.fluid_synth_sfont_select(synth, channel, (uint)id);
            // This call takes no channel, so it affects every channel of the synth, not only the
            // one given.
            FluidSynthWrapperDll.fluid_synth_program_reset(synth);
        }

        /// <summary>
        /// Select an instrument on a channel.
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <param name="prog">Preset Number</param>
        public unsafe void ProgChange(int channel, int prog)
        {
            FluidSynthWrapperDll.fluid_synth_program_change(synth, channel, prog);
        }

        /// <summary>
        /// Sends a 'program reset' system event which causes all channels to be reset to 
        /// their default preset (128 for drum channel, 0 for others).
        /// </summary>
        public unsafe void ProgReset()
        {
            FluidSynthWrapperDll.fluid_synth_program_reset(synth);
        }

        /// <summary>
        /// Send a MIDI controller event on a MIDI channel (effects notes * OTHERWISE * playing!)
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <param name="controller">Controller Type</param>
        /// <param name="value">New Value for Controller</param>
        public unsafe void ControllerChange(int channel, int controller, int value)
        {
            FluidSynthWrapperDll.fluid_synth_cc(synth, channel, controller, value);
        }

        /// <summary>
        /// Set the MIDI channel pitch bend controller (effects notes * OTHERWISE * playing!)
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <param name="value">New Pitch Value</param>
        public unsafe void PitchBend(int channel, short value)
        {
            FluidSynthWrapperDll.fluid_synth_pitch_bend(synth, channel, value);
        }

        public unsafe void BankSelect(int channel, uint bank)
        {
            FluidSynthWrapperDll.fluid_synth_bank_select(synth, channel, bank);
        }
 
        /// <summary>
        /// Load a SoundFont from a file
        /// </summary>
        /// <param name="path">File to load SoundFont from (the file must be a valid SoundFont or FluidSynth will raise an error)</param>
        public unsafe int SFontLoad(string path)
        {
            /* Check if this is a .sf2 file first */
            int ret = FluidSynthWrapperDll.fluid_is_soundfont(InteropHelper.StringToChar(path));
             
            /* fluid_is_soundfont returns true if successful */
            if (ret != 1)
            {
                throw new Exception("Not a valid soundfont filename.");
            }
            
            /* Load the soundfont */
            // The final argument 1 asks FluidSynth to reset presets on all channels after loading.
            int id = FluidSynthWrapperDll.fluid_synth_sfload(synth, InteropHelper.StringToChar(path), 1);
            
            /* if id == FLUID_FAILED */
            if (id == -1)
            {
                throw new Exception("Error loading file.");
            }
            
            return id;
        }
 
        /// <summary>
        /// Unloads a currently loaded SoundFont.
        /// </summary>
        /// <param name="id">SoundFont ID Number</param>
        /// <param name="reset">Should presets be reset on all currently active channels</param>
        public unsafe void SFontUnload(uint id, bool reset)
        {
            // The bool is passed to native code as 1 or 0.
            FluidSynthWrapperDll.fluid_synth_sfunload(synth, id, reset ? 1 : 0);
        }

        /// <summary>
        /// Change channel to send preset from bank.
        /// </summary>
        /// <param name="channel">Channel Number</param>
        /// <param name="id">SoundFont Identification Number</param>
        public unsafe void SelectSoundFont(int channel, int id)
        {
            FluidSynthWrapperDll.fluid_synth_sfont_select(synth, channel, (uint)id);
        }
 
   // Other functions:

        /// <summary>
        /// Gets the underlying fluid_synth object. Unless you really know
        /// what you're doing, don't use this function.
        /// </summary>
        public unsafe _fluid_synth_t* GetSynthObject()
        {
            return synth;
        }

        /// <summary>
        /// Get the process load of the synthesizer, based on samples processed and time taken. 
        /// Can be used to tell whether your soundcard can handle FluidSynth or not.
        /// </summary>
        /// <returns>CPU Load</returns>
        public unsafe double GetCPULoad()
        {
            return FluidSynthWrapperDll.fluid_synth_get_cpu_load(synth);
        }

        /// <summary>
        /// Immediately stop all notes on all channels.
        /// </summary>
        public unsafe void Reset()
        {
            FluidSynthWrapperDll.fluid_synth_system_reset(synth);
        }

        /// <summary>
        /// Renders the given number of stereo frames as interleaved 16-bit samples.
        /// </summary>
        /// <param name="length">Audio Length</param>
        /// <returns>Digital Audio</returns>
        public unsafe short[] FillBuffer(int length)
        {
            // Allocates 4 bytes per frame, for two channels of 16-bit samples each. For example,
            // length 512 gives 2048 bytes, which hold 1024 shorts. A negative or oversized length
            // makes the uint cast produce a wrong byte count.
            void* soundArray = FluidSynthWrapperDll.malloc((uint)(length * 4));
            // Left and right share one buffer, with offsets 0 and 1 and a stride of 2 samples
            // each, so the output is interleaved as L0 R0 L1 R1 and so on.
            FluidSynthWrapperDll.fluid_synth_write_s16(synth, length, soundArray,     
                                          0, 2, soundArray, 1, 2);
            // The short count is two per frame, so length 512 gives 1024 shorts, the same memory
            // as the 2048 bytes allocated above.
            int n = length * 2;
            short[] fill = new short[n];
            Marshal.Copy((IntPtr)soundArray, fill, 0, n);
            // Freed only after Marshal.Copy has copied the samples into the managed array. The
            // returned array never refers to native memory.
            FluidSynthWrapperDll.free(soundArray);
            return fill;
        }

  // Static functions
  
  // Make our helper function do the grunt
        public static unsafe bool IsSoundFont(string filename)
        {
            // The result is true only when fluid_is_soundfont returns exactly 1.
            return FluidSynthWrapperDll.fluid_is_soundfont(InteropHelper.StringToChar(filename)) == 1;
        }
 
  // Properties
        public unsafe int SoundFontCount
        {
            get
            {
                return FluidSynthWrapperDll.fluid_synth_sfcount(synth);
            }
        }

        public unsafe float Gain
        {
            get
            {
                // Gain is the only member that checks for a null synth. It reads 0 and ignores
                // writes when there is no synth. Every other member passes the pointer to native
                // code unchecked.
                if (synth != null)
                {
                    // Gain is a float here, while the Settings SynthGain value is a double.
                    return FluidSynthWrapperDll.fluid_synth_get_gain(synth);
                }
                return 0;
            }
            set
            {
                if (synth != null)
                {
                    FluidSynthWrapperDll.fluid_synth_set_gain(synth, value);
                }
            }
        }

        public unsafe double ReverbDamp
        {
            get
            {
                return FluidSynthWrapperDll.fluid_synth_get_reverb_damp(synth);
            }
            set
            {
                double level = FluidSynthWrapperDll.fluid_synth_get_reverb_level(synth);
                double width = FluidSynthWrapperDll.fluid_synth_get_reverb_width(synth);
                double roomSize = FluidSynthWrapperDll.fluid_synth_get_reverb_roomsize(synth);
                // fluid_synth_set_reverb sets room size, damping, width and level together, in
                // that order. Each reverb setter first reads the other three current values and
                // passes them back unchanged, so it changes only its own parameter.
                FluidSynthWrapperDll.fluid_synth_set_reverb(synth, roomSize, value, width, level);
            }
        }


        public unsafe double ReverbRoomSize
        {
            get
            {
                return FluidSynthWrapperDll.fluid_synth_get_reverb_roomsize(synth);
            }
            set
            {
                double level = FluidSynthWrapperDll.fluid_synth_get_reverb_level(synth);
                double width = FluidSynthWrapperDll.fluid_synth_get_reverb_width(synth);
                double damping = FluidSynthWrapperDll.fluid_synth_get_reverb_damp(synth);
                FluidSynthWrapperDll.fluid_synth_set_reverb(synth, value, damping, width, level);
            }
        }

        public unsafe double ReverbLevel
        {
            get
            {
                return FluidSynthWrapperDll.fluid_synth_get_reverb_level(synth);
            }
            set
            {
                double width = FluidSynthWrapperDll.fluid_synth_get_reverb_width(synth);
                double damping = FluidSynthWrapperDll.fluid_synth_get_reverb_damp(synth);
                double roomSize = FluidSynthWrapperDll.fluid_synth_get_reverb_roomsize(synth);
                FluidSynthWrapperDll.fluid_synth_set_reverb(synth, roomSize, damping, width, value);
            }
        }

        public unsafe double ReverbWidth
        {
            get
            {
                return FluidSynthWrapperDll.fluid_synth_get_reverb_width(synth);
            }
            set
            {
                double level = FluidSynthWrapperDll.fluid_synth_get_reverb_level(synth);
                double damping = FluidSynthWrapperDll.fluid_synth_get_reverb_damp(synth);
                double roomSize = FluidSynthWrapperDll.fluid_synth_get_reverb_roomsize(synth);
                FluidSynthWrapperDll.fluid_synth_set_reverb(synth, roomSize, damping, value, level);
            }
        }

        public unsafe InterpolationMethod InterpolationMethod
        {
            set
            {
                // A channel of -1 applies the interpolation method to every channel.
                FluidSynthWrapperDll.fluid_synth_set_interp_method(synth, -1, (int)value);
            }
        }

   // Destructors (or their C++ counterparts)
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches end in do_destruct, because RealDispose only forwards to it.
                do_destruct();
            }
            else
            {
                RealDispose();
            }
        }
 
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    
    public class Player : IDisposable
    {
        private unsafe _fluid_player_t* player;

   // Constructors
    /// <summary>
        /// Creates a player object to play the MIDI file specified.
        /// </summary>
        /// <param name="synth">Synthesizer to play through</param>
        /// <param name="filename">MIDI file to play</param>
        public unsafe Player(Synthesizer synth, string filename)
        {
            player = FluidSynthWrapperDll.new_fluid_player(synth.synth);

            // Only a return value of exactly 1 is accepted as a MIDI file. The native player has
            // already been created, so it is released before throwing.
            if (FluidSynthWrapperDll.fluid_is_midifile(InteropHelper.StringToChar(filename)) != 1)
            {
                Release();
                throw new Exception("Not a valid MIDI file.");
            }
            FluidSynthWrapperDll.fluid_player_add(player, InteropHelper.StringToChar(filename));
        }

        private unsafe void RealDispose()
        {
            FluidSynthWrapperDll.delete_fluid_player(player);
            player = null;
        }

        private unsafe void Release()
        {
            FluidSynthWrapperDll.delete_fluid_player(player);
            player = null;
        }

   // Functions:

        public unsafe void Play()
        {
            FluidSynthWrapperDll.fluid_player_play(player);
        }
 
        public unsafe void Stop()
        {
            FluidSynthWrapperDll.fluid_player_stop(player);
        }

   // Properties

        public unsafe int Tempo
        {
            set
            {
                // MIDI tempo is given in microseconds per quarter note. For example, 500000 is 120
                // beats per minute.
                FluidSynthWrapperDll.fluid_player_set_midi_tempo(player, value);
            }
        } 

   // Destructors (or their C++ counterparts)

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches free the native player in the same way.
                FluidSynthWrapperDll.delete_fluid_player(player);
                player = null;
            }
            else
            {
                RealDispose();
            }
        }
  
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
 
   
 
    public class Event : IDisposable
    {
        private unsafe _fluid_event_t* ev;

    // Constructor
        private unsafe Event(_fluid_event_t* e)
        {
            ev = e;
        }

   // Destructors (or their C++ counterparts)

        private unsafe void RealDispose()
        {
            FluidSynthWrapperDll.delete_fluid_event(ev);
            ev = null;
        }

        private unsafe void Release()
        {
            FluidSynthWrapperDll.delete_fluid_event(ev);
            ev = null;
        }

   // Functions
        /// <summary>
        /// Creates an event that plays the specified note on a track with the given duration, velocity, and pitch
        /// </summary>
        /// <param name="channel">Track Number</param>
        /// <param name="pitch">Pitch</param>
        /// <param name="velocity">Velocity</param>
        /// <param name="duration">Duration</param>
        public static unsafe Event Note(int channel, short pitch, short velocity, int duration)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            // A negative duration wraps to a large unsigned value through the cast.
            FluidSynthWrapperDll.fluid_event_note(tempEvent, channel, pitch, velocity, (uint)duration);
            return new Event(tempEvent);
        }

        public static unsafe Event NoteOn(int channel, short pitch, short velocity)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_noteon(tempEvent, channel, pitch, velocity);
            return new Event(tempEvent);
        }

        public static unsafe Event NoteOff(int channel, short pitch)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_noteoff(tempEvent, channel, pitch);
            return new Event(tempEvent);
        }

        public static unsafe Event ControlChange(int channel, short controller, short value)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_control_change(tempEvent, channel, controller, value);
            return new Event(tempEvent);
        }

        public static unsafe Event ProgChange(int channel, short patch)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_program_change(tempEvent, channel, patch);
            return new Event(tempEvent);
        }

        public static unsafe Event PitchBend(int channel, int value)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_pitch_bend(tempEvent, channel, value);
            return new Event(tempEvent);
        }

        public static unsafe Event Pan(int channel, short value)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_pan(tempEvent, channel, value);
            return new Event(tempEvent);
        }

        public static unsafe Event Volume(int channel, short value)
        {
            _fluid_event_t* tempEvent = FluidSynthWrapperDll.new_fluid_event();
            FluidSynthWrapperDll.fluid_event_volume(tempEvent, channel, value);
            return new Event(tempEvent);
        }

        /// <summary>
        /// Gets the underlying fluid_event object. Unless you really know
        /// what you're doing, don't use this function.
        /// </summary>
        public unsafe _fluid_event_t* GetEventObject()
        {
           // The pointer stays owned by this Event. It becomes invalid once Dispose has run.
           return ev;
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches free the native event in the same way.
                FluidSynthWrapperDll.delete_fluid_event(ev);
                ev = null;
            }
            else
            {
                RealDispose();
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class Sequencer : IDisposable
    {
        private unsafe _fluid_sequencer_t* seq;
        private short seqSynthId; 

    // Constructors
        public unsafe Sequencer()
        {
            seq = FluidSynthWrapperDll.new_fluid_sequencer();
        }

        private unsafe void RealDispose()
        {
            FluidSynthWrapperDll.delete_fluid_sequencer(seq);
            seq = null;
        }

        private unsafe void Release()
        {
            FluidSynthWrapperDll.delete_fluid_sequencer(seq);
            seq = null;
        }

        public unsafe void AddSynthesizer(Synthesizer synth)
        {
            // SendNoteOn sends to this id. Until this method has run, seqSynthId is still 0, its
            // default value.
            seqSynthId = FluidSynthWrapperDll.fluid_sequencer_register_fluidsynth(seq, synth.synth);
        }
     
        public unsafe void PlayEvent(Event ev)
        {
            FluidSynthWrapperDll.fluid_event_set_dest(ev.GetEventObject(), seqSynthId);
            FluidSynthWrapperDll.fluid_sequencer_send_now(seq, ev.GetEventObject());
        }

        public unsafe void PlayEventAt(Event ev, uint time, bool absolute)
        {
            // With absolute false, time is counted from the current tick, not from the start of
            // the sequencer.
            FluidSynthWrapperDll.fluid_event_set_dest(ev.GetEventObject(), seqSynthId);
            FluidSynthWrapperDll.fluid_sequencer_send_at(seq, ev.GetEventObject(), time, absolute ? 1 : 0);
        }

        public unsafe uint GetCurrentTick()
        {
            return FluidSynthWrapperDll.fluid_sequencer_get_tick(seq);
        }

        public unsafe double GetTickScale()
        {
            return FluidSynthWrapperDll.fluid_sequencer_get_time_scale(seq);
        }

        /// <summary>
        /// tps is ticks per second. For example, 1000 makes one tick one millisecond, which sets
        /// the unit for every time passed to PlayEventAt and SendNoteOn.
        /// </summary>
        public unsafe void SetTickScale(double tps)
        {
            FluidSynthWrapperDll.fluid_sequencer_set_time_scale(seq, tps);
        }

        /// <summary>
        /// Schedules a full-velocity note-on at an absolute time (sent to the registered synth)
        /// </summary>
        /// <param name="chan">Channel</param>
        /// <param name="key">Key</param>
        /// <param name="time">Time</param>
        public unsafe void SendNoteOn(int chan, short key, uint time)
        {
            _fluid_event_t* evt = FluidSynthWrapperDll.new_fluid_event();
            // A source of -1 means the event has no sending client.
            FluidSynthWrapperDll.fluid_event_set_source(evt, -1);
            FluidSynthWrapperDll.fluid_event_set_dest(evt, seqSynthId);
            // 0x7f is 127, the largest MIDI velocity, so every note from this method is at full
            // volume.
            FluidSynthWrapperDll.fluid_event_noteon(evt, chan, key, 0x7f);
            // The 1 makes time an absolute sequencer tick, not an offset from the current tick.
            FluidSynthWrapperDll.fluid_sequencer_send_at(seq, evt, time, 1);
            // The native event is local to this method and is freed here, right after scheduling.
            // No Event wrapper ever owns it.
            FluidSynthWrapperDll.delete_fluid_event(evt);
        }

   // Destructors (or their C++ counterparts)

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both branches free the native sequencer in the same way.
                FluidSynthWrapperDll.delete_fluid_sequencer(seq);
                seq = null;
            }
            else
            {
                RealDispose();
            }
        }

        public void Dispose()
        {
            //do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
