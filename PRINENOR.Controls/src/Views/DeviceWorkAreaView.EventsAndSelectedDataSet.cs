/*
 * Handles widget events and the data set selection for the device work area view. UpdateEvent
 * moves each WidgetInfo onto the UI thread, and UpdatePublishedEvents then branches on its event
 * name and the device's widget set name. Depending on the branch it stops monitoring,
 * unsubscribes, shows a message box or enables the save and archive buttons. UpdateSelectedDataSet
 * builds a data set's display text from its ActualValue, read as a date, and from the profile type
 * in the TagProfile table, which GetProfileType turns into a label. The other helpers read the
 * combo box selection, build audit text, delete a graph image named after a data set, and switch
 * the graph's chart and zoom controls on or off.
 */
using DPI;
using DPI.Controls;
using DPI.Hart.Network;
using DPI.MODBUS.Network;
using DPI.Network;
using DPI.NetworkSupport;
using DPI.RTS.Network;
using DPI.UI;
using DPI.UnityInterface;
using DPI.XTERS232.Network;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Unity;
using DPI.FF.Network;
using System.Reflection;
using System.Linq;
using VA.Database;
using VA.EFS;

namespace PRINENOR.Controls.Views
{
    /// <summary>
    /// Interaction logic for DeviceWorkAreaView.xaml
    /// </summary>
    public partial class DeviceWorkAreaView : UserControl, IDisposable, INotifyPropertyChanged
    {
        #region Private_Methods
        /// <summary>
        /// Checks run in order and the first match wins; an unrecognised value gives an empty
        /// string. Each enum member is converted to Int16 before it is compared with the int
        /// argument.
        /// </summary>
        private string GetProfileType(int profileType)
        {
            // This one profile type gives two labels: "PST Curve" when the widget set is
            // PSTCurveWidget, otherwise "PST Torque".
            if (profileType == Convert.ToInt16(ProfileType.PSTTorqueProfileType))
            {
                if (Device.WidgetSetName.Equals("PSTCurveWidget"))
                {
                    return "PST Curve";
                }
                return "PST Torque";
            }
            if (profileType == Convert.ToInt16(ProfileType.EFSCurve))
            {
                return "EFS Curve";
            }
            if (profileType == Convert.ToInt16(ProfileType.EFSReferenceCurve))
            {
                return "EFS Reference Curve";
            }
            if (profileType == Convert.ToInt16(ProfileType.FSTTorqueProfileType))
            {
                return "FST Torque";
            }
            if (profileType == Convert.ToInt16(ProfileType.PSTArchiveTorqueProfileType))
            {
                return "PST Archive Torque";
            }
            if (profileType == Convert.ToInt16(ProfileType.FSTArchiveTorqueProfileType))
            {
                return "FST Archive Torque";
            }
            // TorqueProfileType is labelled "Torque" only for device models outside the five
            // listed here. For those five models the check below returns "Torque Profile" instead.
            if ((profileType == Convert.ToInt16(ProfileType.TorqueProfileType))
                && (!((DPI.Network.Device)Device).Identity.DeviceModel.Equals("XTE3000"))
                && (!((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON3000"))
                && (!((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON2000"))
                && (!((DPI.Network.Device)Device).Identity.DeviceModel.Equals("EFS"))
                && (!((DPI.Network.Device)Device).Identity.DeviceModel.Equals("F01")))
            {
                return "Torque";
            }
            else
                if (profileType == Convert.ToInt16(ProfileType.ArchiveTorqueProfileType))
                {
                    return "Archive Torque";
                }
            if (profileType == Convert.ToInt16(ProfileType.PSTPressureProfileType))
            {
                return "PST Pressure";
            }
            if (profileType == Convert.ToInt16(ProfileType.PSTArchivePressureProfileType))
            {
                return "PST Archived Pressure";
            }
            if (profileType == Convert.ToInt16(ProfileType.MaxTorqueProfileType))
            {
                return "Max Torque";
            }
            if (profileType == Convert.ToInt16(ProfileType.TorqueCurveType))
            {
                return "Torque Curve";
            }
            if (profileType == Convert.ToInt16(ProfileType.ReferenceTorqueCurveType))
            {
                return "Reference Torque Curve";
            }
            // This branch is reached only when the earlier TorqueProfileType check failed because
            // of the device model. Example: TorqueProfileType on an "ICON2000" device fails that
            // earlier check and returns here with "Torque Profile".
            if (profileType == Convert.ToInt16(ProfileType.TorqueProfileType))
            {
                if (((DPI.Network.Device)Device).Identity.DeviceModel.Equals("XTE3000")
                   || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON3000")
                   || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON2000")
                   || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("EFS")
                   || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("F01"))
                {
                    return "Torque Profile";
                }
            }
            if (profileType == Convert.ToInt16(ProfileType.PSTReferenceCurveType))
            {
                return "PST Reference Curve";
            }
            if (profileType == Convert.ToInt16(ProfileType.SelfCalibrationPressureProfileType))
            {
                return "Self Calibration Pressure";
            }
            return string.Empty;
        }
        #endregion

        #region Public_Methods
        /// <summary>
        /// Null input or a missing Device is ignored. Off the view's thread, the call is marshalled
        /// with a synchronous Dispatcher.Invoke, so the caller waits until the event has been
        /// handled. Exceptions from marshalling are discarded here; UpdatePublishedEvents logs its
        /// own.
        /// </summary>
        public void UpdateEvent(Controls.Events.WidgetInfo widgetInfo)
        {
            try
            {
                if (widgetInfo == null || Device == null)
                {
                    return;
                }

                if (this.Dispatcher.CheckAccess())
                {
                    UpdatePublishedEvents(widgetInfo);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdatePublishedEvents(widgetInfo);
                    }));
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Branches on the event name, and only the first matching branch runs. An exception in any
        /// branch is logged with the thread id and the assembly, type and method name.
        /// </summary>
        private void UpdatePublishedEvents(Controls.Events.WidgetInfo widgetInfo)
        {
            try
            {
                if (Device == null)
                {
                    return;
                }

                // A size-change event with no WidgetHolder falls through every later check and
                // does nothing.
                if (WidgetHolder != null && widgetInfo.EventName == "OnWindowSizeChangeEvent")
                {
                    HandleWindowSize();
                }
                else if (widgetInfo.EventName == "OnDeviceDisconnectUpdateEvent")
                {
                    // Monitoring widget sets stop monitoring, and profile, curve, logger and
                    // factory sets unsubscribe their values. Any other set gets only the message
                    // box, which is shown in all three cases.
                    if (Device.WidgetSetName == "StatusMonitorWidget" || Device.WidgetSetName == "ValveControlWidget")
                    {
                        StopMonitoring();
                    }
                    else if (Device.WidgetSetName == "PressureProfileWidget" 
                            || Device.WidgetSetName == "SelfCalibrationPressureProfileWidget"
                            || Device.WidgetSetName == "MaxTorqueProfileWidget"
                            || Device.WidgetSetName == "TorqueProfileWidget"
                            || Device.WidgetSetName == "TorqueCurveWidget"
                            || Device.WidgetSetName == "XTERS232TorqueCurveWidget"
                            || Device.WidgetSetName == "PSTFSTTorqueProfileWidget"
                            || Device.WidgetSetName == "FactorySettingWidget"
                            || Device.WidgetSetName == "DataLoggerWidget"
                            || Device.WidgetSetName == "PSTCurveWidget"
                            || Device.WidgetSetName == "EFSCurveWidget")
                    {
                        UnSubscribeValues();
                    }
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, "res_DeviceDisconnected", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);

                }
                else if (widgetInfo.EventName == "OnDeviceBusyEvent")
                {
                    // The localized res_DeviceBusy text is used as a format string, with the
                    // device tag filling its first placeholder.
                    VAMessageBox.Show(AppLocalizationConverter.AppResourceProvider, string.Format(AppLocalizationConverter.AppResourceProvider.GetString("res_DeviceBusy"), ((DPI.Network.Device)Device).Identity.DeviceTag), "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                }
                else if (widgetInfo.ObjectNode == null
                    && widgetInfo.EventName == "OnAutoStopAfterOneCompleteReadEvent"
                    && LoadedWidgetSetName == "StatusMonitorWidget")
                {
                    // These two read-completion branches need an event with no ObjectNode. They
                    // test LoadedWidgetSetName rather than Device.WidgetSetName.
                    AutoStopAfterOneCompleteRead();
                }
                else if (widgetInfo.ObjectNode == null
                    && widgetInfo.EventName == "OnOneTimeReadCompleted"
                    && (LoadedWidgetSetName == "StatusMonitorWidget"
                        || LoadedWidgetSetName == "ValveControlWidget"))
                {
                    ProgressbarStopAfterOneCompleteRead();
                }
                else
                    if (widgetInfo.EventName == "OnSelectedCallBackEvent")
                {
                    WidgetHolder.Focus();
                }
                else
                    if (widgetInfo.EventName == "OnControlValueChangeEvent")
                {
                    // The write button state depends on whether the first read/write option (index
                    // 0) is selected.
                    WriteButtonStatus(this.cmbRWValues.SelectedIndex == 0);
                }
                else
                    if (widgetInfo.EventName == "OnDatasetValueChangeEvent")
                {
                    // _IsNewDataSet is true only while the first data set is assigned, and it is
                    // cleared before that item is marked as changed. If DataSetCollection is
                    // empty, the item is null and the flag line throws; the catch below logs the
                    // exception.
                    this._IsNewDataSet = true;
                    this.SelectedDataSetItem = this.DataSetCollection.FirstOrDefault();
                    this._IsNewDataSet = false;
                    this.SelectedDataSetItem.IsDataSetValueChanged = true;
                }
                else
                    if (widgetInfo.EventName == "OnSubscribtionEvent"
                        && (Device.WidgetSetName.Equals("MaxTorqueProfileWidget") ||
                       Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget") ||
                       Device.WidgetSetName.Equals("TorqueProfileWidget") ||
                       Device.WidgetSetName.Equals("TorqueCurveWidget") ||
                       Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget") ||
                       Device.WidgetSetName.Equals("PSTCurveWidget") ||
                       Device.WidgetSetName.Equals("EFSCurveWidget")))
                {
                    if (!Device.IsDataBaseNodeSelected)
                    {
                        ArchiveButton.IsEnabled = SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
                    }
                }
                else
                    if (widgetInfo.EventName == "OnSubscribtionEvent")
                {
                    // Pressure profile sets enable only Save, whether or not a database node is
                    // selected.
                    if (Device.WidgetSetName.Equals("PressureProfileWidget") ||
                       Device.WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                    {
                        SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                "Exception raised: UpdateEvent : DeviceWorkArea", ex);
            }
        }

        /// <summary>
        /// The selected item's ActualValue is used both as a date for the display prefix and as the
        /// DatasetID key in the TagProfile table. Only the first matching ProfileType row is used.
        /// If nothing is selected, the method does nothing.
        /// </summary>
        internal void UpdateSelectedDataSet(string description)
        {
            DataSetValue selectedItem = GetSelectedDataSet();
            if (selectedItem != null)
            {
                object actualValueofDataSet = string.Format("{0:dd MMM yyyy HH:mm:ss}",
                        Convert.ToDateTime(selectedItem.ActualValue));

                _Database = _UnityContainer.Resolve<SQLDatabase>();
                string profiletype = _Database.ReadColumnbyValue("TagProfile",
                        "ProfileType", "DatasetID",
                        selectedItem.ActualValue).FirstOrDefault();

                // For widget sets not listed here, the caller's description is used unchanged,
                // after the date.
                if (Device.WidgetSetName == "MaxTorqueProfileWidget" || Device.WidgetSetName == "TorqueProfileWidget"
                    || Device.WidgetSetName == "TorqueCurveWidget"
                    || Device.WidgetSetName == "XTERS232TorqueCurveWidget"
                    || Device.WidgetSetName == "PressureProfileWidget"
                    || Device.WidgetSetName == "SelfCalibrationPressureProfileWidget"
                    || Device.WidgetSetName == "PSTFSTTorqueProfileWidget"
                    || Device.WidgetSetName == "PSTCurveWidget"
                    || Device.WidgetSetName == "EFSCurveWidget")
                {
                    // The CurveID row is read only for the five device models with PSTCurveWidget
                    // or EFSCurveWidget and a PST torque or EFS curve profile type. The curve id
                    // is appended straight after the label with no space. Example: label "PST
                    // Curve" and curve id "3" give "PST Curve3 " followed by the description.
                    if ((((DPI.Network.Device)Device).Identity.DeviceModel.Equals("XTE3000") || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON3000")
                        || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("ICON2000") || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("EFS")
                        || ((DPI.Network.Device)Device).Identity.DeviceModel.Equals("F01")) && (Device.WidgetSetName == "PSTCurveWidget"
                        || Device.WidgetSetName == "EFSCurveWidget")
                        && (Convert.ToInt32(profiletype) == Convert.ToInt16(ProfileType.PSTTorqueProfileType)
                        || Convert.ToInt32(profiletype) == Convert.ToInt16(ProfileType.EFSCurve)))
                    {
                        string curveId = _Database.ReadColumnbyValue("TagProfile", "CurveID",
                        "DatasetID",
                        selectedItem.ActualValue).FirstOrDefault();

                        description = GetProfileType(Convert.ToInt32(profiletype)) + curveId + " " + description;

                    }
                    else
                        description = GetProfileType(Convert.ToInt32(profiletype)) + " " + description;
                }
                // Final text is the formatted date (pattern "dd MMM yyyy HH:mm:ss"), a space, then
                // the built description.
                selectedItem.DisplayValue = String.Format("{0} {1}", actualValueofDataSet, description);

            }
        }

        /// <summary>
        /// Sets the view's button and the device's IsSaveDatasetButtonEnabled flag together, so
        /// both show the same state.
        /// </summary>
        internal void EnableSaveDataSetButton()
        {
            SaveDataSetButton.IsEnabled = Device.IsSaveDatasetButtonEnabled = true;
        }
        #endregion

        #region Internal_Methods
        /// <summary>
        /// Returns the ActualValue of the combo box selection, or an empty string when nothing is
        /// selected.
        /// </summary>
        internal string GetSelectedDataSetActualValue()
        {
            if (cmbDataSets.SelectedItem != null)
            {
                return (cmbDataSets.SelectedItem as DataSetValue).ActualValue;
            }
            return string.Empty;
        }

        /// <summary>
        /// The combo box selection takes priority. SelectedDataSetItem is used only when the combo
        /// box has no selection, and null is returned when neither is set.
        /// </summary>
        internal DataSetValue GetSelectedDataSet()
        {
            if (cmbDataSets.SelectedItem != null)
            {
                return (cmbDataSets.SelectedItem as DataSetValue);
            }
            else if (SelectedDataSetItem != null)
            {
                return SelectedDataSetItem;
            }
            return null;
        }

        /// <summary>
        /// The prefix depends on the widget set, followed by typeString and the item's
        /// DisplayValue. The three torque widget sets share the "Torque Profile-" prefix. Any
        /// widget set not listed returns an empty string.
        /// </summary>
        private string GetAuditLogMessage(DataSetValue selectedDataSetItem, string typeString)
        {
            string strLogAuditMessage = string.Empty;
            switch (Device.WidgetSetName)
            {
                case "DetailedSetUpWidget":
                    strLogAuditMessage = "Detailed Setup-" + typeString + selectedDataSetItem.DisplayValue;
                    break;
                case "TorqueProfileWidget":
                case "MaxTorqueProfileWidget":
                case "PSTFSTTorqueProfileWidget":
                    strLogAuditMessage = "Torque Profile-" + typeString + selectedDataSetItem.DisplayValue;
                    break;
                case "PressureProfileWidget":
                    strLogAuditMessage = "Pressuer Profile-" + typeString + selectedDataSetItem.DisplayValue;
                    break;
                case "FactorySettingWidget":
                    strLogAuditMessage = "Factory-" + typeString + selectedDataSetItem.DisplayValue;
                    break;
                case "StatusMonitorWidget":
                    strLogAuditMessage = "Status Monitor-" + typeString + selectedDataSetItem.DisplayValue;
                    break;
            }
            return strLogAuditMessage;
        }

        /// <summary>
        /// A null or empty id is ignored. The image name is built from the same date pattern as the
        /// display text, with colons replaced by underscores so it is a valid file name, plus
        /// ".Png". It is then looked up under the application path's "Report Images" folder.
        /// </summary>
        private void DeleteSavedGraph(string dataSetId)
        {
            if (string.IsNullOrEmpty(dataSetId))
            {
                return;
            }

            string tempImageName = string.Empty;

            tempImageName = string.Format("{0:dd MMM yyyy HH:mm:ss}", Convert.ToDateTime(dataSetId));

            tempImageName = tempImageName.Replace(':', '_') + ".Png";

            string tempImagePath = DPI.Application.App.Path + @"\" + @"Report Images\" + tempImageName;

            // A missing image is not an error; the delete happens only when the file exists.
            if (File.Exists(tempImagePath))
            {
                File.Delete(tempImagePath);
            }
        }

        /// <summary>
        /// The chart view and the three zoom images are always set to the same enabled state. If
        /// the GraphLayout control is missing, is not a VAGraphControl or has no chartView, nothing
        /// changes. Exceptions are logged rather than rethrown.
        /// </summary>
        private void EnableDisableChartAndZoomControls(bool isEnable)
        {
            try
            {
                VAGraphControl vAGraphControl = Device.Controller.GetControl("GraphLayout") as VAGraphControl;

                if (vAGraphControl != null && vAGraphControl.chartView != null)
                {
                    ((UIElement)vAGraphControl.chartView).IsEnabled = vAGraphControl.imgZoomIn.IsEnabled =
                        vAGraphControl.imgZoomOut.IsEnabled = vAGraphControl.imgZoomBack.IsEnabled = isEnable;

                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name,
                    "Exception raised: EnableDisableZoomControls() : DeviceWorkArea", ex);
            }
        }

        /// <summary>
        /// Ignored until a Device is assigned; after that it recomputes the write button from the
        /// read/write combo, as OnControlValueChangeEvent does.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.Device == null)
            {
                return;
            }
            WriteButtonStatus(this.cmbRWValues.SelectedIndex == 0);
        }
        #endregion


    }
}
