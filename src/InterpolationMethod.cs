/*
 * Names the interpolation choices as fixed integer values.
 */
namespace FluidSynthWrapper
{
    public enum InterpolationMethod
    {
        None = 0,
        /// <summary>
        /// Takes the value 1, following None.
        /// </summary>
        Linear,
        FourthOrder = 4,
        SeventhOrder = 7
    }
}
