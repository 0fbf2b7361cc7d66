namespace PRINENOR.Controls.ViewModels.EOLTestingViewModel
{
    /// <summary>
    /// Event log values when out of range error
    /// </summary>
    public enum ReportEventsEnums
    {
        /// <summary>
        /// Implicit ordinals, so reordering changes any stored value.
        /// </summary>
        OUT_OF_RANGE,
        SUCCESSFULLY_CONFIGURED,
        CONFIGURATION_FAILURE,
        MANUAL_EDIT
    }

    /// <summary>
    /// Report notes values when out of range error
    /// </summary>
    public enum ReportNotesEnums
    {
        /// <summary>
        /// Implicit ordinals starting at zero.
        /// </summary>
        OBJ_FAILED,
        CFG_ERROR,
        INI_ERROR,
        INI_ERROR_OR_CUSTOMER_RESQUEST
    }

    /// <summary>
    /// Write operation result enums
    /// </summary>
    public enum WriteOperationResultEnums
    {
        PASSED,
        FAILED
    }

    /// <summary>
    /// Task status
    /// </summary>
    public enum TaskStatus
    { 
        /// <summary>
        /// This TaskStatus differs from VA.Controls.TaskStatus; files using both namespaces must
        /// qualify the name.
        /// </summary>
        InProgress,
        Retry,
        Ignore,
        Abort,
        Error,
        Success
    }
}
