/*
 * Holds operation names as compile-time string constants, whose values are copied into every
 * assembly that uses them. The class has no state or methods. Most values are the identifier with
 * its leading On removed. Two entries keep On in the stored string, so the exact text of each
 * value has to be read rather than inferred from its identifier.
 */
namespace PRINENOR.Controls
{
    public static class DCMlinkOperations
    {
        /// <summary>
        /// Example of the usual rule: the identifier OnLoadConfigrationOperation stores
        /// LoadConfigrationOperation, with On dropped.
        /// </summary>
        public const string OnLoadConfigrationOperation = "LoadConfigrationOperation";
        public const string OnXTERS232LoadConfigrationOperation = "XTERS232LoadConfigrationOperation";
        public const string OnExportConfigrationOperation = "ExportConfigrationOperation";
        public const string OnXTERS232ExportConfigrationOperation = "XTERS232ExportConfigrationOperation";
        public const string OnReadAllOperation = "ReadAllOperation";
        public const string OnWriteAllToDeviceOperation = "WriteAllToDeviceOperation";
        public const string OnUploadProfileOperation = "UploadProfileOperation";
        public const string OnUploadArchivedOperation = "UploadArchivedOperation";
        public const string OnUploadDataLoggerOperation = "UploadDataLoggerOperation";
        /// <summary>
        /// Keeps the On prefix in its string, unlike its neighbours, so its value is identical to
        /// the identifier.
        /// </summary>
        public const string OnUploadHistoryLogOperation = "OnUploadHistoryLogOperation";
        public const string OnXTE3KHARTLoadConfigrationOperation = "XTE3KHARTLoadConfigrationOperation";
        public const string OnWritePSTDataPointsToFileOperation = "WritePSTDataPointsToFileOperation";
        /// <summary>
        /// Spells Configuration in full, while the load entries above use Configration, so these
        /// strings share no common form.
        /// </summary>
        public const string OnFFLoadConfigurationOperation = "FFLoadConfigurationOperation";
        public const string OnUploadLastProfileOperation = "UploadLastProfileOperation";
        public const string OnUploadReferenceProfileOperation = "UploadReferenceProfileOperation";
        public const string OnUploadMaxTorqueOperation = "UploadMaxTorqueOperation";
        public const string OnArchiveOperation = "ArchiveOperation";
        public const string OnStartDiagnosticsOperation = "StartDiagnosticsOperation";
        public const string OnWriteAllToDataSetOperation = "WriteAllToDataSetOperation";
        public const string OnResetDatasetOperation = "ResetDatasetOperation";
        public const string OnSaveDataSetOperation = "SaveDataSetOperation";
        /// <summary>
        /// Also keeps the prefix: the value is OnConfigureOperation, not ConfigureOperation.
        /// </summary>
        public const string OnConfigureOperation = "OnConfigureOperation";
        public const string OnLoadDataSetOperation = "LoadDataSetOperation";
        public const string OnExtractDeviceInfoOperation = "ExtractDeviceInfoOperation";
        public const string OnXTERS232ExtractDeviceInfoOperation = "XTERS232ExtractDeviceInfoOperation";
        public const string OnUpdateStatusMonitorGraphValueOperation = "UpdateStatusMonitorGraphValueOperation";
        public const string OnWriteDataPointsToFileOperation = "WriteDataPointsToFileOperation";
        public const string OnSynchronizeClockOperation = "SynchronizeClockOperation";
        public const string OnSetReferenceTorqueProfileOperation = "SetReferenceTorqueProfileOperation";
        public const string OnUploadXTERS232TorqueCurveOperation = "UploadXTERS232TorqueCurveOperation";
        public const string OnSetReferenceOpenTorqueCurveOperation = "SetReferenceOpenTorqueCurveOperation";
        public const string OnSetReferenceCloseTorqueCurveOperation = "SetReferenceCloseTorqueCurveOperation";
        public const string OnSetReferenceXTERS232PSTCurveOperation = "SetReferenceXTERS232PSTCurveOperation";
        public const string OnHartExtractDeviceInfoOperation = "HartExtractDeviceInfoOperation";
        public const string OnFFExtractDeviceInfoOperation = "FFExtractDeviceInfoOperation";
        public const string OnValveFunctionOperation = "ValveFunctionOperation";
        /// <summary>
        /// Follows the prefix-dropping rule, so its value is PVSTStrokeTestOperation.
        /// </summary>
        public const string OnPVSTStrokeTestOperation = "PVSTStrokeTestOperation";
    }
}
