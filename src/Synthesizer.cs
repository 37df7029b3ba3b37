namespace FluidSynthWrapper
{
    public partial class Synthesizer
    {
        /// <summary>
        /// Creates a synthesizer from the given settings.
        /// </summary>
        /// <param name="settings">Settings to make the synthesizer with</param>
        public unsafe Synthesizer(Settings settings)
        {
            settingsObj = settings;
            synth = FluidSynthWrapperDll.new_fluid_synth(settings.GetSettingsObject());
        }

        private unsafe void do_destruct()
        {
            FluidSynthWrapperDll.delete_fluid_synth(synth);
            synth = null;
        }
    }
}
