namespace PRINENOR.Controls
{
    /// <summary>
    /// programm type
    /// </summary>
    public enum ProgrammType
    {
        /// <summary>
        /// Application Mode
        /// </summary>
        Application = 1,
        /// <summary>
        /// Bootloader Mode
        /// </summary>
        Bootloader = 2,
        /// <summary>
        /// Default
        /// </summary>
        None = 0
    }
}
