/*
 * Moves preference data between the shared Preference object and the view model's bindable
 * properties. The Load methods copy each preference section (email, general, language, report,
 * scheduler, default file paths) into properties, fill the option lists and choose a selected
 * item. GetProtocols and the Get*ComPorts methods turn the communication section into host nodes
 * and per-protocol setting lists. Save checks the input, rebuilds each section that already exists
 * from those properties and persists the result through PreferenceSettingModel. When the save
 * succeeds, it pushes the general and language values into GlobalSetting and closes the view.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DPI.Data;
using System.Windows;
using DPI.Common;
using DPI.Security;
using PRINENOR.Controls.Views;
using PRINENOR.Controls.Events;
using PRINENOR.Controls.Properties;
using PRINENOR.Controls.UserControls;
using System.Windows.Threading;
using System.Windows.Forms;
using DPI.Core;
using DPI.Util;
using DPI.Windows;
using VA.Core;
using DPI.Security.Forms;
using System.Reflection;
using PRINENOR.Controls.Models;

namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        #region "Private Methods"

        /// <summary>
        /// Chooses the interface label and type from the runtime type of the setting: an NI card
        /// uses a fixed resource, and an Emerson interface picks one of two resources by its
        /// AllowPoweredMode flag. An object of any other type leaves both strings empty but still
        /// gets a node. The node is stored in the portNode field and that field is returned, so the
        /// result outlives the call.
        /// </summary>
        private INode CreateFieldbusNode(object fieldbusSetting)
        {
            string strInterfaceName = string.Empty;
            string strInterfaceType = string.Empty;

            try
            {
                if (fieldbusSetting is FieldBusNICardSetting)
                {
                    strInterfaceName = ResourceProvider.GetString("res_NICardAddress254");
                    strInterfaceType = "NIFFCard";
                }
                else if (fieldbusSetting is EmersonFieldbusInterfaceSetting)
                {
                    // The cast to dynamic reads AllowPoweredMode at run time, so a setting object
                    // without that member throws here and lands in the catch below.
                    strInterfaceName = ResourceProvider.GetString(((dynamic)fieldbusSetting).AllowPoweredMode ? "res_EmersonFieldbusAllowPowredMode" : "res_EmersonFieldbusSuppressPowredMode");
                    strInterfaceType = "EmersonFieldbus";
                }

                // The setting's ID, turned into a string, is passed to CreateNode with the type
                // and label chosen above and the fieldbus icon name. A missing ID member fails at
                // run time, as with the dynamic read above.
                portNode = NetworkTopologyModel.CreateNode(ResourceProvider, typeof(Node), ((dynamic)fieldbusSetting).ID.ToString(), strInterfaceType, strInterfaceName, "FieldBusIcon", strInterfaceType);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so on failure the method returns whatever
                // portNode held before the call.
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception captured while creating Fieldbus Foundation protocol node.", ex);
            }

            return this.portNode;
        }

        /// <summary>
        /// Builds one host node per protocol family that has settings, always in the order Modbus,
        /// RS232, RTSACP, HART, Fieldbus, Bluetooth. Only null is tested, so an empty settings list
        /// still produces its node. HART appears if either the modem or the mux list exists, and
        /// Fieldbus if either the Emerson or the NI card list exists.
        /// </summary>
        private ObservableCollectionEx<HostNode> GetProtocols()
        {
            ObservableCollectionEx<HostNode> hostNodeCollection = new ObservableCollectionEx<HostNode>();

            if (Preference == null || Preference.CommunicationSetting == null)
                return hostNodeCollection;
            try
            {
                // This repeats the guard against the _Preference field, because the Bluetooth
                // check below reads through _Preference rather than Preference.
                if (_Preference == null || _Preference.CommunicationSetting == null)
                    return hostNodeCollection;

                if (Preference.CommunicationSetting.ModbusSettings != null)
                    hostNodeCollection.Add(new HostNode { Name = "Modbus", Label = "res_Modbus", IconName = "ModbusIcon" });

                if (Preference.CommunicationSetting.XTERS232Settings != null)
                    hostNodeCollection.Add(new HostNode { Name = "RS232", Label = "res_XTERS232", IconName = "XTERS232ProtcolIcon" });

                if (Preference.CommunicationSetting.RTSACPSettings != null)
                    hostNodeCollection.Add(new HostNode { Name = "RTSACP", Label = "res_RTSACP", IconName = "IrdaProtcolIcon" });

                if (Preference.CommunicationSetting.HartModemSettings != null || Preference.CommunicationSetting.HartMuxSettings != null)
                    hostNodeCollection.Add(new HostNode { Name = "HART", Label = "res_HART", IconName = "HartIcon" });

                if (Preference.CommunicationSetting.EmersonFieldbusInterfacesettings != null || Preference.CommunicationSetting.FieldBusNIcardSettings != null)
                    hostNodeCollection.Add(new HostNode { Name = "Fieldbus", Label = "res_Fieldbus", IconName = "FieldBusIcon" });

                if (_Preference.CommunicationSetting.BluetoothSettings != null)
                    hostNodeCollection.Add(new HostNode { Name = "Bluetooth", Label = "res_Bluetooth", IconName = "BluetoothIcon" });
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return hostNodeCollection;
        }

        /// <summary>
        /// The host argument is not read. Each Modbus setting is added to a new collection, so
        /// adding or removing items in the returned list leaves the preference list's membership
        /// unchanged. A missing or empty list gives an empty collection. An exception is logged,
        /// and the items added so far are returned.
        /// </summary>
        private ObservableCollectionEx<ModbusSetting> GetComPorts(HostNode host)
        {
            ObservableCollectionEx<ModbusSetting> ports = new ObservableCollectionEx<ModbusSetting>();

            try
            {
                if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.ModbusSettings != null && Preference.CommunicationSetting.ModbusSettings.Count > 0)
                {
                    Preference.CommunicationSetting.ModbusSettings.ToList().ForEach(M => ports.Add(M));
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return ports;
        }

        /// <summary>
        /// Follows the same pattern as GetComPorts for the RS232 settings list; host is not read.
        /// </summary>
        private ObservableCollectionEx<XTERS232Setting> GetXTERS232ComPorts(HostNode host)
        {
            ObservableCollectionEx<XTERS232Setting> ports = new ObservableCollectionEx<XTERS232Setting>();

            try
            {
                if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.XTERS232Settings != null && Preference.CommunicationSetting.XTERS232Settings.Count > 0)
                {
                    Preference.CommunicationSetting.XTERS232Settings.ToList().ForEach(M => ports.Add(M));
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return ports;
        }

        /// <summary>
        /// Follows the same pattern as GetComPorts for the RTSACP settings list; host is not read.
        /// </summary>
        private ObservableCollectionEx<RTSACPSetting> GetRTSACPComPorts(HostNode host)
        {
            ObservableCollectionEx<RTSACPSetting> ports = new ObservableCollectionEx<RTSACPSetting>();
            try
            {
                if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.RTSACPSettings != null && Preference.CommunicationSetting.RTSACPSettings.Count > 0)
                {
                    Preference.CommunicationSetting.RTSACPSettings.ToList().ForEach(M => ports.Add(M));
                }
            }
            catch (Exception ex)
            {
                DPI.Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
            return ports;
        }

        /// <summary>
        /// Gathers the HART modem settings like the methods above, but without a try/catch, so any
        /// exception reaches the caller instead of being logged here.
        /// </summary>
        private ObservableCollectionEx<HartModemSetting> GetHartModemComPorts(HostNode host)
        {
            ObservableCollectionEx<HartModemSetting> ports = new ObservableCollectionEx<HartModemSetting>();
            if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.HartModemSettings != null && Preference.CommunicationSetting.HartModemSettings.Count > 0)
            {
                Preference.CommunicationSetting.HartModemSettings.ToList().ForEach(M => ports.Add(M));
            }
            return ports;
        }

        /// <summary>
        /// Gathers the HART mux settings. As with the modem version, there is no try/catch, so
        /// exceptions reach the caller.
        /// </summary>
        private ObservableCollectionEx<HartMuxSetting> GetHartMuxComPorts(HostNode host)
        {
            ObservableCollectionEx<HartMuxSetting> ports = new ObservableCollectionEx<HartMuxSetting>();
            if (Preference != null && Preference.CommunicationSetting != null && Preference.CommunicationSetting.HartMuxSettings != null && Preference.CommunicationSetting.HartMuxSettings.Count > 0)
            {
                Preference.CommunicationSetting.HartMuxSettings.ToList().ForEach(M => ports.Add(M));
            }
            return ports;
        }

        /// <summary>
        /// Loads the server list first, so that the stored server ID can be matched against it.
        /// </summary>
        private void LoadEMailSettings()
        {
            Servers = Server.Servers();

            if (Preference != null && Preference.EMailSetting != null)
            {
                // A stored ID that matches no entry makes FirstOrDefault return null, so
                // SelectedServer becomes null. It only falls back to the first server when the
                // stored value is empty.
                if (Servers != null && !String.IsNullOrEmpty(Preference.EMailSetting.Server.ToString()))
                    SelectedServer = Servers.Where(P => P.ID == Preference.EMailSetting.Server).FirstOrDefault();
                else
                    SelectedServer = Servers.FirstOrDefault();

                // The comparison is exact and case-sensitive: only "SMTP" sets true, and any other
                // non-empty protocol sets false. An empty protocol leaves SMTPProtocol unchanged.
                if (Servers != null && !String.IsNullOrEmpty(Preference.EMailSetting.Protocol))
                    SMTPProtocol = Preference.EMailSetting.Protocol == "SMTP" ? true : false;
            }
            else
                SelectedServer = Servers.FirstOrDefault();

        }

        /// <summary>
        /// Copies six general flags into bindable properties. With no general section, the
        /// properties keep their earlier values instead of being reset.
        /// </summary>
        private void LoadGeneralSettings()
        {
            if (Preference != null && Preference.GeneralSetting != null)
            {
                IsDigitalIndicator = Preference.GeneralSetting.IsDigitalIndicator;
                ShowNetworkTreeCollapsedOnStartup = Preference.GeneralSetting.ShowNetworkTreeCollapsedOnStartup;
                ShowSupportedDevice = Preference.GeneralSetting.ShowOnlyDeviceSupportedByEIMlink;
                IsRDMSlaveInBackground = Preference.GeneralSetting.IsRDMSlaveInBackground;
                IsRawValueInPositionDial = Preference.GeneralSetting.IsRawValueInPositionDial;
                IsTemperatureinDegFahrenheit = Preference.GeneralSetting.IsTemperatureinDegFahrenheit;
            }
        }

        /// <summary>
        /// Loads the language list, then selects the entry whose Code equals the stored default. An
        /// unmatched code gives a null selection, and the first language is used only when nothing
        /// is stored.
        /// </summary>
        private void LoadLanguageSetting()
        {
            Languages = Language.Languages();

            if (Preference != null && Preference.LanguageSetting != null && Languages != null && !String.IsNullOrEmpty(Preference.LanguageSetting.DefaultLanguage.ToString()))
                SelectedLanguage = Languages.Where(L => L.Code.Equals((Preference.LanguageSetting.DefaultLanguage))).FirstOrDefault();
            else
                SelectedLanguage = Languages.FirstOrDefault();
        }

        /// <summary>
        /// Builds both lists from ResourceProvider before any selection is made. Each selection
        /// then follows the same rule: a matching ID, null when nothing matches, and the first
        /// entry when nothing is stored.
        /// </summary>
        private void LoadReportSettings()
        {
            PaperSizes = PaperSize.PaperSizes(ResourceProvider);

            ReportTypes = ReportType.ReportTypes(ResourceProvider);

            if (Preference != null)
            {
                // The report path comes from GetSettingValue("ReportPath"), not from
                // ReportSetting, so it is loaded even when the report section is missing.
                DefaultPath = GetSettingValue("ReportPath");
            }

            if (Preference != null && Preference.ReportSetting != null)
            {
                if (PaperSizes != null && !String.IsNullOrEmpty(Preference.ReportSetting.PaperSize.ToString()))
                    SelectedPaperSize = PaperSizes.Where(P => P.ID == Preference.ReportSetting.PaperSize).FirstOrDefault();
                else
                    SelectedPaperSize = PaperSizes.FirstOrDefault();

                if (ReportTypes != null && !String.IsNullOrEmpty(Preference.ReportSetting.Type.ToString()))
                    SelectedReportType = ReportTypes.Where(P => P.ID == Preference.ReportSetting.Type).FirstOrDefault();
                else
                    SelectedReportType = ReportTypes.FirstOrDefault();

            }
            else
            {
                // Without a report section, both selections default to the first entry of their
                // lists.
                SelectedReportType = ReportTypes.FirstOrDefault();
                SelectedPaperSize = PaperSizes.FirstOrDefault();
            }
        }

        private void LoadSchedulerSettings()
        {
            if (Preference != null && Preference.SchedulerSetting != null)
            {
                // PurgeLog is kept as text for binding. Save parses it back and rejects anything
                // that is not an integer.
                PurgeLog = Preference.SchedulerSetting.PurgeLog.ToString();
                EnableAllTaskType = Preference.SchedulerSetting.EnableAllTaskType;
            }
        }

        private void LoadDefaultFilePathSettings()
        {
            if (Preference != null && Preference.DefaultFilePathSetting != null)
            {
                // A new DefaultFilePath object is built here, so edits in the view do not reach
                // Preference until Save copies the five fields back. If the section is missing,
                // DefaultFilePath keeps its previous value.
                DefaultFilePath = new DefaultFilePath
                {
                    DefaulCFGFilePath = Preference.DefaultFilePathSetting.DefaulCFGFilePath,
                    DefaulCustomCFGFilePath = Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath,
                    DefaulINIFilePath = Preference.DefaultFilePathSetting.DefaulINIFilePath,
                    DefaultExportINIFolderPath = Preference.DefaultFilePathSetting.DefaultExportINIFolderPath,
                    ConfigurationRegionCode = Preference.DefaultFilePathSetting.ConfigurationRegionCode
                };
            }
        }

        /// <summary>
        /// Uses the Windows Forms folder dialog and changes DefaultPath only when the user confirms
        /// with OK. Cancelling leaves the earlier path in place.
        /// </summary>
        public override void Browse(object parameter)
        {
            FolderBrowserDialog folderBrowserDialog1 = new FolderBrowserDialog();
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                DefaultPath = folderBrowserDialog1.SelectedPath;
            }
        }

        public override void Save(object parameter)
        {
            // A missing Preference or model is reported with the same service-not-running message
            // as a stopped service, and nothing is saved.
            if (Preference == null || PreferenceSettingModel == null || !Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
            {
                VAMessageBox.Show(ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }

            Int64 purageLog;

            // PurgeLog must be non-blank and parse as a 64-bit integer. For example, "30" passes,
            // while "abc" or "  " shows the warning and stops the save.
            if (String.IsNullOrWhiteSpace(PurgeLog) || !Int64.TryParse(PurgeLog, out purageLog))
            {
                VAMessageBox.Show(ResourceProvider, "res_EnteranInteger", "res_ApplicationTitle", MessageIcon.WarningIcon, true);
                return;
            }

            // The communication section is taken from the stored preference, so what gets saved is
            // the stored communication section, not one edited through this view model.
            Preference preferences = PreferenceSettingModel.GetPreferenceSetting();

            if (preferences != null)
            {
                Preference.CommunicationSetting = preferences.CommunicationSetting;
            }

            // Each section is rebuilt only when it already exists, so a null section stays null in
            // the saved preference. The audit log section keeps only MaxSize, taken from AuditLog.
            if (Preference.AuditLogSetting != null)
            {
                Preference.AuditLogSetting = new AuditLogSetting
                {
                    MaxSize = AuditLog
                };
            }

            if (Preference.EMailSetting != null)
                Preference.EMailSetting = GetEmailSetting();

            if (Preference.GeneralSetting != null)
                Preference.GeneralSetting = GetGeneralSetting();

            if (Preference.UpdateSetting != null)
            {
                // The update section is rebuilt carrying only RemindOn from the old object.
                Preference.UpdateSetting = new UpdateSetting
                {
                    RemindOn = Preference.UpdateSetting.RemindOn
                };
            }

            if (Preference.LanguageSetting != null)
            {
                Preference.LanguageSetting = new LanguageSetting
                {
                    DefaultLanguage = SelectedLanguage != null ? SelectedLanguage.Code : "en-US"
                };
            }

            if (Preference.ReportSetting != null)
                Preference.ReportSetting = GetReportSetting();

            if (Preference.SchedulerSetting != null)
            {
                // EnableScheduler is carried over unchanged. A stored MaximumNumOfTasks of 0 is
                // written as -1; for example, 0 becomes -1 and 5 stays 5.
                Preference.SchedulerSetting = new SchedulerSetting
                {
                    PurgeLog = Convert.ToInt32(PurgeLog),
                    EnableScheduler = Preference.SchedulerSetting.EnableScheduler,
                    MaximumNumOfTasks = Preference.SchedulerSetting.MaximumNumOfTasks == 0 ? -1 : Preference.SchedulerSetting.MaximumNumOfTasks,
                    EnableAllTaskType = this.EnableAllTaskType
                };
            }

            if (Preference.DefaultFilePathSetting != null)
            {
                // These lines copy into the existing section object rather than replacing it, and
                // they read DefaultFilePath, which must already have been set by
                // LoadDefaultFilePathSettings.
                Preference.DefaultFilePathSetting.DefaulCFGFilePath = DefaultFilePath.DefaulCFGFilePath;
                Preference.DefaultFilePathSetting.DefaulCustomCFGFilePath = DefaultFilePath.DefaulCustomCFGFilePath;
                Preference.DefaultFilePathSetting.DefaulINIFilePath = DefaultFilePath.DefaulINIFilePath;
                Preference.DefaultFilePathSetting.DefaultExportINIFolderPath = DefaultFilePath.DefaultExportINIFolderPath;
                Preference.DefaultFilePathSetting.ConfigurationRegionCode = DefaultFilePath.ConfigurationRegionCode;
            }

            DiagnosticInfo diagnosticInfo = PreferenceSettingModel.SavePreferenceSetting(Preference);

            // Success requires both a returned DiagnosticInfo and a good status code; a null
            // result counts as failure.
            if (diagnosticInfo != null && DPI.Common.StatusCode.IsGood(diagnosticInfo.StatusCode))
            {
                // GlobalSetting is updated before the view closes, so readers of the global
                // settings see the new values.
                SetGlobalSettings();

                IsSaved = true;

                AuditLogEntry("Changed Preferences", 0, "", "");

                CloseView();
            }
            else
            {
                // On failure, the view stays open and an audit entry is written. The message box
                // shows AdditionalInfo, or an empty text when no DiagnosticInfo came back.
                AuditLogEntry("Did not save Preferences changes", 0, "", "");

                VAMessageBox.Show(ResourceProvider, diagnosticInfo != null ? diagnosticInfo.AdditionalInfo : string.Empty, "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
            }

            // The preference event is published after both a successful and a failed save,
            // whenever a subscriber event object is present.
            if (this._UpdateControlEvent != null)
            {
                this._UpdateControlEvent.Publish(new WidgetInfo()
                {
                    EventName = "OnPreferenceSettingEvent"
                });
            }
        }

        /// <summary>
        /// Mirrors the saved language and general flags into GlobalSetting. Some keys differ from
        /// the property names: IsDigitalIndicator is stored as IndicatorType,
        /// ShowNetworkTreeCollapsedOnStartup as NetworkTreeState, and
        /// ShowOnlyDeviceSupportedByEIMlink as ShowOnlyVendorSupportedDevices.
        /// </summary>
        private void SetGlobalSettings()
        {
            if (Preference == null || Preference.GeneralSetting == null)
                return;

            GlobalSetting.SetSetting("Language", Preference.LanguageSetting.DefaultLanguage);
            GlobalSetting.SetSetting("IndicatorType", Preference.GeneralSetting.IsDigitalIndicator);
            GlobalSetting.SetSetting("NetworkTreeState", Preference.GeneralSetting.ShowNetworkTreeCollapsedOnStartup);
            GlobalSetting.SetSetting("ShowOnlyVendorSupportedDevices", Preference.GeneralSetting.ShowOnlyDeviceSupportedByEIMlink);
            GlobalSetting.SetSetting("IsRDMSlaveInBackground", Preference.GeneralSetting.IsRDMSlaveInBackground);
            GlobalSetting.SetSetting("IsRawValueInPositionDial", Preference.GeneralSetting.IsRawValueInPositionDial);
            GlobalSetting.SetSetting("IsTemperatureinDegFahrenheit", Preference.GeneralSetting.IsTemperatureinDegFahrenheit);

        }

        /// <summary>
        /// Closes the view without calling SavePreferenceSetting or touching GlobalSetting, so
        /// edits held only in the view model's properties are dropped.
        /// </summary>
        public override void Cancel(object parameter)
        {
            CloseView();
        }

        #endregion "Private Methods"
    }
}
