/*
 * Gives event names as string constants, so code that raises an event and code that listens for it
 * can use one shared spelling instead of typing the text twice. The class holds no state and has
 * no methods. Each member is a const string, so its value is copied into every assembly that
 * references it when that assembly is compiled. Changing a value therefore means rebuilding those
 * assemblies as well. Several names differ only by a letter, a word order or a suffix, and each
 * such pair is two separate strings, so the exact constant matters.
 */
namespace PRINENOR.Controls
{
    public static class DCMlinkEvents
    {
        /// <summary>
        /// Its string ends in 1, so it is a different name from OnWindowSizeChangeEvent further
        /// down.
        /// </summary>
        public const string OnWindowSizeChangeEvent1 = "OnWindowSizeChangeEvent1";
        public const string OnPublicWriteValuesEvent = "OnPublicWriteValuesEvent";
        public const string OnPublicReadValuesEvent = "OnPublicReadValuesEvent";
        public const string OnControlValueChangeEvent = "OnControlValueChangeEvent";
        public const string OnWriteToActuatorEvent = "OnWriteToActuatorEvent";
        /// <summary>
        /// Its string ends in Changed; OnDatasetValueChangeEvent further down ends in Change, so
        /// the two strings are not equal.
        /// </summary>
        public const string OnDatasetValueChangedEvent = "OnDatasetValueChangedEvent";
        /// <summary>
        /// The stored string is OnUpdateUIEvent, which puts the words in a different order from the
        /// identifier, so anything that compares against a literal must use that text.
        /// </summary>
        public const string OnUIUpdateEvent = "OnUpdateUIEvent";
        public const string OnTagCloseEvent = "OnTagCloseEvent";
        public const string OnRefreshTreeEvent = "OnRefreshTreeEvent";
        public const string OnNavigationEvent = "OnNavigationEvent";
        public const string OnWidgetLaunchEvent = "OnWidgetLaunchEvent";
        public const string OnSubscribtionEvent = "OnSubscribtionEvent";
        /// <summary>
        /// Counterpart of OnWindowSizeChangeEvent1: a listener registered under one of these two
        /// strings does not receive an event published under the other.
        /// </summary>
        public const string OnWindowSizeChangeEvent = "OnWindowSizeChangeEvent";
        public const string OnSelectedCallBackEvent = "OnSelectedCallBackEvent";
        public const string OnReadCompleteCallBackEvent = "OnReadCompleteCallBackEvent";
        public const string OnDeviceNodeUpdateEvent = "OnDeviceNodeUpdateEvent";
        public const string OnSelectedNodeIconUpdateEvent = "OnSelectedNodeIconUpdateEvent";
        public const string OnNavigationTreeRebuildEvent = "OnNavigationTreeRebuildEvent";
        public const string OnNavigationTreeRefreshEvent = "OnNavigationTreeRefreshEvent";
        public const string OnNavigationTreeStopRDMSlaveEvent = "OnNavigationTreeStopRDMSlaveEvent";
        public const string OnDeviceStatusNavigationEvent = "OnDeviceStatusNavigationEvent";
        public const string OnTabHeaderColorUpdateEvent = "OnTabHeaderColorUpdateEvent";
        public const string OnMonitoringStatusUpdateEvent = "OnMonitoringStatusUpdateEvent";
        public const string OnDeviceDisconnectUpdateEvent = "OnDeviceDisconnectUpdateEvent";
        public const string OnDeviceBusyEvent = "OnDeviceBusyEvent";
        public const string OnNavigationActivateEvent = "OnNavigationActivateEvent";
        public const string OnTorqueProfileVisibleEvent = "OnTorqueProfileVisibleEvent";
        public const string OnCreateDeviceInstanceEvent = "OnCreateDeviceInstanceEvent";
        public const string OnWizardPageNavigationEvent = "OnWizardPageNavigationEvent";
        public const string OnSlaveDeviceNodeUpdateEvent = "OnSlaveDeviceNodeUpdateEvent";
        public const string OnLoadConfigrationEvent = "OnLoadConfigrationEvent";
        public const string OnSelectedNodeUpdateEvent = "OnSelectedNodeUpdateEvent";
        public const string OnWidgetLoadedUpdateEvent = "OnWidgetLoadedUpdateEvent";
        public const string OnRemoveDeviceNodeTreeEvent = "OnRemoveDeviceNodeTreeEvent";
        public const string OnVAPopupLaunchEvent = "OnVAPopupLaunchEvent";
        /// <summary>
        /// Distinct from OnUpdateTagEvent and OnUpdateTagInfoEvent further down, each of which
        /// carries its own string.
        /// </summary>
        public const string OnTagUpdateEvent = "OnTagUpdateEvent";
        /// <summary>
        /// Has no Event suffix; OnAutoStopAfterOneCompleteReadEvent further down holds a different
        /// string, so the two never match each other.
        /// </summary>
        public const string OnAutoStopAfterOneCompleteRead = "OnAutoStopAfterOneCompleteRead";
        public const string OnControlValueChangedNoWidgetNameEvent = "OnControlValueChangedNoWidgetNameEvent";
        public const string OnSyncDataSetEvent = "OnSyncDataSetEvent";
        public const string OnLanguageChangedEvent = "OnLanguageChangedEvent";
        public const string OnNodeDefinitionEvent = "OnNodeDefinitionEvent";
        public const string OnAddNewTagEvent = "OnAddNewTagEvent";
        public const string OnUpdateTagEvent = "OnUpdateTagEvent";
        public const string OnDeleteTagEvent = "OnDeleteTagEvent";
        public const string OnUpdateTagInfoEvent = "OnUpdateTagInfoEvent";
        public const string OnWriteConfigurationEvent = "OnWriteConfigurationEvent";
        public const string OnWriteConfigFactoryEvent = "OnWriteConfigFactoryEvent";
        public const string OnWriteDataSetChangeEvent = "OnWriteDataSetChangeEvent";
        public const string OnDBWidgetLaunchEvent = "OnDBWidgetLaunchEvent";
        public const string OnUploadProfileEvent = "OnUploadProfileEvent";
        public const string CheckNetworkEvent = "CheckNetworkEvent";
        /// <summary>
        /// The stored string drops the On prefix that the identifier carries, so its value is
        /// ResetMUXEvent.
        /// </summary>
        public const string OnResetMUXEvent = "ResetMUXEvent";
        public const string OnSelectedDBNodeIconUpdateEvent = "OnSelectedDBNodeIconUpdateEvent";
        /// <summary>
        /// Holds the suffixed string; the bare form is OnAutoStopAfterOneCompleteRead above.
        /// </summary>
        public const string OnAutoStopAfterOneCompleteReadEvent = "OnAutoStopAfterOneCompleteReadEvent";
        public const string OnOneTimeReadCompleted = "OnOneTimeReadCompleted";
        public const string OnBuildDBTreeEvent = "OnBuildDBTreeEvent";
        public const string OnDeviceConnectedEvent = "OnDeviceConnectedEvent";
        public const string OnTagGroupChangedEvent = "OnTagGroupChangedEvent";
        public const string OnAMSUpdateNodeUpdateEvent = "OnAMSUpdateNodeUpdateEvent";
        /// <summary>
        /// Its string differs by one letter from OnDatasetValueChangedEvent, so one constant cannot
        /// stand in for the other.
        /// </summary>
        public const string OnDatasetValueChangeEvent = "OnDatasetValueChangeEvent";
        public const string OnRefreshFeatureEvent = "OnRefreshFeatureEvent";
        public const string OnBatchRunnerEvent = "OnBatchRunnerEvent";
        public const string OnWindowCloseEvent = "OnWindowCloseEvent";
        public const string OnTaskBarEvent = "OnTaskBarEvent";
        public const string OnCustomReportEvent = "OnCustomReportEvent";
        public const string OnCurrentDatasetEvent = "OnCurrentDatasetEvent";
        public const string OnAddNewTaskEvent = "OnAddNewTaskEvent";
        public const string OnUpdateTaskEvent = "OnUpdateTaskEvent";
        public const string OnDeleteTaskEvent = "OnDeleteTaskEvent";
        public const string OnTaskStatusRefreshEvent = "OnTaskStatusRefreshEvent";
        public const string OnDTMUpdateNodeUpdateEvent = "OnDTMUpdateNodeUpdateEvent";
        public const string OnDeviceLoadedUpdateEvent = "OnDeviceLoadedUpdateEvent";
        public const string OnDeviceParamsUpdateEvent = "OnDeviceParamsUpdateEvent";
        public const string OnPreferenceSettingEvent = "OnPreferenceSettingEvent";
        public const string OnUpdateTaskProgressValueEvent = "OnUpdateTaskProgressValueEvent";
        public const string OnNetworkScanWindowClosedEvent = "OnNetworkScanWindowClosedEvent";
        public const string OnUpdateFWDProgressValueEvent = "OnUpdateFWDProgressValueEvent";
        public const string OnUpdateFWDStatusLogEvent = "OnUpdateFWDStatusLogEvent";
        /// <summary>
        /// Unlike most entries, neither the identifier nor its string ends in Event.
        /// </summary>
        public const string OnUpdateSelectedNode = "OnUpdateSelectedNode";
    }
}
