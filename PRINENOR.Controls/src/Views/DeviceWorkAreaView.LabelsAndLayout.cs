/*
 * Sets up the device work area's captions, tooltips and button visibility, sizes the widget area
 * to the main window, and closes secondary windows. It reads shared state: Device (its identity,
 * model, protocol, connection type, widget set name and resource strings), LoadedWidgetSetName,
 * and the named controls of the view. The label pass runs a fixed list of captions, then a series
 * of device-model and widget-set checks that show, hide, enable or relabel profile, diagnostics
 * and curve controls. It ends by applying tooltips. Dashboard control definitions separately
 * decide which named controls are visible for the loaded widget set.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DPI.Network;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using DPI.Widget;
using DPI.Common;
using DPI.Controls;
using DPI;
using DPI.Hart;
using PRINENOR.Database;
using PRINENOR.Core;
using System.Reflection;
using Microsoft.Practices.Composite.Events;
using DPI.Xml;
using DPI.Network.Xml;

namespace PRINENOR.Controls.Views
{
    public partial class DeviceWorkAreaView : UserControl, INotifyPropertyChanged
    {
        #region Private methods
        /// <summary>
        /// Apply localization and add tooltip to the controls inside DeviceWorkAreaView.xaml file.
        /// </summary>
        public void ApplyLables()
        {

            // Any exception in the label pass is logged and swallowed, so the controls set before
            // the failing step keep their new captions and the rest keep their old ones. A null
            // Identity or WidgetSetName throws here in the same way.
            try
            {
                // Only Device and its ResourceProvider are checked; the application-wide provider
                // used on the next lines is assumed to exist. Device strings come from
                // Device.ResourceProvider, shared strings from
                // AppLocalizationConverter.AppResourceProvider.
                if (Device == null || Device.ResourceProvider == null)
                    return;
                HelpButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_Help");
                CloseTagButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_CloseTag");
                // The polling pair reads res_StartPolling/res_StopPolling from the device
                // provider, while the advanced diagnostics pair below reads the same keys from the
                // application provider, so the two pairs can show different text.
                StartMonitorButton.Content = Device.ResourceProvider.GetString("res_StartPolling");
                StopMonitorButton.Content = Device.ResourceProvider.GetString("res_StopPolling");
                StartAdvancedDiagnostics.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_StartPolling");
                StopAdvancedDiagnostics.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_StopPolling");
                ReadButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_ReloadTabs");
                txtDataSet.Text = AppLocalizationConverter.AppResourceProvider.GetString("res_Dataset");
                AutoStopCheckBox.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_AutoStop");
                SplReadButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_ReloadTabs");
                UploadProfileButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_UploadProfile");
                UploadArchiveButton.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_UploadArchiveProfile");
                lblReadWriteParams.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_ReadWriteParams");
                lblToActuator.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_ToActuator");
                lblToDataset.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_ToDataset");
                cmbRWValues_Item1.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_EntireConfiguration");
                cmbRWValues_Item2.Content = AppLocalizationConverter.AppResourceProvider.GetString("res_CurrentTab");
                // Profile widgets on these four models use a separate diagnostics button instead
                // of the generic profile upload.
                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("Model500") || Device.Identity.DeviceModel.Equals("EHO") || Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    // TorqueProfileWidget qualifies for every model except M2CP; the PST/FST and
                    // pressure profile widget sets qualify for all four. For example, M2CP with
                    // PressureProfileWidget enters, but M2CP with TorqueProfileWidget does not.
                    if ((Device.WidgetSetName.Equals("TorqueProfileWidget") && !Device.Identity.DeviceModel.Equals("M2CP")) || Device.WidgetSetName.Equals("PSTFSTTorqueProfileWidget") || (Device.WidgetSetName.Equals("PressureProfileWidget")))
                    {
                        UploadProfileButton.IsEnabled = false;
                        StartDiagnosticsButton.Visibility = Visibility.Visible;
                        StartDiagnosticsButton.Content = Device.ResourceProvider.GetString("res_StartDiagnostics");
                        CreateContextMenuForProfileButtons();
                    }


                }
                // For EHO self-calibration the same StartDiagnosticsButton is reused with a
                // calibration caption. No context menu is created in this case.
                if (Device.Identity.DeviceModel.Equals("EHO") && Device.WidgetSetName.Equals("SelfCalibrationPressureProfileWidget"))
                {
                    UploadProfileButton.IsEnabled = false;
                    StartDiagnosticsButton.Visibility = Visibility.Visible;
                    StartDiagnosticsButton.Content = Device.ResourceProvider.GetString("res_StartCalibration");
                }

                if (Device.Identity.DeviceModel.Equals("TEC2") || Device.Identity.DeviceModel.Equals("M2CP"))
                {
                    // Max torque profiles get dedicated upload and delete buttons, and the generic
                    // upload button is disabled.
                    if (Device.WidgetSetName.Equals("MaxTorqueProfileWidget"))
                    {
                        UploadProfileButton.IsEnabled = false;
                        UploadMaxTorqueButton.Visibility = Visibility.Visible;
                        UploadMaxTorqueButton.Content = Device.ResourceProvider.GetString("res_UploadMaxTorqueProfile");
                        DeleteMaxTorqueButton.Visibility = Visibility.Visible;
                        DeleteMaxTorqueButton.Content = Device.ResourceProvider.GetString("res_DeleteMaxTorqueProfile");
                    }
                }

                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01"))
                {
                    // HART is matched both through the Protocol enum name and as a literal string.
                    // A Bluetooth serial connection also qualifies, whatever its protocol.
                    if (Device.Identity.ProtocolType.Equals(((ProtocolType)Protocol.HART).ToString()) || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") ||
                        Device.Identity.ProtocolType == "HART" || Device.Identity.ProtocolType == "Modbus")
                    {
                        if (Device.WidgetSetName.Equals("PSTCurveWidget"))
                        {
                            // The PST curve widget uses its own diagnostics button instead of
                            // StartDiagnosticsButton.
                            StartDiagnosticsXTERS232Button.Visibility = Visibility.Visible;
                            StartDiagnosticsXTERS232Button.Content = Device.ResourceProvider.GetString("res_StartDiagnostics");
                            CreateContextMenuForProfileButtons();
                        }
                    }
                }


                // Only one branch of this else-if chain runs per call. Torque curves are tested
                // first, then the other profile and curve widget sets, then the data logger, then
                // the RTS history log.
                if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01")) && Device.WidgetSetName.Equals("TorqueCurveWidget"))
                {
                    // Over Fieldbus the diagnostics button is Hidden, which keeps its layout
                    // space. The context menu and upload captions below are still applied.
                    if ((Device.Identity.ProtocolType == "Fieldbus"))
                    {
                        StartDiagnosticsButton.Visibility = Visibility.Hidden;

                    }
                    else
                    {
                        StartDiagnosticsButton.Visibility = Visibility.Visible;
                        StartDiagnosticsButton.Content = Device.ResourceProvider.GetString("res_StartDiagnostics");
                    }
                    CreateContextMenuForProfileButtons();
                    UploadArchiveButton.Content = Device.ResourceProvider.GetString("res_UploadReferenceCurve");
                    // Widened to 150 device-independent units alongside the longer reference-curve
                    // caption.
                    UploadArchiveButton.Width = 150;
                    UploadProfileButton.Content = (Device.ResourceProvider.GetString("res_UploadCurve"));
                }
                else if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01"))
                    && (Device.WidgetSetName.Equals("TorqueProfileWidget") || Device.WidgetSetName.Equals("TorqueCurveWidget") || Device.WidgetSetName.Equals("PSTCurveWidget") || Device.WidgetSetName.Equals("EFSCurveWidget")))
                {
                    // For these protocols the reference button is shown but starts disabled; for
                    // any other protocol it is hidden.
                    if (Device.Identity.ProtocolType == "RS232" || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth") || Device.Identity.ProtocolType == "Fieldbus"
                        || Device.Identity.ProtocolType == "HART" || Device.Identity.ProtocolType == "Modbus")
                    {
                        SetReferenceTorqueProfileButton.Content = Device.ResourceProvider.GetString("res_SetReferenceTorqueProfile");
                        SetReferenceTorqueProfileButton.IsEnabled = false;
                        SetReferenceTorqueProfileButton.Visibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        SetReferenceTorqueProfileButton.Visibility = Visibility.Hidden;
                    }
                    // PST and EFS curve widget sets are labelled as reference curves; the torque
                    // profile widget set is labelled as a reference profile.
                    if (Device.WidgetSetName.Equals("PSTCurveWidget") || Device.WidgetSetName.Equals("EFSCurveWidget"))
                    {
                        UploadArchiveButton.Content = Device.ResourceProvider.GetString("res_UploadReferenceCurve");
                    }
                    else
                    {
                        UploadArchiveButton.Content = Device.ResourceProvider.GetString("res_UploadReferenceProfile");
                    }
                }
                else if ((Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01")) && Device.WidgetSetName.Equals("DataLoggerWidget"))
                {
                    UploadDataLoggerButton.Content = Device.ResourceProvider.GetString("res_UploadDataLogger");
                    UploadDataLoggerButton.Visibility = Visibility.Visible;
                }
                else if (Device.Identity.DeviceModel.Equals("RTS") && Device.WidgetSetName.Equals("HistoryLogWidget"))
                {
                    UploadHistoryLogButton.Content = Device.ResourceProvider.GetString("res_UploadHistoryLog");
                    UploadHistoryLogButton.Visibility = Visibility.Visible;
                }

                // No earlier step in this method makes the button visible for M2CP with
                // TorqueProfileWidget. This forces it to Hidden whatever state the button was in
                // before.
                if (Device.Identity.DeviceModel.Equals("M2CP") && Device.WidgetSetName.Equals("TorqueProfileWidget"))
                {
                    this.StartDiagnosticsButton.Visibility = Visibility.Hidden;
                }


                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01"))
                {
                    // The RS232 torque curve view shows both reference buttons disabled, plus a
                    // curve selector.
                    if (Device.WidgetSetName == "XTERS232TorqueCurveWidget")
                    {
                        UploadArchiveButton.Content = Device.ResourceProvider.GetString("res_UploadReferenceCurve");

                        SetReferenceOpenTorqueCurveButton.Content = Device.ResourceProvider.GetString("res_SetReferenceOpen");
                        SetReferenceOpenTorqueCurveButton.IsEnabled = false;
                        SetReferenceOpenTorqueCurveButton.Visibility = System.Windows.Visibility.Visible;

                        SetReferenceCloseTorqueCurveButton.Content = Device.ResourceProvider.GetString("res_SetReferenceClose");
                        SetReferenceCloseTorqueCurveButton.IsEnabled = false;
                        SetReferenceCloseTorqueCurveButton.Visibility = System.Windows.Visibility.Visible;

                        cmbCurveList.Visibility = System.Windows.Visibility.Visible;
                        // The list is filled only when it is empty, so calling ApplyLables again
                        // does not append duplicate entries.
                        if (cmbCurveList.Items.Count == 0)
                        {
                            // The first entry is the upload caption, then 100 curve numbers.
                            // HART/Modbus lists ascend (caption, 1, 2, …, 100); other protocols
                            // descend (caption, 100, 99, …, 1), giving 101 items either way.
                            cmbCurveList.Items.Add(Device.ResourceProvider.GetString("res_UploadCurve"));
                            if (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                for (int i = 1; i <= 100; i++)
                                {
                                    cmbCurveList.Items.Add(i);
                                }
                            }
                            else
                            {
                                for (int i = 100; i > 0; i--)
                                {
                                    cmbCurveList.Items.Add(i);
                                }
                            }
                            // The handler is detached while the caption entry is selected in code,
                            // so that selection does not run CmbCurveList_SelectionChanged.
                            // Because -= runs before +=, a handler that was already attached once
                            // is not doubled.
                            cmbCurveList.SelectionChanged -= new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);

                            // The selection matches the first entry because it was added from the
                            // same resource lookup.
                            cmbCurveList.SelectedItem = Device.ResourceProvider.GetString("res_UploadCurve");

                            cmbCurveList.SelectionChanged += new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                        }
                    }
                }
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000"))
                {
                   
                    if (Device.WidgetSetName == "TorqueCurveWidget")
                    {
                        // On these protocols the open/close reference buttons are shown. They are
                        // enabled only when no database node is selected; otherwise their
                        // IsEnabled state is left unchanged.
                        if (Device.Identity.ProtocolType == "Fieldbus" || Device.Identity.ProtocolType == "HART" || Device.Identity.ProtocolType == "Modbus")
                        {
                            SetReferenceOpenTorqueCurveButton.Content = Device.ResourceProvider.GetString("res_SetReferenceOpen");
                            SetReferenceOpenTorqueCurveButton.Visibility = System.Windows.Visibility.Visible;

                            SetReferenceCloseTorqueCurveButton.Content = Device.ResourceProvider.GetString("res_SetReferenceClose");
                            SetReferenceCloseTorqueCurveButton.Visibility = System.Windows.Visibility.Visible;
                            if (!Device.IsDataBaseNodeSelected)
                            {
                                SetReferenceOpenTorqueCurveButton.IsEnabled = true;
                                SetReferenceCloseTorqueCurveButton.IsEnabled = true;
                            }
                        }
                    }
                }
                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01"))
                {
                    if (Device.WidgetSetName == "PSTCurveWidget" || Device.WidgetSetName == "EFSCurveWidget")
                    {

                        // PST and EFS curves use 16 slots instead of 100. HART/Modbus gives 1..16
                        // and other protocols give 16..1, after the caption entry.
                        List<int> range = new List<int>();
                        cmbCurveList.Visibility = System.Windows.Visibility.Visible;
                        // Shares cmbCurveList and the same fill-once and handler-detach steps as
                        // the RS232 torque curve block. Since a device has one widget set name,
                        // only one of the two blocks fills the list.
                        if (cmbCurveList.Items.Count == 0)
                        {
                            cmbCurveList.Items.Add(Device.ResourceProvider.GetString("res_UploadCurve"));
                            if (Device.Identity.ProtocolType.Equals("HART") || Device.Identity.ProtocolType.Equals("Modbus"))
                            {
                                range.AddRange(Enumerable.Range(1, 16));
                            }
                            else
                            {
                                range.AddRange(Enumerable.Range(1, 16).Reverse());
                            }
                            range.ForEach(x =>
                            {
                                cmbCurveList.Items.Add(x);
                            });
                            cmbCurveList.SelectionChanged -= new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);

                            cmbCurveList.SelectedItem = Device.ResourceProvider.GetString("res_UploadCurve");

                            cmbCurveList.SelectionChanged += new SelectionChangedEventHandler(CmbCurveList_SelectionChanged);
                        }
                    }
                }
                // These captions are set for every device that passes the null check, whatever its
                // model or widget set.
                ArchiveButton.Content = Device.ResourceProvider.GetString("res_Archive");
                SaveDataSetButton.Content = Device.ResourceProvider.GetString("res_SaveDataset");
                ResetDataButton.Content = Device.ResourceProvider.GetString("res_ResetDataset");
                DeleteDataSetButton.Content = Device.ResourceProvider.GetString("res_DeleteDataset");
                CopyFromTagButton.Content = Device.ResourceProvider.GetString("res_CopyFromTag");
                LoadConfigButton.Content = Device.ResourceProvider.GetString("res_LoadConfig");
                ExportConfigButton.Content = Device.ResourceProvider.GetString("res_ExportConfig");
                DecommssionButton.Content = Device.ResourceProvider.GetString("res_Decommssion");
                // Tooltips come last and rely on the Device check made at the top of this method.
                ApplyTooltip();
            }
            catch (Exception er)
            {
                // The log entry carries the thread id and an "assembly.class.method" source name.
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + er.Message, er);

            }

        }

        /// <summary>
        /// Has no null check of its own. It reads Device.ResourceProvider and Device.Identity
        /// directly, so it depends on ApplyLables having already returned early on a missing
        /// device.
        /// </summary>
        private void ApplyTooltip()
        {
            //add tooltip to the controls
            btnToDataSetButton.ToolTip = Device.ResourceProvider.GetString("res_ActuatorToDataset");
            btnToActuator.ToolTip = Device.ResourceProvider.GetString("res_DownloadToActuator");
            ToActuatorButton.ToolTip = Device.ResourceProvider.GetString("res_DownloadToActuator");
            ToDataSetButton.ToolTip = Device.ResourceProvider.GetString("res_ActuatorToDataset");
            LoadConfigButton.ToolTip = Device.ResourceProvider.GetString("res_LoadConfigurationFromFile");
            ExportConfigButton.ToolTip = Device.ResourceProvider.GetString("res_ReadActuatorConfiguration");
            // For MPA, RTS and the two HQDCM models the archive tooltips are not assigned, so
            // those buttons keep whatever tooltip they already had.
            if (!Device.Identity.DeviceModel.Equals("MPA") && !Device.Identity.DeviceModel.Equals("RTS") 
                && !Device.Identity.DeviceModel.Equals("HQDCM33") && !Device.Identity.DeviceModel.Equals("HQDCM32"))
            {
                UploadArchiveButton.ToolTip = Device.ResourceProvider.GetString("res_UploadArchiveDescription");
                ArchiveButton.ToolTip = Device.ResourceProvider.GetString("res_ArchiveDescription");
            }
        }
        /// <summary>
        /// Caps WidgetHolder.MaxHeight at the first application window's height minus a reserve.
        /// The reserve depends on window state, whether DataSetControl is visible, and the widget
        /// set. A minimized window or zero height matches no branch and leaves MaxHeight unchanged.
        /// </summary>
        private void HandleWindowSize()
        {
            // Uses index 0 of Application.Current.Windows as the main window.
            Window currentWindow = System.Windows.Application.Current.Windows[0];
            if (currentWindow != null)
            {

                if (Device.Identity.DeviceModel.Equals("XTE3000") || Device.Identity.DeviceModel.Equals("ICON3000") || Device.Identity.DeviceModel.Equals("ICON2000") || Device.Identity.DeviceModel.Equals("EFS")
                    || Device.Identity.DeviceModel.Equals("F01"))
                {
                    // RS232 or Bluetooth factory settings on these models use their own reserves
                    // and return early, so the general rules below never apply to them.
                    if ((Device.Identity.ProtocolType == "RS232") || Device.Identity.ConnectionType.Equals("dpi.xters232.serial.bluetooth"))
                    {
                        if (this.LoadedWidgetSetName == "FactorySettingWidget")
                        {
                            if (currentWindow.WindowState == WindowState.Maximized && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == System.Windows.Visibility.Visible)
                            {
                                // Math.Abs turns a window shorter than the reserve into a positive
                                // height. For example, 1000 − 250 = 750, while 200 − 250 gives 50
                                // instead of −50.
                                WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 250);
                            }
                            else if (currentWindow.WindowState == WindowState.Normal && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == System.Windows.Visibility.Visible)
                            {
                                WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 245);
                            }
                            else if (currentWindow.WindowState == WindowState.Maximized && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == System.Windows.Visibility.Collapsed)
                            {
                                WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 180);
                            }
                            else if (currentWindow.WindowState == WindowState.Normal && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == System.Windows.Visibility.Collapsed)
                            {
                                WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 180);
                            }
                            // Returns even when no branch matched, for example when minimized, so
                            // MaxHeight is then left as it was.
                            return;
                        }
                    }
                }
                // With the dataset panel visible, the listed widget sets reserve 20 units less. In
                // a maximized 1000-unit window TorqueCurveWidget gets 1000 − 230 = 770, and any
                // other widget set gets 750. The test mixes LoadedWidgetSetName and
                // Device.WidgetSetName.
                if (currentWindow.WindowState == WindowState.Maximized && currentWindow.ActualHeight > 0&& DataSetControl.Visibility == Visibility.Visible)
                {
                    WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight -(LoadedWidgetSetName=="FactorySettingWidget" || LoadedWidgetSetName=="TorqueProfileWidget" ||
                        LoadedWidgetSetName=="TorqueCurveWidget" || Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget")
                        || Device.WidgetSetName.Equals("PSTCurveWidget")||Device.WidgetSetName.Equals("EFSCurveWidget") 
                        || LoadedWidgetSetName=="MaxTorqueProfileWidget"? 230:250));
                }
                else if (currentWindow.WindowState == WindowState.Normal && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == Visibility.Visible)
                {
                    // The normal-state reserves are 225 or 245, and this list also includes
                    // PSTFSTTorqueProfileWidget. For example, an 800-unit window gives 575 for a
                    // listed widget set and 555 otherwise.
                    WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - (LoadedWidgetSetName=="FactorySettingWidget" || LoadedWidgetSetName=="TorqueProfileWidget" ||
                        LoadedWidgetSetName=="TorqueCurveWidget" || Device.WidgetSetName.Equals("XTERS232TorqueCurveWidget")
                        || Device.WidgetSetName.Equals("PSTCurveWidget") || Device.WidgetSetName.Equals("EFSCurveWidget") 
                        || LoadedWidgetSetName == "PSTFSTTorqueProfileWidget" || LoadedWidgetSetName=="MaxTorqueProfileWidget" ? 225: 245));
                }
                else if (currentWindow.WindowState == WindowState.Maximized && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == Visibility.Collapsed)
                {
                    // With the dataset panel collapsed, the reserve is 180 whatever the widget set
                    // is.
                    WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 180);
                }
                else if (currentWindow.WindowState == WindowState.Normal && currentWindow.ActualHeight > 0 && DataSetControl.Visibility == Visibility.Collapsed)
                {
                    WidgetHolder.MaxHeight = Math.Abs(currentWindow.ActualHeight - 180);
                }
            }
        }

        /// <summary>
        /// Handles the close behavior of the window that opens in DPI.Controls AppWindow class.
        /// Comparator (for every window but the first):
        /// 1.Window reference is not null
        /// 2.Tag value is set
        /// 3.Tag value is true, the window is not topmost or it has no owner
        /// Progress windows are always closed.
        /// </summary> 

        public void CloseOpenedWindows()
        {
            try
            {
                // Counts each window's position so the first window in the collection is never
                // closed by the tag rule.
                int i = 0;
                // With only one window open, nothing is closed.
                if (Application.Current.Windows.Count > 1)
                {
                    foreach (Window wnd in Application.Current.Windows)
                    {
                        // Tag is cast to bool, so a non-bool Tag throws; the exception is logged
                        // and the loop stops. A window is kept only if its Tag is false, it is
                        // topmost and it has an owner. Tag true, Topmost false or Owner null each
                        // close it.
                        if (wnd != null && i > 0 && (wnd.Tag != null) && (((bool)wnd.Tag) ||
                            (!wnd.Topmost) || (wnd.Owner == null)))
                        {
                            wnd.Close();
                        }
                        else if (wnd is VAProgressWindow)
                        {
                            wnd.Close();
                        }
                        // Incremented for every window, whether closed or kept.
                        i++;
                    }
                }
            }
            catch (Exception er)
            {
                Log.ErrorException(Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + er.Message, er);
            }
         
        }

        /// <summary>
        /// Visits each child definition of the group. Controls whose IncludeIf is set but does not
        /// match the device feature set, and names with no matching element, are left untouched.
        /// Every other matched control is shown only when VisibleIf contains LoadedWidgetSetName.
        /// </summary>
        private void AssignToControls(DashBoardControlGroupDefinition navigationGroupDefinition)
        {
            foreach (DashBoardControlDefinition navigationDefinition in navigationGroupDefinition.GetChildren())
            {
                // An empty or null IncludeIf means the definition always applies.
                if (String.IsNullOrEmpty(navigationDefinition.IncludeIf) || Device.IsFeatureSetMatch(navigationDefinition.IncludeIf))
                {
                    // Definitions refer to controls by the x:Name used in the view, resolved
                    // through FindName.
                    FrameworkElement ctrl = FindName(navigationDefinition.Name) as FrameworkElement;
                    if (ctrl != null)
                    {
                        // The auto stop checkbox keeps its layout space when not shown
                        if (navigationDefinition.Name == "AutoStopCheckBox")
                        {
                            ctrl.Visibility = (navigationDefinition.VisibleIf != null && navigationDefinition.VisibleIf.Contains(LoadedWidgetSetName)) ? Visibility.Visible : Visibility.Hidden;
                        }
                        else
                        {
                            // Collapsed removes the control from layout, unlike the Hidden used
                            // for the auto stop checkbox.
                            ctrl.Visibility = (navigationDefinition.VisibleIf != null && navigationDefinition.VisibleIf.Contains(LoadedWidgetSetName)) ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }

            }

        }

        #endregion
    }
}
