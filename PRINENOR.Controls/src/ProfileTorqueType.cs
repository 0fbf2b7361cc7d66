namespace PRINENOR.Controls
{
    /// <summary>
    /// MPA2C Profile Type
    /// </summary>
    public enum ProfileTorqueType
    {
        /// <summary>
        /// Profile Type Torque
        /// </summary>
        TorqueProfileType = 0x00,
        /// <summary>
        /// Archive Torque
        /// </summary>
        ArchiveTorqueProfileType = 0x01,
        /// <summary>
        /// PST Torque Profile
        /// </summary>
        PSTTorqueProfileType = 0x02,
        /// <summary>
        /// FST Torque profile
        /// </summary>
        FSTTorqueProfileType = 0x03,
        /// <summary>
        /// PST Archive Torque profile
        /// </summary>
        PSTArchiveTorqueProfileType = 0x04,
        /// <summary>
        /// FST Archive Torque Profile
        /// </summary>
        FSTArchiveTorqueProfileType = 0x05,
        /// <summary>
        /// PST pressure Profile
        /// </summary>
        PSTPressureProfileType = 0x08,
        /// <summary>
        /// PST Archive pressure profile
        /// </summary>
        PSTArchivePressureProfileType = 0x09,
        /// <summary>
        /// Torque Profile
        /// </summary>
        MaxTorqueProfileType = 0x0a,
        /// <summary>
        /// Torque Curve
        /// </summary>
        TorqueCurveType = 0x0b,
        /// <summary>
        /// Reference Torque curve
        /// </summary>
        ReferenceTorqueCurveType = 0x0c,
        /// <summary>
        /// Self Calibration pressure profile
        /// </summary>
        SelfCalibrationPressureProfileType = 0x0d,
        /// <summary>
        /// PST Reference curve 
        /// </summary>
        PSTReferenceCurveProfile = 0x0f,
        /// <summary>
        /// EFS Curve
        /// </summary>
        EFSCurve = 0x10,
        /// <summary>
        /// EFS Reference Curve
        /// </summary>
        EFSReferenceCurve = 0x11
    }
}
