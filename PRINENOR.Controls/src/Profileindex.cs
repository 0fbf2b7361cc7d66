namespace PRINENOR.Controls
{
    /// <summary>
    /// profile index
    /// </summary>
    public enum Profileindex
    {
        /// <summary>
        /// PST Graph
        /// </summary>
        PSTGraphTab = 0x01,
        /// <summary>
        /// FST Graph
        /// </summary>
        FSTGraphTab = 0x02,
        /// <summary>
        /// PST Achive graph
        /// </summary>
        PSTArchiveGraphTab = 0x03,
        /// <summary>
        /// FST archive graph
        /// </summary>
        FSTArchiveGraphTab = 0x04,
        /// <summary>
        /// PST Datapoints
        /// </summary>
        PSTDatapointsTab = 0x05,
        /// <summary>
        /// FST Datapoints
        /// </summary>
        FSTDatapointsTab = 0x06,
        /// <summary>
        /// PST Archive DataPoints
        /// </summary>
        PSTArchiveDatapointsTab = 0x07,
        /// <summary>
        /// FST Archive
        /// </summary>
        FSTArchiveDatapointsTab = 0x08,
        /// <summary>
        /// PST information
        /// </summary>
        PSTProfileInformation = 0x09,
        /// <summary>
        /// FST Information
        /// </summary>
        FSTProfileInformation = 0x0A,
        /// <summary>
        /// Notes for FST/PST
        /// </summary>
        NotesTabforPSTFST = 0x0B,
        /// <summary>
        /// no tab
        /// </summary>
        NoTabSelected = -1,
        /// <summary>
        /// torque graph
        /// </summary>
        TorqueGraphTab = 0x00,
        /// <summary>
        /// max torque
        /// </summary>
        MaxTorqueGraphTab = 0x00,
        /// <summary>
        /// Archive Torque
        /// </summary>
        ArchiveGraphTorqueTab = 0x01,
        /// <summary>
        /// Torque profile
        /// </summary>
        TorqueDatapointsTab = 0x02,
        /// <summary>
        /// Max Torque Profile
        /// </summary>
        MaxTorqueDatapointsTab = 0x02,
        /// <summary>
        /// Archive
        /// </summary>
        ArchiveDatapointsTorqueTab = 0x03,
        /// <summary>
        /// Notes for toruqe
        /// </summary>
        NotesTabforTorque = 0x04
    }
}
