namespace FluidSynthWrapper
{
    public partial class Settings
    {
        /// <summary>
        /// Reads a FluidSynth toggle, an integer setting, and answers whether it is not 0.
        /// </summary>
        private unsafe bool GetBool(string settingName)
        {
            int value = 0;
            FluidSynthWrapperDll.fluid_settings_getint(settings, InteropHelper.StringToChar(settingName), &value);
            return value != 0;
        }
    }
}
