/*
 * Defines the control pins as consecutive integer enum values.
 */
namespace Ralnotec.Profiler.HAL
{
    public enum EMZIOControlPins
    {
        /// <summary>
        /// Starting at 1 leaves 0 unnamed, and MZIO_SPI_CLK comes out as 11.
        /// </summary>
        MZIO_MOD_PWR = 1,
        MZIO_RESET,
        MZIO_5V,
        CRADLE_3V3,
        CRADLE_5V,
        VIBE_MTR,
        WLESS_5V0,
        MZIO_RDY_IREQ_N,
        MZIO_SPI_MISO,
        MZIO_SPI_SS,
        MZIO_SPI_CLK
    }
}
