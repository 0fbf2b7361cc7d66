namespace PRINENOR.Controls.ViewModels
{
    /// <summary>
    /// contains the enums for manufacturer and code
    /// </summary>
    internal enum ManufacturerCode
    {
        /// <summary>
        /// Each manufacturer has a serial number and a valve tag entry; None is last.
        /// </summary>
        LANTAVO_ActuatorSerialNumber,
        LANTAVO_ValveTag,
        PELLALOR_ActuatorSerialNumber,
        PELLALOR_ValveTag,
        None
    }
}
