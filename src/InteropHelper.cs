namespace FluidSynthWrapper
{
    /// <summary>
    /// Holds no members; the constructor only makes instances creatable within the assembly.
    /// </summary>
    internal class InteropHelper
    {
        public InteropHelper()
        {
        }
    }
}
