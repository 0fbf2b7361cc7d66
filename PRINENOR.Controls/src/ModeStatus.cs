namespace PRINENOR.Controls
{
    /// <summary>
    /// defines the Operation mode status.
    /// </summary>
    public enum ModeStatus
    {
        /// <summary>
        /// booloader mode.
        /// </summary>
        Bootloader = 1,
        /// <summary>
        /// application mode.
        /// </summary>
        Application = 2,
        /// <summary>
        /// unknwon mode.
        /// </summary>
        Unknown = 0
    }
}
