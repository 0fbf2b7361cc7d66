/*
 * Handles the preference tree's add and remove commands and builds general, email and report
 * setting objects from the view model's bound properties. Add checks a global service-running
 * flag, then opens a settings view chosen by the selected node's name. Remove searches five
 * communication-setting collections for the selected node's ID, asks the user to confirm, and
 * passes the match to RemoveAndSaveNodeSetting. Close and Refresh are raised only when a handler
 * is attached.
 */
using DPI;
using DPI.Core;
using DPI.Data;
using DPI.Util;
using DPI.Windows;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace PRINENOR.Controls.ViewModels
{
    public partial class PreferenceSettingViewModel : BaseViewModel
    {
        #region Private Methods
        private void CloseView()
        {
            // With no subscriber this does nothing, and the null check avoids a
            // NullReferenceException.
            if (Close != null)
            {
                Close();
            }
        }

        private void RefreshView()
        {
            if (Refresh != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Copies six bound properties into a new GeneralSetting; ShowSupportedDevice feeds
        /// ShowOnlyDeviceSupportedByEIMlink.
        /// </summary>
        private GeneralSetting GetGeneralSetting()
        {
            GeneralSetting oGeneral = new GeneralSetting();
            oGeneral.IsDigitalIndicator = IsDigitalIndicator;
            oGeneral.ShowNetworkTreeCollapsedOnStartup = ShowNetworkTreeCollapsedOnStartup;
            oGeneral.ShowOnlyDeviceSupportedByEIMlink = ShowSupportedDevice;
            oGeneral.IsRDMSlaveInBackground = IsRDMSlaveInBackground;
            oGeneral.IsRawValueInPositionDial = IsRawValueInPositionDial;
            oGeneral.IsTemperatureinDegFahrenheit = IsTemperatureinDegFahrenheit;
            return oGeneral;
        }

        private EMailSetting GetEmailSetting()
        {
            EMailSetting oEmail = new EMailSetting();
            // Password and UserID are always written as empty strings here, whatever else the view
            // model holds.
            oEmail.Password = string.Empty;
            oEmail.UserID = string.Empty;
            // When no server is selected, -1 is stored in place of an ID.
            oEmail.Server = SelectedServer == null ? -1 : SelectedServer.ID;
            // Only a true SMTPProtocol gives "SMTP"; any other value gives "MAPI".
            oEmail.Protocol = SMTPProtocol == true ? "SMTP" : "MAPI";
            return oEmail;
        }

        private ReportSetting GetReportSetting()
        {
            ReportSetting oReport = new ReportSetting();
            // As with the server, -1 is stored for paper size or report type when nothing is
            // selected.
            oReport.PaperSize = SelectedPaperSize != null ? SelectedPaperSize.ID : -1;
            oReport.DefalutPath = DefaultPath;
            oReport.Type = SelectedReportType != null ? SelectedReportType.ID : -1;
            return oReport;
        }
        #endregion

        #region Overrided Method
        public override void Add(object parameter)
        {
            // If the flag does not convert to true, an error box is shown and no view opens.
            if (!Convert.ToBoolean(GlobalSetting.GetSetting("IsServiceRunning")))
            {
                VAMessageBox.Show(ResourceProvider, "res_ServiceIsNotRunning", "res_ApplicationTitle", MessageIcon.ErrorIcon, true);
                return;
            }
            // Names are matched exactly and case-sensitively; Bluetooth shows an information
            // message and opens nothing.
            string name = this._SelectedNode.Name;
            if (name == "Modbus")
            {
                // Each view gets the container, event aggregator, resource provider, true and the
                // selected node, and is disposed as soon as its constructor returns.
                new Views.ModbusSettingView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true, this._SelectedNode).Dispose();
                return;
            }
            if (name == "RS232")
            {
                new Views.XTERS232SettingView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true, this._SelectedNode).Dispose();
                return;
            }
            if (name == "RTSACP")
            {
                new Views.RTSACPSettingView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true, this._SelectedNode).Dispose();
                return;
            }
            if (name == "Bluetooth")
            {
                VAMessageBox.Show(ResourceProvider, "res_NoSettingsRequiredInPreference", "res_ApplicationTitle", MessageIcon.InformationIcon, true);
                return;
            }
            if (name == "HART")
            {
                new Views.HartSettingView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true, this._SelectedNode).Dispose();
                return;
            }
            // Any name not handled above returns without action, so only Fieldbus reaches the last
            // view.
            if (name != "Fieldbus")
            {
                return;
            }
            new Views.FieldbusSettingView(this.UnityContainer, this.EventAggregator, this.ResourceProvider, true, this._SelectedNode).Dispose();
        }

        private ObservableCollectionEx<ModbusSetting> GetModbusSettings()
        {
            // Returns null when there is no preference or communication setting; otherwise returns
            // the collection itself, not a copy.
            if (Preference == null || Preference.CommunicationSetting == null)
                return null;

            return Preference.CommunicationSetting.ModbusSettings;
        }

        public override void Remove(object parameter)
        {
            // This guard runs before the lookups because they read the CommunicationSetting
            // collections. Exceptions from those lookups are not caught below.
            if (SelectedNode == null || Preference == null || Preference.CommunicationSetting == null)
                return;

            // FirstOrDefault gives null when no entry has this ID, and the first entry when
            // several do.
            object hartModemSetting = Preference.CommunicationSetting.HartModemSettings.Where(M => M.ID == SelectedNode.ID).FirstOrDefault();
            object hartMuxSetting = Preference.CommunicationSetting.HartMuxSettings.Where(M => M.ID == SelectedNode.ID).FirstOrDefault();
            object modbusSetting = Preference.CommunicationSetting.ModbusSettings.Where(M => M.ID == SelectedNode.ID).FirstOrDefault();
            object xterRS232Setting = Preference.CommunicationSetting.XTERS232Settings.Where(M => M.ID == SelectedNode.ID).FirstOrDefault();
            object rtsacpSetting = Preference.CommunicationSetting.RTSACPSettings.Where(M => M.ID == SelectedNode.ID).FirstOrDefault();

            try
            {
                // Also rejects an empty ID, an ID equal to the empty Guid string, and an ID that
                // matched none of the five collections.
                if ((SelectedNode == null || string.IsNullOrEmpty(SelectedNode.ID) || SelectedNode.ID == Guid.Empty.ToString() || Preference == null || Preference.CommunicationSetting == null) || (hartModemSetting == null && hartMuxSetting == null && modbusSetting == null && xterRS232Setting == null && rtsacpSetting == null))
                    return;

                // The prompt is the resource text, then " : " and two line breaks, then the node's
                // label.
                string confirmationString = ResourceProvider.GetString("res_DeleteConfirmation") + " : \n \n";

                MessageBoxResult result = VAMessageBox.Show_YesNo(ResourceProvider, confirmationString + SelectedNode.Label, "res_ApplicationTitle", MessageIcon.QuestionIcon, true);
                if (result == MessageBoxResult.Yes)
                {
                    // If the ID matched in several collections, the precedence is
                    // hartModemSetting, hartMuxSetting, xterRS232Setting, rtsacpSetting, then
                    // modbusSetting. For example, matches in both the mux and Modbus lists pass
                    // the mux setting.
                    RemoveAndSaveNodeSetting(hartModemSetting == null ? (hartMuxSetting == null ? (xterRS232Setting == null ? (rtsacpSetting == null ? (object)modbusSetting : (object)rtsacpSetting) : (object)xterRS232Setting) : (object)hartMuxSetting) : (object)hartModemSetting);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the thread ID and an Assembly.Type.Method name,
                // then swallowed, so Remove returns normally.
                Log.ErrorException(System.Threading.Thread.CurrentThread.ManagedThreadId, Assembly.GetExecutingAssembly().GetName().Name + "." + MethodBase.GetCurrentMethod().DeclaringType.Name + "." + MethodBase.GetCurrentMethod().Name, "Exception raised:" + ex.Message, ex);
            }
        }

        #endregion
    }
}
