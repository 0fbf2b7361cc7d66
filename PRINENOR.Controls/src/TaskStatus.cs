namespace PRINENOR.Controls
{
    /// <summary>
    /// Values are implicit ordinals, so new members belong at the end to keep any stored numbers
    /// meaning the same.
    /// </summary>
    public enum TaskStatus
    {
        Successful,         // Task has been run successfully
        Failed,             // Unable to run Task at assigned time
        InProgress,          // Task is currently running
        DeviceNotConnected,  // Task for a device that is not connected
        NotSupported,        // Task not supported by DCMlink
        Cancelled,
        FailedTagOpen,
        SavingReports,
        FailedSavingReports,
        FailedToRunInRequiredTime,
        ProblemRetryingTask,
        CouldnotFindMatchingDeviceforTag,
        /// <summary>
        /// The Added, Edited and Deleted groups each follow the TaskFrequency order, Daily through
        /// Once.
        /// </summary>
        AddedFreqDaily,
        AddedFreqWeekly,
        AddedFreqMonthly,
        AddedFreqYearly,
        AddedFreqOnce,
        EditedFreqDaily,
        EditedFreqWeekly,
        EditedFreqMonthly,
        EditedFreqYearly,
        EditedFreqOnce,
        DeletedFreqDaily,
        DeletedFreqWeekly,
        DeletedFreqMonthly,
        DeletedFreqYearly,
        DeletedFreqOnce,
        SchedulerStarted,
        SchedulerStopped,
        Retrying,
        Scheduled,
        PSTDisabled,
        FSTDisabled,
        RetryRunning,
        WaitingforTagConnection,
        CmpleteswithErrors,
        Started,
        Rescheduled,
        ExtractingReports,
        Disconnect,
        // Waiting statuses by frequency and the queued status that the task properties use.
        WaitingToRunOnceTime,
        WaitingToRunDaily,
        WaitingButToRunWeekly,
        WaitingButToRunMonthly,
        WaitingButToRunAnnualy,
        Queued,
        // Other names the code uses for the values above (keep them after the implicit ones).
        Succeeded = Successful,
        Running = InProgress,
        IDLE = Scheduled,
        COMPLETED = Successful
    }
}
