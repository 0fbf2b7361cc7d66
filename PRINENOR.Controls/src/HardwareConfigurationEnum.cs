using System.ComponentModel;

namespace PRINENOR.Controls
{
    /// <summary>
    /// Represent the available hardware configurations for a valve controller board
    /// </summary>
    public enum HardwareConfigurationEnum
    {
        ///<summary>
        ///Indicates that the board has a base hardware configuration
        ///</summary>
        [Description("Base")]
        Base,
        ///<summary>
        ///Indicates that the board has a Lonworks hardware configuration, also referred to as VLI-LON
        ///</summary>
        [Description("Lon")]
        Lonwork,
        ///<summary>
        ///Indicates that the board has a MODBUS hardware configuration. This was the older MODBUS interface which used the UAR format
        ///</summary>
        [Description("Mod-Bus")]
        Modbus,
        ///<summary>
        ///Indicates that the board has a PROFIBUS hardware configuration without the "UART B/Digital Output Channel" mode enabled. Also referred to as PROFIBUS version 0 or V0.
        ///</summary>
        [Description("Prof-V0")]
        Profibus,

        /// <summary>
        /// Indicates that the board has a MODBUS harware configuration. This was the latest MODBUS interface which used the Damper Report Format
        /// </summary>
        [Description("Mod-m")]
        Modbus_M,
        /// <summary>
        /// Indicates that the board has a Foundation Fieldbus hardware configuration
        /// </summary>
        [Description("FF")]
        FF,
        /// <summary>
        /// Indicates that the board has a HART hardware configuration
        /// </summary>
        [Description("Hart")]
        HART,

        /// <summary>
        /// Indicates that the board has a PROFIBUS hardware configuration with the "UART B/Digital Output Channel" mode enabled. Also referred to as PROFIBUS version 1 or V1
        /// </summary>
        [Description("Pro-V1")]
        PROV1,

        ///<summary>
        ///Using Dynamic MOdbus for the board simulator
        ///</summary>
        [Description("Pro-V1R")]
        PROV1_r,

        /// <summary>
        /// Indicates that the board has a MODBUS harware configuration. This was the latest MODBUS interface which used the Damper Report Format
        /// </summary>
        [Description("MOD-Dw")]
        Modbus_Dewa,

        /// <summary>
        /// Indicates that the board has a Profibus hardware configuration
        /// </summary>
        [Description("Prof-V2")]
        PROV2,

        ///<summary>
        ///Using Dynamic Profbus for the board simulator, a version of PROFIBUS-V2
        ///lineal and rotary software is for the same hardware, load on demand.
        ///</summary>
        [Description("Prof-V2R")]
        PROV2_r,
        /// <summary>
        /// Indicates that no device is selected. default state
        /// </summary>
        [Description("None")]
        None
    }
}
