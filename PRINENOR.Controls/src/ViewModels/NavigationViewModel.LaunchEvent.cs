/*
 * Handles navigation commands for a partial navigation view model. LaunchEvent takes a view name
 * from the menu, tells the current device which view is active, and opens the matching dialog,
 * report, database task or external action. It then hands the device its own widget name again so
 * that later updates reach the widget that was showing. Commands share the _Device,
 * UnityContainer, EventAggregator and ResourceProvider members, and only some cases check _Device
 * for null first. The other methods here find whether a device node is already in the tree, switch
 * widgets with an unsaved-data prompt, judge whether a device's port or host can be reached, and
 * ask to put an actuator into setup mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Reports;
using PRINENOR.Controls.Views;
using AppLocalizeResources = DPI.Controls.AppLocalizationConverter;

namespace PRINENOR.Controls.ViewModels
{
    public partial class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Reads VA_SetupMode and, when the actuator is not yet in setup mode, asks the user
        /// whether to switch it. Returns false only if the user declines or an exception is thrown.
        /// True therefore covers three cases: the actuator was already in setup mode, it was
        /// switched, or the write failed and was only logged.
        /// </summary>
        private bool SetActuatorInSetupMode()
        {
            try
            {
                object returnValue = null;
                // A failed read is only logged, and returnValue stays null. Convert.ToInt16(null)
                // yields 0, so the checks below treat a failed read as a mode value of 0, and the
                // user is prompted.
                if (!DPI.Common.StatusCode.IsGood(_Device.Read("VA_SetupMode", out returnValue))) { DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Error while reading Setup Mode"); }
                // For the device model and protocol compared here, the mode value is numeric and 3
                // counts as set. Any other value leads to the prompt and a write of the integer 3,
                // for example 0 after a failed read.
                if (_Device.Identity.DeviceModel == "EHO" && _Device.Identity.ProtocolType == "Fieldbus" && Convert.ToInt16(returnValue) != 3)  
                {
                    if (VAMessageBox.Show_YesNo(AppLocalizeResources.AppResourceProvider, "res_EnterIntoSetupModeForCalibration", "res_ApplicationTitle", MessageIcon.QuestionIcon) == System.Windows.MessageBoxResult.Yes)
                    {
                        // A failed write is logged and no mode event is published, but control
                        // still falls through to return true.
                        if (!DPI.Common.StatusCode.IsGood(_Device.Write("VA_SetupMode", 3))) { DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Error while putting actuator in Setup Mode"); }
                        else
                        {
                            // Only a successful write reaches this, telling status-update
                            // subscribers that the actuator mode is now Setup.
                            _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.VA_ActuatorModeState, Value = "Setup" });
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Reached for every other device, or when the Fieldbus device already reads 3.
                    // For other devices a value of 1 counts as set. The inner check keeps a
                    // Fieldbus device that read 3 from being prompted again, since 3 != 1 would
                    // otherwise pass.
                    if (Convert.ToInt16(returnValue) != 1)
                    {
                        if (!(_Device.Identity.DeviceModel == "EHO" && _Device.Identity.ProtocolType == "Fieldbus"))
                        {
                            if (VAMessageBox.Show_YesNo(AppLocalizeResources.AppResourceProvider, "res_EnterIntoSetupModeForCalibration", "res_ApplicationTitle", MessageIcon.QuestionIcon) == System.Windows.MessageBoxResult.Yes)
                            {
                                // Other devices are written a boolean true instead of the integer
                                // used in the Fieldbus branch.
                                if (!DPI.Common.StatusCode.IsGood(_Device.Write("VA_SetupMode", true))) { DPI.Log.Error(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Error while putting actuator in Setup Mode"); }
                                else
                                {
                                    _StatusUpdateEvent.Publish(new StatusInfo() { Type = EventType.VA_ActuatorModeState, Value = "Setup" });
                                }
                            }
                            else { return false; }
                        }
                    }
                }
            }
            catch (Exception ex) { DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Error while putting actuator in Setup Mode", ex); return false; }
            // Also reached when no prompt was needed because the actuator already reported setup
            // mode.
            return true;
        }

        /// <summary>
        /// Launches the view, report or action named by viewName. Most cases construct a view and
        /// dispose it right after the constructor, while some call ShowDialog first and dispose
        /// once the modal call returns. A name matching no case only logs and updates the widget
        /// info.
        /// </summary>
        public override void LaunchEvent(string viewName)
        {

            // Nothing happens, not even logging, when viewName is null or empty or when the view
            // model is not active.
            if (!string.IsNullOrEmpty(viewName) && IsActive)
            {
                DPI.Log.Info($"{viewName} is launched.");
                if (_Device != null)
                {
                    // The device is given the launched view's name for the duration of the switch.
                    // The block after the switch hands it WidgetSetName again.
                    _Device.UpdateWidgetInfo(viewName);
                }
   
                switch (viewName)
                {
                    // These eight command names share one dialog class, which is passed viewName
                    // so one class serves all of them.
                    case "BackupAndRestore":
                    case "Timezone":
                    case "ResetMCU":
                    case "DaylightSaving":
                    case "ChangePassword":
                    case "SetDateAndTime":
                    case "TeachIn":
                    case "SetSmartCode":
                        // Shown modally; Dispose runs only after the dialog closes.
                        RTSCommand rtsCommandView = new RTSCommand(UnityContainer, EventAggregator, _Device, viewName);
                        rtsCommandView.ShowDialog();
                        rtsCommandView.Dispose();
                        break;
                    // The three permission pages share one write-access dialog, told apart by
                    // viewName.
                    case "CommandsPermissions":
                    case "ParameterCategoryPermissions":
                    case "ParametersFunctionPermissions":
                        RTSWriteAcessCommand rtsWriteAcessView = new RTSWriteAcessCommand(UnityContainer, EventAggregator, _Device, viewName);
                        rtsWriteAcessView.ShowDialog();
                        rtsWriteAcessView.Dispose();
                        break;
                    case "HistoryLogs":
                        // The same HistoryLogs class serves both menu entries; the last argument
                        // is false here and true for the detailed entry.
                        HistoryLogs historylogs = new HistoryLogs(UnityContainer, EventAggregator, _Device, false);
                        historylogs.Dispose();
                        break;
                    case "DetailedHistoryLogs":
                        HistoryLogs detailedHistoryLogs = new HistoryLogs(UnityContainer, EventAggregator, _Device, true);
                        detailedHistoryLogs.Dispose();
                        break;
                    case "CardReportViewer":
                        CardReportViewer cardReportViewer = new CardReportViewer(UnityContainer, EventAggregator, _Device);
                        cardReportViewer.Dispose();
                        break;
                    case "SetpointRevolutionSpeedView":
                        SetpointRevolutionSpeedView setpointRevolutionSpeedView = new SetpointRevolutionSpeedView(UnityContainer, EventAggregator, _Device);
                        setpointRevolutionSpeedView.Dispose();
                        break;
                    case "SetUserLevel":
                        SetUserLevel setUserLevel = new SetUserLevel(UnityContainer, EventAggregator, _Device);
                        setUserLevel.Dispose();
                        break;
                    case "SetLocalDisplayPassword":
                        SetLocalDisplayPassword setLocalDisplayPassword = new SetLocalDisplayPassword(UnityContainer, EventAggregator, _Device);
                        setLocalDisplayPassword.Dispose();
                        break;
                    case "EventLogViewerWindow":
                        EventLogView eventLogView = new EventLogView(UnityContainer, EventAggregator, _Device,viewName);
                        eventLogView.Dispose();
                        break;
                    case "WriteProtect":
                        WriteProtectView writeProtect = new WriteProtectView(UnityContainer, EventAggregator, _Device);
                        writeProtect.Dispose();
                        break;
                    case "ProtocolMode":
                        // ProtocolModeView receives null as its fourth argument here.
                        ProtocolModeView protocolMode = new ProtocolModeView(UnityContainer, EventAggregator, _Device, null);
                        protocolMode.Dispose();
                        break;
                    case "ActivateFaultState":
                        FaultStateView faultState = new FaultStateView(UnityContainer, EventAggregator, _Device);
                        faultState.Dispose();
                        break;
                    case "ModifyStrokeLimits":
                        ModifyStrokeLimitsView modifyStrokeLimits = new ModifyStrokeLimitsView(UnityContainer, EventAggregator, _Device);
                        modifyStrokeLimits.Dispose();
                        break;
                    case "FDIControl":
                        FDIControlView fdiControl = new FDIControlView(UnityContainer, EventAggregator, _Device);
                        fdiControl.Dispose();
                        break;
                    case "BUSInformation":
                        BusInformation busInformation = new BusInformation(UnityContainer, EventAggregator, _Device);
                        busInformation.ShowDialog();
                        busInformation.Dispose();
                        break;
                    // A factory-level password dialog guards this view. The dialog is constructed
                    // and its PwdMatchStatus is read straight afterwards. A mismatch breaks out of
                    // the switch without opening the view, and the if/else below only copies that
                    // status into the local flag.
                    case "RTSActuatorType":
                        bool pwdMatchStatusR12 = true;
                        string selectedValue1 = "FACTORY";
                        VAPasswordDialog passwordR12 = new VAPasswordDialog(AppLocalizeResources.AppResourceProvider, selectedValue1, AppLocalizeResources.AppResourceProvider.GetString("res_EnterFactoryPassword"));
                        if (passwordR12.PwdMatchStatus)
                        {
                            pwdMatchStatusR12 = true;
                        }
                        else
                        {
                            pwdMatchStatusR12 = false;
                        }
                        if (!pwdMatchStatusR12)
                        {
                            break;
                        }
                        Views.RTSActuatorType.RTSActuatorTypeView rts12 = new Views.RTSActuatorType.RTSActuatorTypeView(UnityContainer, EventAggregator,_Device);
                        rts12.ShowDialog();
                        rts12.Dispose();
                        break;
                    // Same factory-password guard as RTSActuatorType. A mismatch breaks out before
                    // the default-password view is created.
                    case "RTSDefaultPassword":
                        bool pwdMatchStatus12 = true;
                        string selectedValue12 = "FACTORY";
                        VAPasswordDialog password12 = new VAPasswordDialog(AppLocalizeResources.AppResourceProvider, selectedValue12, AppLocalizeResources.AppResourceProvider.GetString("res_EnterFactoryPassword"));
                        if (password12.PwdMatchStatus)
                        {
                            pwdMatchStatus12 = true;
                        }
                        else
                        {
                            pwdMatchStatus12 = false;
                        }
                        if (!pwdMatchStatus12)
                        {
                            break;
                        }
                        Views.RTSDefaultPassword.RTSDefaultPasswordView rts = new Views.RTSDefaultPassword.RTSDefaultPasswordView(UnityContainer, EventAggregator,_Device);
                        rts.ShowDialog();
                        rts.Dispose();
                        break;
                    // Needs the factory password and then a warning confirmation. A wrong password
                    // just breaks out. Answering No to the warning returns from LaunchEvent at
                    // once, so the widget reset and the closing log after the switch are skipped
                    // for that path.
                    case "SetConnectionPassword":
                        string selectedValue2 = "FACTORY";
                        VAPasswordDialog password = new VAPasswordDialog(AppLocalizeResources.AppResourceProvider, selectedValue2, AppLocalizeResources.AppResourceProvider.GetString("res_EnterFactoryPassword"));
                        if (password.PwdMatchStatus)
                        {
                            if (VAMessageBox.Show_YesNo(AppLocalizeResources.AppResourceProvider, "res_WarningFactorySettingsChange", "res_ApplicationTitle", MessageIcon.WarningIcon) == System.Windows.MessageBoxResult.No)
                            {
                                return;
                            }
                            else
                            {
                                SetConnectionPasswordView setConnectionPasswordView = new SetConnectionPasswordView(UnityContainer, EventAggregator, _Device);
                            }
                        }
                        break;
                    // Keeps a single screenshot window. If one is already among the application's
                    // windows, it is restored to the normal window state instead of a second one
                    // being opened.
                    case "ActuatorDisplayScreenshotWindow":
                        bool screenshotWindowAlreadyOpen = false;
                        // The scan runs only when the application has more than one window open.
                        if (System.Windows.Application.Current.Windows.Count > 1)
                        {
                            foreach (System.Windows.Window window in System.Windows.Application.Current.Windows)
                            {
                                if (window is ActuatorDisplayScreenshotWindow)
                                {
                                    window.WindowState = System.Windows.WindowState.Normal;
                                    screenshotWindowAlreadyOpen = true;
                                    break;
                                }
                            }
                        }
                        if (screenshotWindowAlreadyOpen)
                        {
                            break;
                        }
                        ActuatorDisplayScreenshotWindow actuatorDisplayScreenshotWindow = new ActuatorDisplayScreenshotWindow(UnityContainer, EventAggregator,_Device);
                        // Shown with Show rather than ShowDialog and not disposed here, so it
                        // stays open after LaunchEvent returns.
                        actuatorDisplayScreenshotWindow.Show();
                        break;
                    case "EncoderInformation":
                        EncoderInformation encoderInformation = new EncoderInformation(UnityContainer, EventAggregator, _Device);
                        encoderInformation.Dispose();
                        break;
                    // The three restart operations share one view, told apart by viewName.
                    case "RestartProcessor":
                    case "RestartDefaults":
                    case "RestartResource":
                        RestartOperationsView restartOperationView = new RestartOperationsView(UnityContainer, EventAggregator, _Device, viewName);
                        restartOperationView.Dispose();
                        break;
                    case "OpenOrModifyTag":
                        // This case and the tag, scheduler, audit, security and user cases after
                        // it pass ResourceProvider instead of _Device, so they do not depend on a
                        // device being selected.
                        TagManagementView tagManagementView = new TagManagementView(UnityContainer, EventAggregator, ResourceProvider);
                        tagManagementView.Dispose();
                        break;

                    case "BatchRunner":
                        BatchRunnerView br = new BatchRunnerView(UnityContainer, EventAggregator, ResourceProvider, _Device);
                        br.Dispose();
                        break;
                    case "Scheduler":
                        TaskSchedulerView tasks = new TaskSchedulerView(UnityContainer, EventAggregator, ResourceProvider);
                        tasks.Dispose();
                        break;
                    case "AuditLogViewer":
                        AuditLogViewer auditViewer = new AuditLogViewer(UnityContainer, EventAggregator, ResourceProvider);
                        auditViewer.Dispose();
                        break;
                    case "SecurityGroups":
                        SecurityGroupsView secgroups = new SecurityGroupsView(UnityContainer, EventAggregator, ResourceProvider);
                        secgroups.Dispose();
                        break;
                    case "Users":
                        UsersView users = new UsersView(UnityContainer, EventAggregator, ResourceProvider);
                        users.Dispose();
                        break;
                    case "TagGroupNames":
                        TagGroupNamesView taggrpnames = new TagGroupNamesView(UnityContainer, EventAggregator, ResourceProvider);
                        taggrpnames.Dispose();
                        break;
                    case "TagGroupSelections":
                        TagGroupsSelectionsView tagselections = new TagGroupsSelectionsView(UnityContainer, EventAggregator, ResourceProvider);
                        tagselections.Dispose();
                        break;
                    // ImportTagData reports through two ref flags as well as its return value. An
                    // invalid file format shows no message. A canceled import shows the warning
                    // asking for a valid tag data file. Otherwise the returned flag picks the
                    // success or failure message.
                    case "ImportTagData":
                        {
                            bool resultFlag = true;
                            bool fileFormatValidFlag = true;
                            bool isNotCanceledFlag = true;
                            ImportTagDataViewModel importTagDataViewModel = new ImportTagDataViewModel(UnityContainer, EventAggregator, ResourceProvider);
                            resultFlag = importTagDataViewModel.ImportTagData(ref fileFormatValidFlag, ref isNotCanceledFlag);
                            if (fileFormatValidFlag)
                            {
                                if (isNotCanceledFlag)
                                {
                                    if (resultFlag)
                                    {
                                        VAMessageBox.Show(AppLocalizeResources.AppResourceProvider, "res_SelectedTagDataImportedSuccessfully", "res_ApplicationTitle", MessageIcon.InformationIcon);
                                    }
                                    else
                                    {
                                        VAMessageBox.Show_OkHelp(AppLocalizeResources.AppResourceProvider, "res_SelectedTagDataImportUnsuccessful", "res_ApplicationTitle", MessageIcon.ErrorIcon);
                                    }
                                }
                                else
                                {
                                    VAMessageBox.Show_OkHelp(AppLocalizeResources.AppResourceProvider, "res_SelectedValidTagDataFile", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                }
                            }
                            // The import view model is disposed whichever message, if any, was
                            // shown.
                            importTagDataViewModel.Dispose();
                        }
                        break;
                    case "ExportTagData":
                        ExportTagDataView viewData = new ExportTagDataView(UnityContainer, EventAggregator, ResourceProvider);
                        viewData.Dispose();
                        break;
                    case "Exit":
                        // Closes the first window in the application's window collection.
                        System.Windows.Application.Current.Windows[0].Close();
                        break;
                    case "Preferences":
                        PreferenceView preferences = new PreferenceView(UnityContainer, EventAggregator, ResourceProvider);
                        preferences.Dispose();
                        break;
                    case "ReportError":
                        // The error report dialog starts with two empty strings for its text
                        // arguments.
                        ErrorReporting submitError = new ErrorReporting(ResourceProvider, string.Empty, string.Empty);
                        submitError.ShowDialog();
                        submitError.Dispose();
                        break;
                    case "AboutDCMlink":
                        AboutWindow aboutApp = new AboutWindow(ResourceProvider);
                        aboutApp.ShowDialog();
                        aboutApp.Dispose();
                        break;
                    case "LegalInfo":
                        // Logs both the opening and the closing of the modal legal dialog, so the
                        // two entries bracket the time it was open.
                        DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "LegalInfo window is launched.");

                        {
                            LegalInfo legalinfo = new LegalInfo(ResourceProvider);
                            legalinfo.ShowDialog();
                            DPI.Log.Info(Thread.CurrentThread.ManagedThreadId, System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "LegalInfo window is closed.");
                            break;
                        }
                    case "CompactDatabase":
                        {
                            // Compaction runs on a new thread while the calling thread builds a
                            // progress window. Its outcome is recorded only in the audit log under
                            // the current user's name, and a null Database is audited as a
                            // failure.
                            Thread compactDatabasetTask = new Thread(delegate ()
                            {
                                if (Database != null)
                                {
                                    if (Database.Compact())
                                    {
                                        DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Compact is successful", DPI.Common.EventCategories.UserEvents);
                                    }
                                    else
                                    {
                                        DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Compact is not successful", DPI.Common.EventCategories.UserEvents);
                                    }
                                }
                                else
                                {
                                    DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Compact is not successful", DPI.Common.EventCategories.UserEvents);
                                }
                            });
                            compactDatabasetTask.Start();
                            // Built after Start, so the worker may already be running or finished
                            // when this window is created; nothing here joins the thread.
                            VAProgressBarWindow progressBarWindow = new VAProgressBarWindow(UnityContainer, ResourceProvider.GetString("res_CompactDatabase"));
                            break;
                        }
                    case "RepairDatabase":
                        {
                            // Same pattern as CompactDatabase, with Repair in place of Compact and
                            // its own audit texts.
                            Thread repairDatabasetTask = new Thread(delegate ()
                            {
                                if (Database != null)
                                {
                                    if (Database.Repair())
                                    {
                                        DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Repair is successful", DPI.Common.EventCategories.UserEvents);
                                    }
                                    else
                                    {
                                        DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Repair is not successful", DPI.Common.EventCategories.UserEvents);
                                    }
                                }
                                else
                                {
                                    DPI.Log.AuditLog(UserGroupModel.UserInfo.UserName, string.Empty, "Database Repair is not successful", DPI.Common.EventCategories.UserEvents);
                                }
                            });
                            repairDatabasetTask.Start();
                            VAProgressBarWindow progressBarWindow = new VAProgressBarWindow(UnityContainer, ResourceProvider.GetString("res_RepairDatabase"));
                            break;
                        }
                    case "SwitchtoDatabase":
                        // When the current connection type is ODBC, SwitchToSQLServer is opened;
                        // any other type opens SwitchToSQLCE. Database is read without a null
                        // check in this case.
                        if (Database.DatabaseConnectionType.Equals(PRINENOR.Database.DatabaseConnectionType.ODBC))
                        {
                            SwitchToSQLServer sqlServer = new SwitchToSQLServer(UnityContainer, EventAggregator, ResourceProvider);
                            sqlServer.Dispose();
                        }
                        else
                        {
                            SwitchToSQLCE sqlCE = new SwitchToSQLCE(UnityContainer, EventAggregator, ResourceProvider);
                            sqlCE.Dispose();
                        }
                        break;
                    case "DCMlinkOnWeb":
                        // Opens a fixed web address through the shell's default handler for it.
                        System.Diagnostics.Process.Start(@"https://www.valve-tools.example/catalog/dcmlink-software");
                        break;
                    case "UpdateOnline":
                        // The update check is built with the selected node's user name; the other
                        // constructor arguments are fixed values.
                        CheckDCMlinkUpdate checkupdate = new CheckDCMlinkUpdate(UnityContainer, true, _SelectedNode.UserName, false, false, string.Empty);
                        checkupdate.CheckForUpdate();
                        break;
                    case "UpdateOffline":
                        UpdaterView updater = new UpdaterView(UnityContainer);
                        // Offline update goes through UpdaterView directly, without the dispose
                        // pattern the other views use.
                        updater.PerformOfflineDownload();
                        break;
                    case "CustomReport":
                        Reports.CustomReportView customReview = new Reports.CustomReportView(UnityContainer, EventAggregator, ResourceProvider);
                        customReview.Dispose();
                        break;
                    case "CurrentDataSet":
                        {
                            // The current-dataset report needs a device and a selected dataset id;
                            // each missing piece shows the same warning and ends the case.
                            if (_Device == null)
                            {
                                VAMessageBox.Show(AppLocalizeResources.AppResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                break;
                            }
                            if (string.IsNullOrEmpty(_Device.GetSelectedDataSetId()))
                            {
                                VAMessageBox.Show(_Device.ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                break;
                            }
                            // A null print configuration ends the case with no message.
                            PrintConfigData printConfigData = GetPrintConfigData(_Device.Identity.DeviceTag);
                            if (printConfigData == null)
                            {
                                break;
                            }
                            // Maps the current widget set to the resource key for the report
                            // label. For example, TorqueCurveWidget and XTERS232TorqueCurveWidget
                            // both give res_TorqueCurve. A widget not listed gives an empty key,
                            // which is still passed to GetString.
                            string labelKey = _Device.WidgetSetName == "StatusMonitorWidget" ? "res_StatusMonitor" : (_Device.WidgetSetName == "DetailedSetUpWidget" ? "res_DetailedSetup" : (_Device.WidgetSetName == "TorqueProfileWidget" ? "res_TorqueProfile" : (_Device.WidgetSetName == "MaxTorqueProfileWidget" ? "res_MaxTorqueProfile" : (_Device.WidgetSetName == "PSTFSTTorqueProfileWidget" ? "res_PSTFSTTorqueProfile" : (_Device.WidgetSetName == "TorqueCurveWidget" ? "res_TorqueCurve" : (_Device.WidgetSetName == "XTERS232TorqueCurveWidget" ? "res_TorqueCurve" : (_Device.WidgetSetName == "PSTCurveWidget" ? "res_PSTCurve" : (_Device.WidgetSetName == "EFSCurveWidget" ? "res_EFSCurve" : (_Device.WidgetSetName == "PressureProfileWidget" ? "res_PressureProfile" : (_Device.WidgetSetName == "SelfCalibrationPressureProfileWidget" ? "res_SelfCalibration" : (_Device.WidgetSetName == "FactorySettingWidget" ? "res_FactorySettings" : string.Empty)))))))))));

                            printConfigData.IsTagHeaderRequired = true;
                            // Only the current widget and its selected dataset are added under
                            // this device's tag.
                            printConfigData.TagViewCollection.Add(_Device.Identity.DeviceTag, new List<ReportData> { new ReportData { WidgetName = _Device.WidgetSetName, DatasetID = _Device.GetSelectedDataSetId(), Label = _Device.ResourceProvider.GetString(labelKey) } });
                            GenerateReport(printConfigData, ReportGenerationType.Current);
                        }
                        break;
                    // The quick report gathers datasets for a fixed list of twelve widget names,
                    // the same twelve the label map in CurrentDataSet covers.
                    case "QuickReport":
                        {
                            if (_Device == null)
                            {
                                VAMessageBox.Show(AppLocalizeResources.AppResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                                break;
                            }
                            List<string> widgetsLists = new List<string> { "StatusMonitorWidget", "DetailedSetUpWidget", "TorqueProfileWidget", "MaxTorqueProfileWidget", "PSTFSTTorqueProfileWidget", "TorqueCurveWidget", "XTERS232TorqueCurveWidget", "PSTCurveWidget", "EFSCurveWidget", "PressureProfileWidget", "SelfCalibrationPressureProfileWidget", "FactorySettingWidget" };
                            List<ReportData> dataSetCollection = GetReportDataCollection(_Device.Identity.DeviceTag, widgetsLists, _Device.Identity.DeviceModel);
                            // Generates only if at least one returned entry has a non-empty
                            // DatasetID. For example, twelve entries that all have empty ids count
                            // as zero and lead to the stop message.
                            if (dataSetCollection != null && dataSetCollection.Count(reportDataItem => !string.IsNullOrEmpty(reportDataItem.DatasetID)) > 0)
                            {
                                PrintConfigData printConfigData = GetPrintConfigData(_Device.Identity.DeviceTag);
                                if (printConfigData == null)
                                {
                                    break;
                                }
                                printConfigData.TagViewCollection.Add(_Device.Identity.DeviceTag, dataSetCollection);
                                printConfigData.IsTagHeaderRequired = true;
                                printConfigData.IsQuickReport = true;
                                GenerateReport(printConfigData, ReportGenerationType.Quick);
                            }
                            else
                            {
                                // Reached when the collection is null or every entry has an empty
                                // dataset id.
                                VAMessageBox.Show(_Device.ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpenTag", "res_ApplicationTitle", MessageIcon.StopIcon);
                            }
                        }
                        break;
                    case "PrinterSetup":
                        // A null device is only written to the log here; the user sees no message,
                        // unlike the two report cases above.
                        if (_Device == null)
                        {
                            DPI.Log.Error("NavigationViewModel::LaunchEvent() - Device instance is null");
                        }
                        else if (string.IsNullOrEmpty(_Device.GetSelectedDataSetId()))
                        {
                            VAMessageBox.Show(_Device.ResourceProvider, "res_NoSaveDatasetIsCurrentlyOpen", "res_ApplicationTitle", MessageIcon.WarningIcon);
                        }
                        else
                        {
                            // Unlike the other report cases, this builds PrintConfigData straight
                            // from the device tag instead of calling GetPrintConfigData.
                            PrintConfigData printConfigData = new PrintConfigData(_Device.Identity.DeviceTag);
                            if (printConfigData == null)
                            {
                                break;
                            }
                            PrintDialog printDialog = new PrintDialog();

                            // Cancelling the Windows Forms print dialog ends the case with nothing
                            // printed.
                            if (printDialog.ShowDialog() == DialogResult.OK)
                            {
                                // These flags send the report to the chosen printer as a
                                // background task, with IsSaveAs cleared.
                                printConfigData.IsPrintTo = true;
                                printConfigData.IsSaveAs = false;
                                printConfigData.IsBackgroundTask = true;
                                printConfigData.IsTagHeaderRequired = true;
                                printConfigData.IsQuickReport = false;
                                printConfigData.Printer = printDialog.PrinterSettings.PrinterName;

                                // Unlike CurrentDataSet, this ReportData is given no Label.
                                printConfigData.TagViewCollection.Add(_Device.Identity.DeviceTag, new List<ReportData> { new ReportData { WidgetName = _Device.WidgetSetName, DatasetID = _Device.GetSelectedDataSetId() } });
                                GenerateReport(printConfigData, ReportGenerationType.Current);
                            }
                        }
                        break;
                }
                // Runs after every case that breaks, but not after the early return in
                // SetConnectionPassword.
                if (_Device != null)
                {
                    // reset the current view as intended widget to preserve it for upcoming updates.
                    _Device.UpdateWidgetInfo(_Device.WidgetSetName);
                }
                // Logged once the case has returned, which for modal dialogs is after they close
                // and for modeless ones right after they open.
                DPI.Log.Info($"{viewName} is Closed.");
            }

        }

        /// <summary>
        /// Searches, for every host under Root, its first DataBaseNode child and then each stream
        /// under it for a device with the same display string and protocol type. Both must match,
        /// so the same display string on another protocol counts as absent.
        /// </summary>
        private bool CheckNodeExist(DPI.Windows.INode deviceNode)
        {
            bool isExist = false;
            // The break only leaves the stream loop of the current host. ForEach still visits
            // later hosts, but once isExist is true nothing sets it back to false.
            Root.ForEach(delegate (DPI.Windows.INode hostNode)
            {
                DPI.Windows.INode ccNode = hostNode.Childrens.Where(N => N is DPI.Windows.DataBaseNode).FirstOrDefault();
                if (ccNode != null)
                {
                    foreach (DPI.Windows.INode streamNode in ccNode.Childrens)
                    {
                        if (streamNode.Childrens.Where(DN => DN.DisplayString == deviceNode.DisplayString && (DN as DPI.Windows.DeviceNode).DeviceInfo.ProtocolType == (deviceNode as DPI.Windows.DeviceNode).DeviceInfo.ProtocolType).FirstOrDefault() != null)
                        {
                            isExist = true;
                            break;
                        }
                    }
                }
            });
            return isExist;
        }
        /// <summary>
        /// Switches the device to the widget in widgetInfo, guarding unsaved dataset changes. Does
        /// nothing when there is no device, when the identity is null or lacks DEVICETAG, or when
        /// the node is null.
        /// </summary>
        protected void LoadWidget(WidgetInfo widgetInfo)
        {
            if (_Device != null)
            {
                if (_Device.Identity == null || !_Device.Identity.ContainsKey("DEVICETAG") || (DPI.Windows.Node)widgetInfo.ObjectNode == null)
                {
                    return;
                }
                // Asking for the widget already showing on the same device tag is ignored, so no
                // prompt or reload happens.
                if (((DPI.Windows.Node)widgetInfo.ObjectNode).DisplayString.Equals(_Device.Identity["DEVICETAG"]) && widgetInfo.WidgetName.Equals(_Device.WidgetSetName))
                {
                    return;
                }
                // The save prompt appears only when the save button is enabled and the current
                // widget is not one of the four named, which never trigger it.
                if (_Device.IsSaveDatasetButtonEnabled && !_Device.WidgetSetName.Equals("ValveControlWidget") && !_Device.WidgetSetName.Equals("ConnectionLoggerWidget") && !_Device.WidgetSetName.Equals("DataLoggerWidget") && !_Device.WidgetSetName.Equals("EOLToolWidget"))
                {
                    // Answering No here discards the changes and loads the requested widget.
                    if (VAMessageBox.Show_YesNo(AppLocalizeResources.AppResourceProvider, "res_DataSetNotSaved", "res_ApplicationTitle", MessageIcon.QuestionIcon, false) == System.Windows.MessageBoxResult.Yes)
                    {
                        System.Windows.MessageBoxResult messageBoxResult = System.Windows.MessageBoxResult.Yes;
                        // Factory settings and detailed setup get a second question. Answering No
                        // there loads the new widget without saving.
                        if (_Device.WidgetSetName == "FactorySettingWidget" || _Device.WidgetSetName == "DetailedSetUpWidget")
                        {
                            messageBoxResult = VAMessageBox.Show_YesNo(AppLocalizeResources.AppResourceProvider, "res_SavedConfigurationNotMatch", "res_Configuration", MessageIcon.QuestionIcon, false);
                        }
                        if (messageBoxResult == System.Windows.MessageBoxResult.Yes)
                        {
                            // If the save operation returns false, nothing is loaded and the save
                            // flag stays set, so the current widget remains in place.
                            if (_Device.Controller.ExecuteOperation("SaveDataSetOperation"))
                            {
                                VAMessageBox.Show(AppLocalizeResources.AppResourceProvider, _Device.ResourceProvider.GetString("res_DatasetSavedMessage"), _Device.ResourceProvider.GetString("res_Configuration"), MessageIcon.InformationIcon);
                                // In every path that loads, the save flag is cleared only after
                                // LoadWidgetAndPublishEvents has run.
                                LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                                _Device.IsSaveDatasetButtonEnabled = false;
                            }
                        }
                        else
                        {
                            LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                            _Device.IsSaveDatasetButtonEnabled = false;
                        }
                    }
                    else
                    {
                        LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                        _Device.IsSaveDatasetButtonEnabled = false;
                    }
                }
                else
                {
                    LoadWidgetAndPublishEvents(widgetInfo.WidgetName);
                    _Device.IsSaveDatasetButtonEnabled = false;
                }
            }
        }

        /// <summary>
        /// Starts from true and only a failed check clears it. A node with no CONNECTIONTYPE entry,
        /// or with a type not tested below, counts as connected.
        /// </summary>
        internal bool IsDeviceConnected(DPI.Windows.DeviceNode selectedNode)
        {
            bool isConnected = true;
            if (selectedNode.DeviceInfo.ContainsKey("CONNECTIONTYPE"))
            {
                // The two serial Modbus types and the RS485 multiplexer count as disconnected when
                // the node's ComPort is not among the ports GetModbusPorts returns.
                if (selectedNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtu") || selectedNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.rtuSlave") || selectedNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.multiplexer.rs485"))
                {
                    if (!DPI.Util.ComPortHelper.GetModbusPorts().Contains(selectedNode.ComPort))
                        isConnected = false;
                }
            }
            // A HART serial connection counts as disconnected when its ComPort is not among the
            // ports GetHartPorts returns.
            if (selectedNode.DeviceInfo.ContainsKey("CONNECTIONTYPE") && selectedNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.hart.serial.bel202"))
            {
                if (!DPI.Util.ComPortHelper.GetHartPorts().Contains(selectedNode.ComPort))
                    isConnected = false;
            }
            else if (selectedNode.DeviceInfo.ContainsKey("CONNECTIONTYPE") && selectedNode.DeviceInfo["CONNECTIONTYPE"].Equals("dpi.modbus.serial.tcp"))
            {
                // For Modbus TCP both checks must fail. For example, a host that does not answer
                // ping but whose TCP port check passes stays connected. A missing IPADDRESS or
                // TCPPORT key skips the matching check and leaves the result true.
                if (selectedNode.DeviceInfo.ContainsKey("IPADDRESS") && !DPI.Util.ComPortHelper.PingHost(selectedNode.DeviceInfo["IPADDRESS"]))
                {
                    if (selectedNode.DeviceInfo.ContainsKey("TCPPORT") && !DPI.Util.ComPortHelper.CheckAvailableTCPPort(Convert.ToInt32(selectedNode.DeviceInfo["TCPPORT"])))
                    {
                        isConnected = false;
                    }
                }
            }
            // The Modbus serial test and the HART/TCP tests are independent ifs, but a node has
            // one CONNECTIONTYPE, so at most one of them applies.
            return isConnected;
        }



    }
}
