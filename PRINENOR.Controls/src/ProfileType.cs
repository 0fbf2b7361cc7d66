namespace PRINENOR.Controls
{
    /// <summary>
    /// MPA2C profile type
    /// </summary>
    public enum ProfileType
    {
        /// <summary>
        /// Profile Type Torque
        /// </summary>
        TorqueProfileType = 0x00,
        /// <summary>
        /// Archive
        /// </summary>
        ArchiveTorqueProfileType = 0x01,
        /// <summary>
        /// PST Torque Profile
        /// </summary>
        PSTTorqueProfileType = 0x02,
        /// <summary>
        /// FST torque Profile
        /// </summary>
        FSTTorqueProfileType = 0x03,
        /// <summary>
        /// PST Torque Archive
        /// </summary>
        PSTArchiveTorqueProfileType = 0x04,
        /// <summary>
        /// FST Torque Archive
        /// </summary>
        FSTArchiveTorqueProfileType = 0x05,
        /// <summary>
        /// PST pressure profile
        /// </summary>
        PSTPressureProfileType = 0x08,
        /// <summary>
        /// PST pressure archive
        /// </summary>
        PSTArchivePressureProfileType = 0x09,
        /// <summary>
        /// MAX TOrque Profile
        /// </summary>
        MaxTorqueProfileType = 0x0a,
        /// <summary>
        /// Torque Curve
        /// </summary>
        TorqueCurveType = 0x0b,
        /// <summary>
        /// reference torque curve
        /// </summary>
        ReferenceTorqueCurveType = 0x0c,
        /// <summary>
        /// Self calibrateon pressure profile
        /// </summary>
        SelfCalibrationPressureProfileType = 0x0d,
        /// <summary>
        /// Null profile
        /// </summary>
        Reserved = 0x0e,
        /// <summary>
        /// PST reference curve profile
        /// </summary>
        PSTReferenceCurveType = 0x0f,
        /// <summary>
        /// EFS curve
        /// </summary>
        EFSCurve = 0x10,
        /// <summary>
        /// EFS reference curve
        /// </summary>
        EFSReferenceCurve = 0x11
    }
}
