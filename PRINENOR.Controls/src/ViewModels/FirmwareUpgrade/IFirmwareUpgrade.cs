using System;
using DPI.Network;
using DPI.Common;

namespace PRINENOR.Controls.ViewModels.FirmwareUpgrade
{
#if MESSAGEBOXINFO_ALERT // 第二份 MessageBoxInfo：调用方用的是 FirmwareUpgrade.cs 中的那份（MessageText/Title/IconName）
    /// <summary>
    /// A value type, so assigning it copies all three fields.
    /// </summary>
    public struct MessageBoxInfo
    {
        public int MessageId;
        public bool IsAbortRequired;
        public Alert AlertLevel;
    }
#endif

    /// <summary>
    /// A value type; ResultPass defaults to false, so an unset result counts as failed.
    /// </summary>
    public struct FWD_RESULT
    {
        /// <summary>
        /// Result Summary Log buffer
        /// </summary>
        public string OperationStatusLog;

        /// <summary>
        /// Result of Passed = true or Failed = false for FWD operation results
        /// </summary>
        public bool ResultPass;

        /// <summary>
        /// Holds the communication status separately from ResultPass, so a failure can be traced to
        /// the link or to the operation.
        /// </summary>
        public StatusCode CommunicationStatus;

        public MessageBoxInfo MessageBoxInfo;
    }

    /// <summary>
    /// Firmware Types
    /// </summary>
    public enum FirmwareType
    {
        /// <summary>
        /// Implicit ordinals starting at zero; order matters if values are stored.
        /// </summary>
        CCMFirmware,
        LDMFirmware,
        RDM1Firmware,
        RDM2Firmware
    }

    /// <summary>
    /// This provides the information about Firmware Type to upgrade and Firmware Files with the fully
    /// qualified path to be used for upgrading.
    /// </summary>
    public struct FirmwareTypeWithFileName
    {
        /// <summary>
        /// This holds the Firmware Type.
        /// </summary>
        public FirmwareType ObjFirmwareType;

        /// <summary>
        /// This holds the file name of Firmware File.
        /// </summary>
        public string StrFWFileName;


        /// <summary>
        /// This holds the file name of Language File.
        /// </summary>
        public string StrLANGFileName;
    }

    /// <summary>
    /// Firmware Type
    /// </summary>
    public enum FirmwareFileType
    {
        /// <summary>
        /// CCM Firmware File
        /// </summary>
        CCMFirmwareFile,

        /// <summary>
        /// LDM and RDM Firmware File
        /// </summary>
        LDMRDMFirmwareFile,

        /// <summary>
        /// LDM and RDM Language File
        /// </summary>
        LDMRDMLanguageFile,
    }

    /// <summary>
    /// Disposable, so callers should dispose an upgrader when finished, including after an abort.
    /// </summary>
    public interface IFirmwareUpgrade : IDisposable
    {
        #region Public Methods
        /// <summary>
        /// This methods upgrades the firmware.
        /// </summary>
        object UpgradeFirmware(string FirmwareFileName, string LanguageFileName);
        /// <summary>
        /// Returns an object, like the other methods, so callers must cast to the concrete result.
        /// </summary>
        object Abort();

        /// <summary>
        /// Used to get the device firmware version 
        /// In case of XTE5000 It gets the CCM and LDM firmware to check for compatibility of firmwares.
        /// </summary>
        object GetActuatorFirmwareVersion(out string version, out string firmwareDate);
        #endregion

        #region Public Properties
        /// <summary>
        /// Must be set before any upgrade or version call that talks to the device.
        /// </summary>
        IDevice DeviceObject { get; set; }
        #endregion
    }
}
