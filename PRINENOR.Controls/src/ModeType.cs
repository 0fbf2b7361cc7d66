namespace PRINENOR.Controls
{
    /// <summary>
    /// Specifies the mode type.
    /// </summary>
    public enum ModeType :byte
    {
        /// <summary>
        /// ROUT Computer Mode.
        /// </summary>
        ROUT = 0x01,

        /// <summary>
        /// RCAS Computer Mode.
        /// </summary>
        RCAS = 0x02,

        /// <summary>
        /// CAS Computer Mode.
        /// </summary>
        CAS = 0x04,

        /// <summary>
        /// AUTO Computer Mode.
        /// </summary>
        AUTO = 0x08,

        /// <summary>
        /// MAN Computer Mode.
        /// </summary>
        MAN = 0x10,

        /// <summary>
        /// LO Computer Mode.
        /// </summary>
        LO = 0x20,

        /// <summary>
        /// IMAN Computer Mode.
        /// </summary>
        IMAN = 0x40,

        /// <summary>
        /// OOS Computer Mode.
        /// </summary>
        OOS = 0x80,

        /// <summary>
        /// RTSACP port mode, which RTSACPSettingViewModel compares settings and nodes with (no block mode bit).
        /// </summary>
        RTSACP = 0x00
    }
}
