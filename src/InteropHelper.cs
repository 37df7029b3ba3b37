using System.Runtime.InteropServices;

namespace FluidSynthWrapper
{
    /// <summary>
    /// Converts managed values into the forms that the native FluidSynth calls take.
    /// </summary>
    internal class InteropHelper
    {
        public InteropHelper()
        {
        }

        /// <summary>
        /// Copies a string into native memory as a NUL-terminated 8-bit string.
        /// </summary>
        public static unsafe char* StringToChar(string str)
        {
            return (char*)Marshal.StringToHGlobalAnsi(str);
        }
    }
}
